/*
 * Shows health as two radial fills of three points each, read either from the game master or from
 * remoteValue set by other code. Each update pops the panel and colors the inner ring from a
 * gradient. It keeps the bar on screen below 3 health and makes it flicker below 2. The static Pop
 * delegate brings every bar not owned by the second player on screen at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : UIAnimated
{
    #region Properties

    private enum _From { gameMaster, remote }

    [Header("Health Bar Configuration")]
    [SerializeField]
    private Image healthDisc;
    [SerializeField]
    private Image healthDiscInner;
    [SerializeField]
    private Image healthDiscOuter;
    [SerializeField]
    private _From from;
    [SerializeField]
    private Gradient healthColor = new Gradient();
    [SerializeField]
    private Color flickColor = Color.white;
    [SerializeField]
    private float flickFrequency = 2f;

    [HideInInspector]
    public int remoteValue;

    public static myDelegate Pop;
    
    private Animator anim;
    private float fraction;
    private bool flick;

    #endregion

    private void Awake()
    {
        if (belongsTo != BelongsTo.secPlayer)
            Pop += PopOnScreen;
    }

    private void Start()
    {
        anim = GetComponent<Animator>();
        fraction = 1f / 3f;
        Initialize();
    }

    private new void OnDestroy()
    {
        base.OnDestroy();
        Pop -= PopOnScreen;
    }

    public override void OnUpdateValue()
    {
        int health = from == _From.gameMaster ? GameMaster.main.Health : remoteValue;

        // The inner ring covers the first three points and the outer ring the next three. For
        // example, health 5 fills the outer ring to 2/3.
        healthDiscInner.fillAmount = health / 3f;
        healthDiscInner.color = healthColor.Evaluate(health / 3f);

        healthDiscOuter.fillAmount = (health - 3) / 3f;

        anim.SetTrigger("pop");
        autoHide = health >= 3;
        flick = health < 2;
    }

    public override void GlobalHide()
    {
        if (from == _From.gameMaster && GameMaster.main.Health < 3) return;
        base.GlobalHide();
    }

    private void Update()
    {
        if (flick) Flick();
    }

    private void Flick()
    {
        // The sine swings from -1 to 1, flickFrequency times per second. Color.Lerp clamps it, so
        // half of each cycle shows the plain gradient color.
        float sin = Mathf.Sin(Time.unscaledTime * flickFrequency * Mathf.PI * 2f);
        healthDiscInner.color = Color.Lerp(healthColor.Evaluate(
            from == _From.gameMaster ? GameMaster.main.Health * fraction : remoteValue * fraction),
            flickColor, sin);
    }

    private void PopOnScreen()
    {
        gameObject.SetActive(true);
        CheckAndEnter();
    }
}
