/*
 * Drives the y offset of a track material's _RampTex between two serialized values: HideTrack
 * snaps to the start value, SetRevealed to the final value, and RevealTrack animates from start to
 * final over motionTime seconds. Each method does nothing when no renderer is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackDissolver : MonoBehaviour
{
    [SerializeField]private Renderer myTrack;
    [SerializeField] private float startOffsetValue;
    [SerializeField] private float finalOffsetValue;
    [SerializeField] private float motionTime;
    Material mat;

    public void HideTrack()
    {
        if(myTrack == null)
        {
            return;
        }

        // Renderer.material returns this renderer's own material instance, so other renderers
        // sharing the material are untouched.
        mat = myTrack.material;
        Vector2 offset = mat.GetTextureOffset("_RampTex");
        offset.y = startOffsetValue;
        mat.SetTextureOffset("_RampTex", offset);
    }

    public void RevealTrack()
    {
        if (myTrack == null)
        {
            return;
        }

        mat = myTrack.material;
        StartCoroutine(RevealTrackEnum());
    }

    public void SetRevealed()
    {
        if (myTrack == null)
        {
            return;
        }

        mat = myTrack.material;
        Vector2 offset = mat.GetTextureOffset("_RampTex");
        offset.y = finalOffsetValue;
        mat.SetTextureOffset("_RampTex", offset);
    }

    IEnumerator RevealTrackEnum()
    {
        float t = 0;
        Vector2 offset = mat.GetTextureOffset("_RampTex");
        while(t < 1F)
        {
            // SmoothStep eases in and out; e.g. t 0.5 gives the halfway offset, t 0.25 only about
            // 16% of the way.
            offset.y = Mathf.Lerp(startOffsetValue, finalOffsetValue, Mathf.SmoothStep(0,1,t));

            mat.SetTextureOffset("_RampTex", offset);

            t += Time.deltaTime / motionTime;
            yield return null;
        }

        // Sets the exact end value, since t usually passes 1 between frames.
        offset.y = finalOffsetValue;
        mat.SetTextureOffset("_RampTex", offset);
    }
}
