/*
 * Shows a panel with a two-digit counter and a shuffled, localized message. After a short reading
 * pause it waits for Jump, then runs the caller's callback, closes the panel and reports an
 * achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SacisManager : Singleton<SacisManager>
{
    [SerializeField] Text counterSaci;
    [SerializeField] Text messageSaci;

    [SerializeField] GameObject panelSaci;
    [SerializeField] GameObject nextArrow;

    float readTime = 1f;
    Coroutine co;
    System.Action callback;

    [SerializeField] List<string> messages = new List<string>();

    [Header("Sounds")]
    [FMODUnity.EventRef] [SerializeField] string sfx_prize = string.Empty;
    [FMODUnity.EventRef] [SerializeField] string sfx_closePanel = string.Empty;

    private void Awake()
    {
        // A newer instance wins: the old one's whole GameObject is destroyed and main points here.
        if (Singleton<SacisManager>.main != null)
            Destroy(Singleton<SacisManager>.main.gameObject);

        Singleton<SacisManager>.main = this;
    }

    private void Start()
    {
        panelSaci.SetActive(false);
        nextArrow.SetActive(false);
        Utils.Shuffle(messages);
    }

    public void ShowSaciPanel(int count = 0, System.Action _callback = null)
    {
        // The "00" format pads to two digits, e.g. 7 shows as 07.
        counterSaci.text = count.ToString("00");
        messageSaci.text = Lang.GetString(Utils.GetRandomElement(messages));

        panelSaci.SetActive(true);

        callback = _callback;
        // Reopening replaces the callback and restarts the listener, so only the latest callback
        // runs.
        if (co != null)
            StopCoroutine(co);

        co = StartCoroutine(InputListener());

        FMODUnity.RuntimeManager.PlayOneShot(sfx_prize);
    }

    void ClosePanel()
    {
        if (co != null)
            StopCoroutine(co);

        nextArrow.SetActive(false);
        MenuUtils.AnimExit(panelSaci);
        FMODUnity.RuntimeManager.PlayOneShot(sfx_closePanel);

        if (SteamAchievementsManager.main != null)
            SteamAchievementsManager.main.SetAchievement(Achivevement_SKU.sku_17_saciDiscover);
    }

    /// <summary>
    /// Jump presses during the first readTime seconds are ignored; after that the arrow appears and
    /// Jump is polled every frame.
    /// </summary>
    IEnumerator InputListener()
    {
        yield return new WaitForSeconds(readTime);
        nextArrow.SetActive(true);

        while (true)
        {
            if (Input.GetButtonDown("Jump"))
            {
                if (callback != null)
                    callback();

                // ClosePanel stops this coroutine, so the loop ends after one close.
                ClosePanel();
            }                

            yield return null;
        }
    }
}
