/*
 * Shows a context action prompt through ContextControl while the player is close to this object,
 * facing it and in the required grab status, and hides the prompt otherwise. A cooldown shared by
 * all instances limits how often prompts switch.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShowContextButton : MonoBehaviour
{
    [Header("Context Display")]
    [SerializeField] private inButton _inButton = default;
    [SerializeField] private ActionTag _actionTag = default;
    [SerializeField] private int depth = default;
    [SerializeField] private bool grabbingRequired = default;
    [SerializeField] private bool runInLateUpdate = default;

    [Header("Events")]
    [SerializeField] private UnityEvent onActivateEvent = default;
    [SerializeField] private UnityEvent onDeactivateEvent = default;

    Transform player;
    PlayerMaster playerMaster;
    Rigidbody rb;

    bool active;

    /// <summary>
    /// Static, so Activate, Deactivate and SetInterval on every instance push the same cooldown.
    /// </summary>
    static float lastAction = 0;
    float actionInterval = .6f;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerMaster = player.GetComponent<PlayerMaster>();
    }

    public void SetInterval(float value)
    {
        lastAction = Time.time + value;
    }

    void LateUpdate()
    {
        // The checks only run from here when runInLateUpdate is set; LateUpdateState is public so
        // other code can call it.
        if (runInLateUpdate) LateUpdateState();
    }

    public void LateUpdateState()
    {
        if (lastAction > Time.time) return;

        if (playerMaster == null) return;

        // Check if grabbing if needed
        if (grabbingRequired == !playerMaster.isGrabbing)
        {
            if (active) Deactivate();
            return;
        }

        var dif = transform.position - player.position;

        // Check for distance
        if (dif.sqrMagnitude >= playerMaster.grabRadius * playerMaster.grabRadius)
        {
            Deactivate();
            return;
        }

        // Check for forward
        if (Vector3.Dot(player.forward, dif.normalized) <= playerMaster.grabMinSight)
        {
            Deactivate();
            return;
        }

        // Show hud if all tests passed
        Activate();
    }

    public void Activate()
    {
        if (active) return;
        // Unlike Deactivate, activation also honours the cooldown when called directly.
        if (lastAction > Time.time) return;
        active = true;

        lastAction = Time.time + actionInterval;
        Singleton<ContextControl>.main.Add(_actionTag, depth, _inButton);
        onActivateEvent.Invoke();
    }

    public void Deactivate()
    {
        if (!active) return;
        active = false;

        lastAction = Time.time + actionInterval;
        Singleton<ContextControl>.main.Remove(_actionTag, _inButton);
        onDeactivateEvent.Invoke();
    }

    public void SetActionLabel(ActionTag newActionTag)
    {
        _actionTag = newActionTag;
    }

}
