/*
 * Fires the animator's "blink" trigger at random intervals between minTime and maxTime seconds.
 * lastBlink starts at 0, so the first blink fires on the first frame.
 */
using UnityEngine;

public class PlayerBlink : MonoBehaviour
{
    Animator anim;
    float lastBlink;

    [SerializeField]
    private float minTime = 1f;
    [SerializeField]
    private float maxTime = 8f;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void LateUpdate()
    {
        if (lastBlink > Time.time) { return; }

        anim.SetTrigger("blink");
        float interval = Random.Range(minTime, maxTime);
        lastBlink = Time.time + interval;
    }
}
