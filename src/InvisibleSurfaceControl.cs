/*
 * While the player is inside this trigger, each frame pushes the player's position and the shared
 * static radius into every listed material; PowerUpManager animates that radius during vision.
 * Outside the trigger the materials keep their last values.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvisibleSurfaceControl : MonoBehaviour
{
    [SerializeField] List<Material> mats = new List<Material>();

    Transform player;
    bool triggerActive;
    public static float radius = 0;

    private void Start()
    {
        radius = 0;
        foreach (Material mat in mats)
            mat.SetFloat("_Debug", 0);
    }

    void Update()
    {
        if (!triggerActive)
            return;

        foreach (Material mat in mats)
        {
            mat.SetVector("_Center", player.position);
            mat.SetFloat("_Radius", radius);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        if (triggerActive)
            return;

        player = other.transform;
        triggerActive = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        if (!triggerActive)
            return;

        player = other.transform;
        // Only the flag matters here: Update stops writing, so the surfaces freeze at the last
        // center and radius.
        triggerActive = false;
    }
}
