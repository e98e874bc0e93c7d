/*
 * A waypoint that, when reached, sets how long the follower waits, optionally flips its travel
 * direction and raises an inspector event. PatrolPatternFollowPath passes its wait time and
 * direction by reference, so the changes land in its own fields. isActive lets the follower skip
 * the point.
 */
using UnityEngine;
using UnityEngine.Events;

public class PatrolPathPoint : MonoBehaviour
{
    public bool isActive = true;

    [SerializeField] private bool switchDirection = false;

    [Space(16)]
    [SerializeField] private float waitingTime = 2f;
    [Space(16)]
    [SerializeField] private UnityEvent onReachPointEvent = null;

    public void ApplyPointBehaviour(ref float delay, ref PatrolPatternFollowPath.Dir direction)
    {
        // delay becomes an absolute end time: reaching the point at 10 s with waitingTime 2 gives
        // 12.
        delay = Time.time + waitingTime;

        if (switchDirection)
        {
            switch (direction)
            {
                case PatrolPatternFollowPath.Dir.forward:
                    direction = PatrolPatternFollowPath.Dir.back;
                 break;
                case PatrolPatternFollowPath.Dir.back:
                    direction = PatrolPatternFollowPath.Dir.forward;
                    break;
            }
        }
        onReachPointEvent.Invoke();
    }

    public void SetActive(bool value)
    {
        isActive = value;
    }
}
