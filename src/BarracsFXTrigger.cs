/*
 * Plays a particle burst and a one-shot FMOD sound at this object's position whenever a collider
 * tagged Enemy leaves its trigger.
 */
using UnityEngine;
using FMODUnity;

public class BarracsFXTrigger : MonoBehaviour
{
    [SerializeField] private ParticleSystem fxParticle;
    [EventRef] [SerializeField] private string sfx_Puff;

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Enemy")) return;
        fxParticle.Play();
        RuntimeManager.PlayOneShot(sfx_Puff,transform.position);
    }
}
