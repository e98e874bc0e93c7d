/*
 * Counts a coin label from the last shown amount toward the game master's current coins, then
 * slides the panel out. Each OnUpdateValue restarts the counting coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SparksCounter : UIAnimated
{
    #region Properties

    [Header("Counter Configuration")]
    [SerializeField]
    private Text textLabel;

    private Animator anim;
    private int showingCoins;
    private Coroutine m_co;

    #endregion

    private void Start()
    {
        anim = GetComponent<Animator>();
        showingCoins = GameMaster.main.Coins;
        Initialize();
    }

    public override void OnUpdateValue()
    {
        anim.SetTrigger("pop");

        if (m_co != null) StopCoroutine(m_co);
        m_co = StartCoroutine(CoinsCounter());
    }

    public void SetUIValue(int value)
    {
        // Moves only the count's starting point; the label changes on the next count.
        showingCoins = value;
    }

    private IEnumerator CoinsCounter()
    {
        if (coHide != null) StopCoroutine(coHide);
        int turn = 0;
        GameMaster master = GameMaster.main;
        int finalCount = GameMaster.main.Coins;
        WaitForFixedUpdate wait = new WaitForFixedUpdate();

        int diff = finalCount - showingCoins;
        int sum = 1;

        while (Mathf.Abs(diff) > 1)
        {
            diff = finalCount - showingCoins;

            // The step grows with the gap. For example, 250 coins behind counts by 5 until under
            // 100, then by 1. A negative gap always takes the first branch, so counting down goes
            // one at a time.
            if (diff < 100) sum = 1;
            else if (diff < 500) sum = 5;
            else if (diff < 1000) sum = 15;
            else if (diff < 5000) sum = 25;
            else sum = 200;

            if (diff > 0)
                showingCoins += sum;
            else
                showingCoins -= sum;

            textLabel.text = showingCoins.ToString("00");

            turn++;
            // Coin sound plays on every third step, and each step waits two fixed updates.
            if (turn % 3 == 0)
                master.sfx.PlayCoin();
            yield return wait;
            yield return wait;
        }

        showingCoins = finalCount;
        textLabel.text = showingCoins.ToString("00");
        Hide();
    }
}
