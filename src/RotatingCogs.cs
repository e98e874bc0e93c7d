using System.Collections.Generic;
using UnityEngine;

public class RotatingCogs : MonoBehaviour
{

    [System.Serializable]
    public class Cog
    {
        public Transform cogTransform;

        public float minAngle; // Minimum angle cog reaches during rotation
        public float maxAngle; // Maximum angle cog reaches during rotation
        public A axis; // Axis of rotation
        [HideInInspector]
        public float rotatedAngle; // Helper variable to keep track of how much this cog rotated
        [HideInInspector]
        public Vector3 dir;

    }

    public enum A
    {
        x, y, z
    }

    public List<Cog> cogs = new List<Cog>(); // List in which each cog lives

    public bool holdBack; // When true, the cogs stop instead of moving back.

    public float moveTime = 5f; // How long it takes to go from min to max
    public AnimationCurve curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
    [Space(8)]
    public Renderer rendRef;
    public bool disableWhenNotVisible = false;
    public bool loop = true; // If true the object goes from min to max and from max to min, if false it goes from min to max once

    public bool timeLocked = true; // If true time is bound to real unity time, if false time is bound to delta time.

    private bool clockwise = true;
    private float t, f;

    // Helper function for button calls to set holdBack
    public void SetHoldBack(bool value)
    {
        holdBack = value;
    }




    private void Start()
    {

        t = 0;
        if (!loop)
        {
            // Counts from zero, since Time.time would start partway through the cycle.
            timeLocked = false;
        }
        // Find out each cog's rotation axis. Done once at start.
        for (int i = 0; i < cogs.Count; i++)
        {
            switch (cogs[i].axis)
            {
                case A.x:
                    cogs[i].dir = Vector3.right;
                    break;
                case A.z:
                    cogs[i].dir = Vector3.forward;
                    break;
                default:
                    cogs[i].dir = Vector3.up;
                    break;
            }
        }
    }
    // Main driver of this object, move the cogs according to the cog settings and the animation curve
    void Update()
    {

        if (disableWhenNotVisible)
        {

            // rendRef must be assigned when this is set.
            if (!rendRef.isVisible)
            {
                return;
            }
        }

        if (holdBack)
        {
            // Cogs freeze only on the return leg. When timeLocked, time keeps running, so resuming
            // jumps ahead.
            if (!clockwise)
            {
                return;
            }
        }


        // t counts legs: 0–1 runs min to max, 1–2 runs max back to min. moveTime must be non-zero.
        t = timeLocked ? Time.time / moveTime : t + Time.deltaTime / moveTime;
        f = t % 2f;
        // After one full out-and-back cycle the component disables itself.
        if (!loop && t >= 2f)
        {
            t = 0;
            enabled = false;
            return;
        }

        clockwise = f < 1f;
        // Folds f into 0..1..0, so t = 1.5 gives f = 0.5 on the return leg.
        f = 1f - Mathf.Abs(f - 1f);
        for (int i = 0; i < cogs.Count; i++)
        {
            cogs[i].rotatedAngle = clockwise ? Mathf.Lerp(cogs[i].minAngle, cogs[i].maxAngle, curve.Evaluate(f)) : Mathf.Lerp(cogs[i].maxAngle, cogs[i].minAngle, curve.Evaluate(1f - f));
            // Replaces the whole local rotation, including the other axes.
            cogs[i].cogTransform.localRotation = Quaternion.Euler(cogs[i].dir * cogs[i].rotatedAngle);

        }

    }


}
