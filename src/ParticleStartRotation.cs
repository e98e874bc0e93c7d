/*
 * Sets the start rotation of emitted particles to the object's horizontal movement heading, plus a
 * fixed offset and random jitter, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleStartRotation : MonoBehaviour {

    ParticleSystem particle;
    [SerializeField] float angle = 90;
    [SerializeField] float randomAngle = 10;

    Vector3 lastPosition;
    void Start() {
        particle = GetComponent<ParticleSystem>();
        lastPosition = transform.position;
    }

    void Update() {
        Vector3 direction = transform.position - lastPosition;

        // Moves under 0.1 units leave lastPosition unchanged, so small steps add up until they
        // pass that threshold.
        if(direction.sqrMagnitude < 0.01f) return;
        var mainModule = particle.main;
        mainModule.startRotation = (Quaternion.LookRotation(direction).eulerAngles.y
        + angle + (Random.value - 0.5f) * randomAngle) * Mathf.Deg2Rad;
        lastPosition = transform.position;
    }

}
