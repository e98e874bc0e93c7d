/*
 * Shows a shared radial countdown. Other code sets the static mainFill and raises ShowTimer, which
 * opens every timer panel. After the entrance sets onScreen, Update mirrors mainFill into the
 * counter and hides the panel once when it reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonTimer : UIAnimated
{
    public delegate void TimerDelegate();

    #region Properties

    [Header("Timer Configuration")]
    public Image counter;

    public static float mainFill;

    public static TimerDelegate ShowTimer;

    private Animator anim;
    private Coroutine timerCo;

    private bool onScreen;

    #endregion

    protected void Start()
    {
        anim = GetComponent<Animator>();
        ShowTimer += UpdateValue;
        Initialize();
    }

    protected new void OnDestroy()
    {
        base.OnDestroy();
        ShowTimer -= UpdateValue;
    }

    void Update()
    {
        // Nothing to draw while off-screen with an empty timer.
        if (onScreen == false && mainFill <= 0f) return;

        if (onScreen == true && mainFill <= 0f)
        {
            onScreen = false;
            Hide();
        }

        counter.fillAmount = mainFill;
    }

    public override void OnUpdateValue()
    {
        anim.SetTrigger("pop");
        onScreen = true;
    }
}
