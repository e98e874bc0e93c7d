/*
 * Base behavior for HUD panels that slide in from an edge or fade in, stay for a while, then leave
 * and deactivate. Subclasses call Initialize from Start, which stores the rest position, parks the
 * panel off-screen and joins the static ShowAll, HideAll and QuickView delegates; the panel is
 * deactivated one frame later. UpdateValue marks the panel in use and runs the entrance. The
 * entrance ends by calling the subclass's OnUpdateValue and, with autoHide, schedules the exit
 * after visibleTime. All paths share coEntrance and coHide, and each new movement stops both
 * before starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAnimated : MonoBehaviour
{
    #region Properties

    [Header("UI Animated Configuration")]
    [SerializeField]
    protected float safeDistance = 200f;
    [SerializeField]
    protected float entryTime = 0.2f;
    [SerializeField]
    protected float exitTime = 0.5f;
    [SerializeField]
    protected bool autoHide = true;
    [SerializeField]
    protected float visibleTime = 4f;
    [SerializeField]
    protected bool startHidden;

    [SerializeField]
    protected EntranceKind enterFrom = EntranceKind.top;

    [SerializeField]
    protected bool smoothMove = true;

    [SerializeField]
    protected bool subscribeToGlobal = true;
    [SerializeField]
    protected bool subscribeToQuickView = true;

    [SerializeField]
    protected BelongsTo belongsTo;

    [SerializeField]
    private CanvasGroup canvasGroup;

    private Vector3 myPosition;

    /// <summary>
    /// isVisible is set when an entrance or fade-in starts and cleared when an exit begins moving.
    /// inUse marks panels opened by UpdateValue rather than by the global show.
    /// </summary>
    protected bool isVisible;
    private bool inUse;

    private Coroutine coEntrance;
    protected Coroutine coHide;

    private bool keepHidden;

    public static myDelegate ShowAll;
    public static myDelegate HideAll;
    public static myDelegate QuickView;

    public delegate void myDelegate();

    public static bool showOnInitialize = true;

    public bool IsVisible
    {
        get { return isVisible; }
    }

    #endregion

    protected void Initialize()
    {
        if (subscribeToGlobal)
        {
            UIAnimated.ShowAll += GlobalShow;
            UIAnimated.HideAll += GlobalHide;
        }

        if (subscribeToQuickView)
            UIAnimated.QuickView += GlobalShow;

        myPosition = transform.localPosition;

        transform.localPosition = GetInitialPos();

        StartCoroutine(DisableObjectDelayed());
    }

    private IEnumerator DisableObjectDelayed()
    {
        yield return null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unsubscribes under the same flags used in Initialize. Subclasses that hide this with their
    /// own OnDestroy reach it through base.
    /// </summary>
    protected new void OnDestroy()
    {
        if (subscribeToGlobal)
        {
            UIAnimated.ShowAll -= GlobalShow;
            UIAnimated.HideAll -= GlobalHide;
        }
        if (subscribeToQuickView)
            UIAnimated.QuickView -= GlobalShow;
    }

    public void UpdateValue()
    {
        // KeepHidden blocks only this path; GlobalShow and CheckAndEnter still show the panel.
        if (keepHidden) return;
        gameObject.SetActive(true);
        inUse = true;
        CheckAndEnter();
    }

    public void Hide()
    {
        if (!isVisible) return;
        inUse = false;
        CheckAndExit();
    }

    public void HideImmediately()
    {
        if (!isVisible) return;
        inUse = false;
        if (coEntrance != null) StopCoroutine(coEntrance);
        if (coHide != null) StopCoroutine(coHide);
        switch (enterFrom)
        {
            case EntranceKind.fade: coHide = StartCoroutine(EFade(0, exitTime)); break;
            default: coHide = StartCoroutine(EHide(0f)); break;
        }
    }

    private void ForceHide()
    {
        if (!isVisible) return;
        CheckAndExit();
    }

    public bool KeepHidden
    {
        set { keepHidden = value; }
    }

    public virtual void CheckAndEnter()
    {
        if (coHide != null) StopCoroutine(coHide);
        if (coEntrance != null) StopCoroutine(coEntrance);

        switch (enterFrom)
        {
            case EntranceKind.fade: coEntrance = StartCoroutine(EFade(1, entryTime)); break;
            default: coEntrance = StartCoroutine(Entrance()); break;
        }
    }

    private void CheckAndExit()
    {
        if (coEntrance != null) StopCoroutine(coEntrance);
        if (coHide != null) StopCoroutine(coHide);

        switch (enterFrom)
        {
            case EntranceKind.fade: coHide = StartCoroutine(EFade(0, exitTime, visibleTime)); break;
            default: coHide = StartCoroutine(EHide(visibleTime)); break;
        }
    }

    public virtual void GlobalShow()
    {
        // Panels already showing or opened by UpdateValue are left alone. In the secPlayer and
        // play states, only panels of that player or global ones appear; any other state shows
        // every panel.
        if (isVisible || inUse) return;

        switch (GameMaster.main.state)
        {
            case _GameState.secPlayer:
                if (belongsTo == BelongsTo.secPlayer || belongsTo == BelongsTo.global)
                {
                    gameObject.SetActive(true);
                    CheckAndEnter();
                }
                break;

            case _GameState.play:
                if (belongsTo == BelongsTo.mainPlayer || belongsTo == BelongsTo.global)
                {
                    gameObject.SetActive(true);
                    CheckAndEnter();
                }
                break;

            default:
                gameObject.SetActive(true);
                CheckAndEnter();
                break;
        }
    }

    public virtual void GlobalHide()
    {
        if (!isVisible) return;
        // A panel opened by UpdateValue without autoHide stays up until Hide is called directly.
        if (!autoHide && inUse) return;
        CheckAndExit();
    }

    public virtual void OnUpdateValue()
    {

    }

    public virtual void OnFadeOut()
    {

    }

    private IEnumerator Entrance()
    {
        Vector3 initPos = GetInitialPos();
        float t = 0f;
        isVisible = true;
       
        // t runs from 0 to 1, so entryTime 0.2 at 60 frames per second takes about 12 frames. The
        // isVisible check ends the slide early if it is cleared.
        while (t < 1f && isVisible)
        {
            transform.localPosition = Vector3.Lerp(initPos, myPosition, smoothMove ? Mathf.SmoothStep(0f, 1f, t) : t);
            // Unscaled time lets panels slide while paused.
            t += Time.unscaledDeltaTime / entryTime;
            yield return null;
        }
        
        // Snaps to the exact rest position, since the last lerp step stops short of t = 1.
        transform.localPosition = myPosition;
        OnUpdateValue();
        if (autoHide) Hide();
    }

    protected IEnumerator EHide(float delay)
    {
        // WaitForSeconds counts scaled time, so the visible delay stretches or stops with
        // Time.timeScale while the slide itself uses unscaled time.
        yield return new WaitForSeconds(delay);
        isVisible = false;
        Vector3 finalPos = GetInitialPos();
        float t = 0f;
        while (t < 1f)
        {
            transform.localPosition = Vector3.Lerp(myPosition, finalPos, smoothMove ? Mathf.SmoothStep(0f, 1f, t) : t);
            t += Time.unscaledDeltaTime / exitTime;
            yield return null;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator EFade(int to, float time, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        // Fading starts from the current alpha, so an interrupted fade continues from where it
        // stopped.
        float p0 = canvasGroup.alpha;
        float p1 = to;
        float t = 0f;
        // isVisible changes only after the delay, when the fade actually starts.
        isVisible = to != 0f;

        while (t < 1f)
        {
            canvasGroup.alpha = Mathf.Lerp(p0, p1, t);
            t += Time.unscaledDeltaTime / time;
            yield return null;
        }
        canvasGroup.alpha = p1;

        if (to == 1)
        {
            OnUpdateValue();
            if (autoHide) Hide();
        }
        else
            OnFadeOut();
    }

    /// <summary>
    /// For fade, this also sets the canvas group alpha to 0, which is how Initialize hides fading
    /// panels; that case needs canvasGroup assigned.
    /// </summary>
    private Vector3 GetInitialPos()
    {
        switch (enterFrom)
        {
            case EntranceKind.top: return myPosition + Vector3.up * safeDistance;
            case EntranceKind.left: return myPosition + Vector3.left * safeDistance;
            case EntranceKind.right: return myPosition + Vector3.right * safeDistance;
            case EntranceKind.bottom: return myPosition + Vector3.down * safeDistance;
            case EntranceKind.fade:
                canvasGroup.alpha = 0f;
                return myPosition;
            default: return myPosition;
        }
    }
}
