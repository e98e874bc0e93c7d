/*
 * On each enable, schedules an Animator Rebind after a random delay of 2 to 8 seconds, logging
 * both steps.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RandomAnimationStart : MonoBehaviour {
    void OnEnable() {
        Debug.Log("Enable");
        float t = Random.Range(2f, 8f);
        Invoke("RebindAnim", t);
    }

    void RebindAnim() {
        GetComponent<Animator>().Rebind();
        Debug.Log("Rebind");
    }
}
