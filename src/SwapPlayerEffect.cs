/*
 * Flies a particle effect between two transforms over travelTime seconds, tracking both as they
 * move, then plays a finishing burst at the target.
 */
using UnityEngine;

public class SwapPlayerEffect : MonoBehaviour {

    [SerializeField]
    private ParticleSystem fx_travel;
    [SerializeField]
    private ParticleSystem fx_finish;

    private Coroutine co;

    public void MoveFromTo(Transform from, Transform to, float travelTime) {
        // A new request stops the earlier flight, so two coroutines never move the object at once.
        if (this.co != null) this.StopCoroutine(this.co);
        this.co = this.StartCoroutine(this.Move(from, to, travelTime));
    }

    private System.Collections.IEnumerator Move(Transform _from, Transform _to, float _travelTime) {
        float t = 0;
        this.gameObject.SetActive(true);
        // Both ends are raised half a unit so the effect travels above the characters' feet.
        Vector3 offset = Vector3.up * 0.5f;
        Vector3 dir;

        this.fx_travel.Play();
        while (t < 1) {
            this.transform.position = Vector3.Lerp(_from.position + offset, _to.position + offset, t);
            dir = _to.position + offset - this.transform.position;
            this.transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
            // t grows by frame time over travelTime, e.g. 0.25 seconds at 60 fps ends after about
            // 15 frames.
            t += Time.deltaTime / _travelTime;
            yield return null;
        }
        this.transform.position = _to.position + offset;
        this.fx_travel.Stop();
        this.fx_finish.Play();
    }
}
