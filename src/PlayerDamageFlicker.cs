/*
 * Flickers the material's _Flick shader value for flickingTime seconds when StartFlick is called.
 * A call made while a flicker runs is ignored, since co stays set until the coroutine clears it at
 * the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDamageFlicker : MonoBehaviour
{
    public Material mat;
    Coroutine co;
    [SerializeField]
    private float flickingTime = 1.5f;
    [SerializeField]
    private float flickingFreq = 20f;

    void Start()
    {
        mat.SetFloat("_Flick", 0);
    }

    public void StartFlick()
    {
        if (co == null)
        {
            co = StartCoroutine(Flick());
        }
    }

    IEnumerator Flick()
    {
        mat.SetFloat("_Flick", 1);
        float t = 0;
        // It toggles roughly every 1/flickingFreq seconds, at most once per frame: at 20 Hz that
        // is every 0.05 s, up to about 30 toggles over 1.5 s. The first toggle writes 0, and the
        // value ends at 0.
        float f = 1 / flickingFreq;
        float lastFlick = Time.time;
        bool flick = false;
        while (t < 1)
        {
            if (lastFlick + f < Time.time)
            {
                mat.SetFloat("_Flick", (flick) ? 1 : 0);
                flick = !flick;
                lastFlick = Time.time;
            }
            t += Time.deltaTime / flickingTime;
            yield return null;
        }
        mat.SetFloat("_Flick", 0);
        co = null;
    }
}
