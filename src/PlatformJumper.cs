/*
 * Launches a player a short delay after it enters the trigger, and cancels the launch if the
 * player leaves first.
 */
using System.Collections;
using UnityEngine;

public class PlatformJumper : MonoBehaviour
{
    [SerializeField] private Vector3 throwDirection = Vector3.up;
    [SerializeField] private float throwPower = 5f;
    [SerializeField] private float actionDelay = .2f;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Started by name so that OnTriggerExit can stop it using the same name.
        StartCoroutine("ThrowDelayed", other);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        StopCoroutine("ThrowDelayed");
    }

    IEnumerator ThrowDelayed(Collider other)
    {
        yield return new WaitForSeconds(actionDelay);
        // The impulse is throwDirection scaled by throwPower, so a non-unit direction also changes
        // the strength. The defaults give (0,5,0).
        other.attachedRigidbody.AddForce(throwDirection * throwPower, ForceMode.Impulse);
    }
}
