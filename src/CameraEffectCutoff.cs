/*
 * Animates the material's "_Cutoff" value over transitionTime seconds after a delay. CutOut goes
 * from 0 to 1; CutIn goes from 1 to 0 and then disables the component.
 */
using UnityEngine;
using System.Collections;

public class CameraEffectCutoff : CameraEffect
{
    #region Fields

    [SerializeField] private float transitionTime = 1.2f;

    #endregion

    #region Functions

    public void CutOut(float delay = 0f)
    {
        mat.SetFloat("_Cutoff", 0f);
        enabled = true;
        // Stopping all coroutines makes a new call replace any transition still running.
        StopAllCoroutines();
        StartCoroutine(Cutoff(1, delay));
    }
    public void CutIn(float delay)
    {
        mat.SetFloat("_Cutoff", 1f);
        enabled = true;
        StopAllCoroutines();
        StartCoroutine(Cutoff(0, delay));
    }

    IEnumerator Cutoff(int dest, float delay)
    {
        yield return new WaitForSeconds(delay);

        float t = 0f;

        while (t < 1f)
        {
            // The value is |1 - dest - t|. With dest 1 it rises with t; with dest 0 it falls as 1
            // - t. At t = 0.25 this gives 0.25 and 0.75.
            mat.SetFloat("_Cutoff", Mathf.Abs(1 - dest - t));
            t += Time.deltaTime / transitionTime;
            yield return null;
        }
        mat.SetFloat("_Cutoff", dest);

        if(dest == 0)
            enabled = false;
    }
    #endregion
}
