/*
 * Shows the active power-up's icon with a radial counter that drains over its duration, then
 * slides the panel away. Start hides the icon when the game master reports no power-up; otherwise
 * it shows that icon and pops the panel. Each StartPowerUpTimer call restarts the countdown,
 * stopping any timer already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpContainer : UIAnimated
{
    #region Properties

    [Header("Power Up Container Config")]
    public Image iconHolder;
    public Image counter;

    private Animator anim;
    private Coroutine co;

    #endregion

    private void Start()
    {
        anim = GetComponent<Animator>();
        Initialize();

        if (GameMaster.main.NoPowerUp)
            iconHolder.gameObject.SetActive(false);
        else
        {
            iconHolder.sprite = GameMaster.main.GetPowerUpIcon();
            UpdateValue();
        }
    }

    public override void OnUpdateValue()
    {
        anim.SetTrigger("pop");
        iconHolder.gameObject.SetActive(true);
    }

    public void StartPowerUpTimer(PowerUp _powerUp, float duration)
    {
        UpdateValue();
        iconHolder.sprite = _powerUp.powerUpIcon;
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(StartTimer(_powerUp, duration));
    }

    public void ClearPowerUp()
    {
        iconHolder.gameObject.SetActive(false);
        iconHolder.sprite = null;
        anim.SetTrigger("pop");
        Hide();
    }

    private IEnumerator StartTimer(PowerUp _powerUp, float duration)
    {
        float t = 1f;
        counter.fillAmount = 1f;
        // t drops by deltaTime/duration each frame, so a 10-second power-up drains the counter
        // from 1 to 0 over 10 seconds of scaled time. Setting the time scale to zero freezes it.
        while (t > 0f)
        {
            counter.fillAmount = t;
            t -= Time.deltaTime / duration;
            yield return null;
        }
        counter.fillAmount = 0f;
        yield return null;
        yield return null;
        Hide();
    }
}
