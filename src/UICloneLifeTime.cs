/*
 * Clone lifetime timer widget. Every frame the counter's fill follows mainFill, and onScreen is
 * set while the fill is below 1 and cleared at 1 or more. A pop trigger animates the widget when
 * the value updates or PopUp is called. SetFlick starts or stops a coroutine that cycles the
 * background color through the gradient.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICloneLifeTime : UIAnimated
{
    [Header("Timer Configuration")]
    public Image counter;
    public Image counterBg;

    [Header("Flick")]
    public Gradient colorGrad;
    public float flickFreq = 2;
    public float mainFill = 0;
    Animator anim;
    Coroutine timerCo;
    bool onScreen;
    bool flick;

    protected void Start()
    {
        anim = base.GetComponent<Animator>();
        Initialize();
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
    }

    void Update()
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
        if (flick == value) { return; }

        if (value)
        {
            StartCoroutine(Flick());
            return;
        }

        flick = false;
    }

    IEnumerator Flick()
    {
        float t = 0;
        flick = true;
        while (flick)
        {
            // The sine maps time into 0–1; with flickFreq at 2, one full cycle takes 1 second.
            t = Mathf.Sin(Time.time * Mathf.PI * flickFreq) * 0.5f + 0.5f;
            counterBg.color = colorGrad.Evaluate(t);
            yield return null;
        }
        // Once flicking stops, the background returns to the gradient's start color.
        counterBg.color = colorGrad.Evaluate(0f);
    }
}
