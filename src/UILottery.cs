/*
 * Runs a three-digit lottery: the player steps a bet digit by digit with the axes, confirms it
 * with Jump, and SaveAndFinish stores it in LocalGameData and calls the StartLottery callback.
 * ShowResults later compares the saved bet with the number drawn in Start, marks matching places,
 * and on Jump CloseResults pays coins by hit count and passes that count to its callback. Both
 * flows share betNumber, the coroutine handle co and the lastAction cooldown, and set
 * GameMaster.StaticPlayer while a panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILottery : Singleton<UILottery>
{
    [Header("•Lottery Panel")]
    [SerializeField] private GameObject panelBet;
    [SerializeField] private GameObject panelConfirm;
    [SerializeField] private Transform highlight;

    [SerializeField] private List<Image> symbolsContainer = new List<Image>();
    /// <summary>
    /// Sprite k stands for digit k; needs at least four entries for SortLottery's digits 0–3, and
    /// at most ten so ChangeSymbol never carries into the next place.
    /// </summary>
    [SerializeField] private List<Sprite> symbolsList = new List<Sprite>();


    [Header("•Results Panel")]
    [SerializeField] private GameObject panelResults;
    [SerializeField] private Text congratsText;
    [SerializeField] private List<Image> resultsContainer = new List<Image>();
    [SerializeField] private List<Image> betContainer = new List<Image>();

    /// <summary>
    /// Handle of the one running input coroutine; each start stops the previous one first.
    /// </summary>
    private Coroutine co;
    /// <summary>
    /// Set after one stick step and cleared when the stick returns inside radius 0.5, so a held
    /// push moves only one step.
    /// </summary>
    private bool changedPosition;
    /// <summary>
    /// Jump and BButton presses count only after this time.
    /// </summary>
    private float lastAction;
    private int actualSymbol;

    private int sortedNumber;
    private int betNumber;

    [Header("•Prizes")]
    [SerializeField] private int firstPrize = 1000;
    [SerializeField] private int secondPrize = 200;
    [SerializeField] private int thirdPrize = 50;
    private int hits;

    private bool confirmScreen;

    private System.Action callback;
    private System.Action<int> callbackInt;

    private void Awake()
    {
        main = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Drawn once, using the bet saved at this moment; a bet saved later is still compared
        // against this same number.
        sortedNumber = SortLottery();
    }

    public void StartLottery(System.Action _callback)
    {
        callback = _callback;

        highlight.gameObject.SetActive(true);
        // A bet of 0 matches every place showing symbolsList[0].
        betNumber = 0;
        for (int i = 0; i < symbolsContainer.Count; i++)
        {
            symbolsContainer[i].sprite = symbolsList[0];
        }

        ShowPanel(true);
    }

    private void ShowPanel(bool value)
    {
        GameMaster.main.StaticPlayer = value;
        if (value)
        {
            panelConfirm.SetActive(false);
            confirmScreen = false;
            // Highlight starts on place 2, the hundreds digit in ChangeSymbol.
            actualSymbol = 2;
            PlaceHighlight();

            panelBet.SetActive(true);
            if (co != null)
                StopCoroutine(co);
            co = StartCoroutine(InputManager());
        }
        else
        {
            panelBet.GetComponent<Animator>().SetTrigger("exit");
            if (co != null)
                StopCoroutine(co);
        }
    }

    private void SaveAndFinish()
    {

        GameMaster.main.LocalGameData.spks = GameMaster.main.Coins;
        GameMaster.main.LocalGameData.betnum = betNumber;
        GameMaster.main.LocalGameData.hasbet = true;

        if (GameMaster.main.levelId >= 0)
            GameMaster.main.LocalGameData.betIds.Add(GameMaster.main.levelId);

        // Saves before the panel closes and before the callback runs.
        GameMaster.main.SaveGameData();

        ShowPanel(false);
        if (callback != null) callback();
    }

    private void PlaceHighlight()
    {
        // With three places, 3 wraps to 0 and -1 wraps to 2.
        if (actualSymbol >= symbolsContainer.Count)
            actualSymbol = 0;
        else if (actualSymbol < 0)
            actualSymbol = symbolsContainer.Count - 1;

        highlight.position = symbolsContainer[actualSymbol].transform.position;
    }

    private void ChangeSymbol(int value)
    {
        // Example: betNumber 213, place 1, value +1: pow 10, digit (213 % 100) / 10 = 1, 213 - 10
        // = 203, digit becomes 2, result 223.
        int pow = (int)Mathf.Pow(10, actualSymbol);
        int number = Mathf.FloorToInt((betNumber % (pow * 10)) / pow);

        betNumber -= number * pow;
        number += value;

        if (number >= symbolsList.Count)
            number = 0;
        else if (number < 0)
            number = symbolsList.Count - 1;

        symbolsContainer[actualSymbol].sprite = symbolsList[number];

        betNumber += number * pow;
    }

    private IEnumerator InputManager()
    {
        lastAction = Time.time + 0.5f;
        float x = 0, y = 0;
        while (true)
        {
            x = Input.GetAxisRaw("Horizontal");
            y = Input.GetAxisRaw("Vertical");

            if (!changedPosition && !confirmScreen)
            {
                // Pushing right lowers the index, toward the ones place; a horizontal and a
                // vertical step may both happen in one frame.
                if (x > 0.75f)
                {
                    changedPosition = true;
                    actualSymbol--;
                    PlaceHighlight();
                }
                else if (x < -0.75f)
                {
                    changedPosition = true;
                    actualSymbol++;
                    PlaceHighlight();
                }


                if (y > 0.75f)
                {
                    changedPosition = true;
                    ChangeSymbol(1);
                }
                else if (y < -0.75f)
                {
                    changedPosition = true;
                    ChangeSymbol(-1);
                }
            }
            else if (x * x + y * y < 0.25f)
            {
                changedPosition = false;
            }

            if (confirmScreen)
            {
                if (Input.GetButtonDown("Jump") && lastAction < Time.time)
                {
                    // SaveAndFinish ends this coroutine through ShowPanel(false).
                    SaveAndFinish();
                }

                if (Input.GetButtonDown("BButton") && lastAction < Time.time)
                {
                    // Restarts the cooldown before Jump can reopen the confirm panel.
                    lastAction = Time.time + 0.5f;
                    panelConfirm.GetComponent<Animator>().SetTrigger("exit");
                    confirmScreen = false;
                    highlight.gameObject.SetActive(true);
                }
            }
            else
            {
                if (Input.GetButtonDown("Jump") && lastAction < Time.time)
                {
                    lastAction = Time.time + 0.5f;
                    panelConfirm.SetActive(true);
                    confirmScreen = true;
                    highlight.gameObject.SetActive(false);
                }
            }

            yield return null;
        }
    }

    public void ShowResults(System.Action<int> _callback)
    {
        GameMaster.main.StaticPlayer = true;
        callbackInt = _callback;
        hits = 0;
        betNumber = GameMaster.main.LocalGameData.betnum;
        SetupResultAndBet(sortedNumber);

        panelResults.SetActive(true);
        lastAction = Time.time + 0.5f;

        // The bet is marked used and saved now, before the results are closed.
        GameMaster.main.LocalGameData.hasbet = false;
        GameMaster.main.SaveGameData();

        if (co != null)
            StopCoroutine(co);
        co = StartCoroutine(ResultsInputManager());
    }

    private int SortLottery()
    {
        int result = 0;
        // Three random digits 0–3, place i weighted by 10^i: digits 2, 0, 3 give 302.
        for (int i = 0; i < 3; i++)
        {
            int number = Random.Range(0, 4);
            result += (int)Mathf.Pow(10, (float)i) * number;
        }

        if (GameMaster.main.LocalGameData.hasbet)
        {
            int bet = GameMaster.main.LocalGameData.betnum;

            // With a saved bet, one random place of the result takes the bet's digit there through
            // the Utils helpers.
            int matchPlace = Random.Range(0, 3);

            int betDigit = Utils.GetIntDigitAt(bet, matchPlace);

            result = Utils.ChangeDigitAtIndex(result, betDigit, matchPlace);

        }
        return result;
    }

    private void SetupResultAndBet(int sortedNumber)
    {
        int r = 0, b = 0;
        for (int i = 0; i < 3; i++)
        {
            // Utils.GetIntDigitAt must number places as ChangeSymbol does for the bet sprites to
            // line up.
            r = Utils.GetIntDigitAt(sortedNumber, i);
            b = Utils.GetIntDigitAt(betNumber, i);
            resultsContainer[i].sprite = symbolsList[r];
            betContainer[i].sprite = symbolsList[b];
            // Matches count at any place; result 302 against bet 312 gives two hits and the
            // second-prize text.
            if (r == b)
            {
                betContainer[i].color = Color.green;
                hits++;
            }
            else
            {
                betContainer[i].color = Color.white;
            }
        }

        if (hits == 0)
            congratsText.text = Lang.GetString("lottery_fail");
        else if (hits == 1)
            congratsText.text = Lang.GetString("lottery_third_prize");
        else if (hits == 2)
            congratsText.text = Lang.GetString("lottery_second_prize");
        else if (hits == 3)
            congratsText.text = Lang.GetString("lottery_first_prize");

    }

    private void CloseResults()
    {
        panelResults.GetComponent<Animator>().SetTrigger("exit");
        if (co != null)
            StopCoroutine(co);

        GameMaster.main.StaticPlayer = false;

        // 1, 2 and 3 hits pay thirdPrize, secondPrize and firstPrize; 0 pays nothing.
        if (hits == 1)
            GameMaster.main.AddCoins(thirdPrize);
        else if (hits == 2)
            GameMaster.main.AddCoins(secondPrize);
        else if (hits == 3)
            GameMaster.main.AddCoins(firstPrize);

        GameMaster.main.LocalGameData.spks = GameMaster.main.Coins;
        GameMaster.main.SaveGameData();

        // The callback receives the hit count before it is reset.
        if (callbackInt != null) callbackInt(hits);

        hits = 0;



    }

    private IEnumerator ResultsInputManager()
    {
        while (true)
        {
            if (Input.GetButtonDown("Jump") && lastAction < Time.time)
            {
                CloseResults();
            }

            yield return null;
        }
    }
}
