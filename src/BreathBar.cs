/*
 * Runs an on-screen breath meter. While it is running, a coroutine removes one unit for every
 * secondsPerUnit seconds of unpaused time, and each removal shrinks the fill, plays a sound and
 * fires the pop animation. Once the units fall below zero, every further unit costs one health
 * point and starts a damage flicker. At zero health the drown callback runs and the meter stops.
 * CheckAndEnter loads the starting units from GameMaster before the meter is used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BreathBar : UIAnimated
{
    [Header("BreathBar Configuration")]
    [SerializeField] private float secondsPerUnit = 2;
    [SerializeField] private int maxUnits = 15;

    [SerializeField] private Image bgBar;
    [SerializeField] private Image breathBar;

    float unitFactor;

    int breathUnits;
    int initialUnits = 5;

    bool active;

    Animator anim;
    PlayerDamageFlicker flick;

    Coroutine co;

    bool pauseBreathCount;

    float m_timer;
    System.Action m_drownCallback;

    // Start is called before the first frame update
    void Start() {
        // This is the fill for one unit: with maxUnits 15 each unit is 1/15 of the bar, so 5 units
        // fill about 0.33.
        unitFactor = 1.0f / maxUnits;
        anim = GetComponent<Animator>();
        flick = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerDamageFlicker>();
        Initialize();
    }

    public override void OnUpdateValue()
    {
        anim.SetTrigger("pop");
    }

    public void StartBreath(bool resetbar, System.Action drownCallback)
    {
        // A second start while the meter is running is ignored, so the first drown callback is
        // kept.
        if (active)
            return;

        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);

        active = true;

        m_drownCallback = drownCallback;

        if (co != null)
            StopCoroutine(co);

        co = StartCoroutine(StartBreathIEnum(resetbar));
    }

    public void StopBreath()
    {
        if (co != null)
            StopCoroutine(co);

        active = false;

        Hide();

        // breathUnits keeps its old value here; only a start with resetbar true reloads it.
        breathBar.fillAmount = initialUnits * unitFactor;
        OnUpdateValue();
    }

    public void ResetBreath()
    {
        if (co != null)
            StopCoroutine(co);

        co = StartCoroutine(StartBreathIEnum(true));
    }

    public void SetBreathPause(bool value)
    {
        pauseBreathCount = value;
        // Resetting the timer drops any partial unit, both when pausing and when resuming.
        m_timer = 0;
    }

    public override void CheckAndEnter()
    {
        initialUnits = Singleton<GameMaster>.main.Breath;

        breathBar.fillAmount = initialUnits * unitFactor;
        bgBar.fillAmount = initialUnits * unitFactor;

        base.CheckAndEnter();
    }

    IEnumerator StartBreathIEnum(bool resetBar)
    {
        UpdateValue();

        if (resetBar)
        {
            breathBar.fillAmount = initialUnits * unitFactor;
            breathUnits = initialUnits;
        }
        
        bgBar.fillAmount = initialUnits * unitFactor;

        while (true)
        {
            m_timer = 0;
            while(m_timer <= 1)
            {
                yield return null;
                
                if(!pauseBreathCount)
                    m_timer += Time.deltaTime / secondsPerUnit;
            }

            // With 5 starting units, the sixth tick takes breathUnits to -1, which is clamped back
            // to 0 and costs one health point; every later tick does the same.
            breathUnits--;
            breathBar.fillAmount = (breathUnits) * unitFactor;
            Singleton<GameMaster>.main.sfx.PlayBreathBarUnit();

            OnUpdateValue();

            if (breathUnits < 0)
            {
                breathUnits = 0;
                Singleton<GameMaster>.main.AddHealth(-1);
                flick.StartFlick();
                Singleton<GameMaster>.main.sfx.PlayBreathBarDamage();

                if (Singleton<GameMaster>.main.Health <= 0)
                {
                    if (m_drownCallback != null)
                        m_drownCallback.Invoke();

                    StopBreath();
                }
            }
        }
    }

}
