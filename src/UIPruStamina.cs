/*
 * Mirrors the static mainFill value into the counter image every frame and can pulse the
 * background colour through a gradient. Each instance adds itself to the static ShowTimer,
 * HideTimer and HideTimerImmediately delegates in Start and removes itself in OnDestroy, so
 * invoking one of them reaches every live instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPruStamina : UIAnimated
{
    [Header("Timer Configuration")]
    public Image counter;
    public Image counterBg;

    [Header("Flick")]
    public Gradient colorGrad;
    public float flickFreq = 2;

    private Animator anim;
    private Coroutine timerCo;

    private bool onScreen;
    private bool flick;

    public delegate void TimerDelegate();
    /// <summary>
    /// Static, so every instance shows the same fill.
    /// </summary>
    public static float mainFill;

    public static TimerDelegate ShowTimer;
    public static TimerDelegate HideTimer;
    public static TimerDelegate HideTimerImmediately;

    protected void Start()
    {
        anim = GetComponent<Animator>();

        ShowTimer += UpdateValue;
        HideTimer += Hide;
        HideTimerImmediately += HideImmediately;

        Initialize();
    }

    /// <summary>
    /// Hides the base OnDestroy and calls it explicitly before unsubscribing.
    /// </summary>
    protected new void OnDestroy()
    {
        base.OnDestroy();
        ShowTimer -= UpdateValue;
        HideTimer -= Hide;
        HideTimerImmediately -= HideImmediately;
    }

    private void Update()
    {
        if (!onScreen && mainFill < 1)
        {
            onScreen = true;
        }

        if (onScreen && mainFill >= 1)
        {
            onScreen = false;
        }

        counter.fillAmount = mainFill;
    }

    public override void OnUpdateValue()
    {
        anim.SetTrigger("pop");
        onScreen = true;
    }

    public void PopUp()
    {
        anim.SetTrigger("pop");
    }

    public void SetFlick(bool value)
    {
        if (value)
        {
            // Each true call starts another loop; false stops all of them on their next frame, and
            // each resets the colour to the gradient's start.
            StartCoroutine(Flick());
        }
        else
        {
            flick = false;
        }
    }

    private IEnumerator Flick()
    {
        float t = 0;
        flick = true;
        while (flick)
        {
            // Sine mapped to 0–1; with flickFreq 2 the colour runs a full cycle every second.
            t = Mathf.Sin(Time.time * Mathf.PI * flickFreq) * 0.5f + 0.5f;
            counterBg.color = colorGrad.Evaluate(t);
            yield return null;
        }
        counterBg.color = colorGrad.Evaluate(0);
    }
}
