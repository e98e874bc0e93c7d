/*
 * Rolls the enemy along the child transforms of pathGroup by pushing it forward and steering
 * toward the current point, with the agent's own path following stopped. Reaching a point advances
 * the index in the current direction. On a looping path the index wraps around. Otherwise the
 * enemy reverses at the ends, fires an "extra" trigger and pauses for changeDirectionInterval.
 * SetPause reuses that same timestamp to hold the enemy for any length of time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class PatrolPatternBeatRollPath : PatrolPattern
{
    private enum Dir { forward, back }

    [SerializeField] private Transform pathGroup = null;
    [SerializeField] private Dir direction;
    [SerializeField] private float followSpeed = 0.8f;
    [SerializeField] private float turningSpeed = 1.6f;
    [SerializeField] private float minDistance = 1f;
    [SerializeField] private bool loopingPath = true;
    [SerializeField] private float changeDirectionInterval = 1f;

    int index = 0;
    [SerializeField] Animator anim = null;
    float lastChange = 0f;
    List<Transform> path = new List<Transform>();

    // Start is called before the first frame update
    public void Start()
    {
        if (anim == null) anim = GetComponent<Animator>();
        foreach (Transform item in pathGroup) path.Add(item);
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        agent.isStopped = true;
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        agent.isStopped = false;
        agent.SetDestination(transform.position);
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        // Movement stays frozen until changeDirectionInterval after the last change; because
        // lastChange starts at 0, the first second of play also waits by default.
        if (lastChange + changeDirectionInterval > Time.time) return;

        Vector3 dir = path[index].position - transform.position;
        dir.y = 0;

        // The push follows the current facing rather than heading straight at the point, so the
        // route bends as the rotation catches up.
        agent.Move(transform.forward * followSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);
        anim.SetFloat("speed", 1f);

        if (Vector3.Distance(transform.position, path[index].position) < minDistance)
        {
            switch (direction)
            {
                case Dir.forward:
                    index++;
                    // With three points moving forward on a non-looping path, leaving index 2
                    // gives 3, so the direction flips and the index becomes 1.
                    if (index > path.Count - 1)
                    {
                        if (loopingPath) index = 0;
                        else
                        {
                            direction = Dir.back;
                            // Reversing at an end skips the end point itself; with one point it
                            // stays on that point.
                            index = Mathf.Max(path.Count - 2, 0);
                            ChangeEvent();
                            return;
                        }
                    }
                    break;
                case Dir.back:
                    index--;
                    if (index < 0)
                    {
                        // On a looping path, going back past the first point wraps to the last.
                        if (loopingPath) index = path.Count - 1;
                        else
                        {
                            direction = Dir.forward;
                            index = Mathf.Min(1, path.Count - 1);
                            ChangeEvent();
                            return;
                        }
                    }
                    break;
            }
        }
    }

    private void ChangeEvent()
    {
        anim.SetTrigger("extra");
        lastChange = Time.time;
    }

    public void SetPause(float pauseTime)
    {
        // Backdates lastChange so the check in OnUpdate expires pauseTime from now: with interval
        // 1 and pause 3 at 10 s, lastChange becomes 12 and movement resumes at 13.
        lastChange = Time.time - changeDirectionInterval + pauseTime;
    }
}
