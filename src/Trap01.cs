/*
 * Trap that alternates between an attack and a release animation on fixed timers, first attacking
 * after openedTime plus startDelay, with its colliders turned off at start.
 */
using UnityEngine;

public class Trap01 : MonoBehaviour
{
    [SerializeField] private float startDelay;

    [Header("•Colliders")]
    [SerializeField] private GameObject mainCollider = null;
    [SerializeField] private GameObject damageCollider = null;
    private Animator anim = null;
    private float lastAction = 0;
    private bool isClosed = false;

    [Header("•Behaviour")]
    [SerializeField] private float openedTime = 3;
    [SerializeField] private float closedTime = 3;

    void Start()
    {
        anim = GetComponent<Animator>();
        // The first attack waits the open period plus startDelay, which lets traps be staggered.
        lastAction = Time.time + openedTime + startDelay;
        SetClosed(0);
    }

    void SetClosed(int value)
    {
        // Any non-zero value enables both colliders; zero disables them.
        mainCollider.SetActive(value != 0);
        damageCollider.SetActive(value != 0);
    }

    void Update()
    {
        if (lastAction > Time.time)
            return;

        // The next switch is scheduled from the state being entered: closing holds for closedTime
        // and opening for openedTime.
        lastAction = Time.time + (isClosed ? openedTime : closedTime);
        if (isClosed)
            anim.SetTrigger("release");
        else
            anim.SetTrigger("attack");
        isClosed = !isClosed;
    }
}
