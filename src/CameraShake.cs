/*
 * Shake bundles a duration, amplitude and speed. The CameraShake singleton shakes its own local
 * position with Perlin noise, in one of two ways. One-shot shakes are scaled down by the distance
 * between the "Player" and the source. Endless shakes run until they are stopped. Both kinds share
 * co and isShaking, so starting one replaces whatever is running.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Shake 
{
    public float duration;
    public float amplitude;
    public float speed;
}
public class CameraShake : Singleton<CameraShake>
{
    #region Fields

    /// <summary>
    /// Sources farther than this are ignored; the same value also turns the distance into the 0..1
    /// input of distanceInfluence.
    /// </summary>
    [SerializeField] private float maxDistance = 12f;

    [SerializeField] private AnimationCurve distanceInfluence;
    [SerializeField] private Shake smallShake;
    [SerializeField] private Shake mediumShake;
    [SerializeField] private Shake largeShake;

    private bool isShaking = false;
    private Transform player;
    private float lastDistance;
    private Coroutine co;
    #endregion

    #region Functions

    private void Awake()
    {
        main = this;
    }
    private void Start()
    {
        // ShakeCommand measures from this transform, so an object tagged "Player" must exist when
        // Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void ShakeCommand(Shake shake, Transform owner)
    {
        float distance = Vector3.Distance(player.position, owner.position);
        // During a shake, a source farther away than the current one is ignored, while a nearer or
        // equally near one restarts the shake. For example, while shaking from 5 units away, a
        // call from 8 units is ignored and a call from 3 units takes over.
        if (isShaking && distance > lastDistance)
            return;
        else if (distance > maxDistance)
            return;

        if (co != null)
            StopCoroutine(co);

        lastDistance = distance;
        co = StartCoroutine(ShakeAction(shake,distance));
    }
    public void SmallShake(Transform owner)
    {
        ShakeCommand(smallShake, owner);
    }
    public void MediumShake(Transform owner)
    {
        ShakeCommand(mediumShake, owner);
    }
    public void LargeShake(Transform owner)
    {
        ShakeCommand(largeShake, owner);
    }

    public void StartEndlessShake(Shake shake)
    {
        if(co != null)
            StopCoroutine(co);

        isShaking = true;
        co = StartCoroutine(EndlessShake(shake));
    }
    public void StartEndlessShake()
    {
        if (co != null)
            StopCoroutine(co);

        isShaking = true;
        co = StartCoroutine(EndlessShake(mediumShake));
    }
    public void StopEndlessShake()
    {
        isShaking = false;
    }

    IEnumerator ShakeAction(Shake shake, float distance)
    {
        isShaking = true;

        // influence is the curve value at distance/maxDistance times the amplitude. A source 6
        // units away with a maximum of 12 samples the curve at 0.5.
        float influence = distanceInfluence.Evaluate(distance/maxDistance) * shake.amplitude;  
        float t = 0f;

        Vector3 pos = Vector3.zero;

        while (t < 1f)
        {
            float posX = (Mathf.PerlinNoise(Time.time * shake.speed, 0) - 0.5f);
            float posY = (Mathf.PerlinNoise(Time.time * shake.speed, 1) - 0.5f);

            pos.x = posX * influence;
            pos.y = posY * influence;
            transform.localPosition = pos;

            // t reaches 1 after duration seconds. The position is set absolutely around zero and
            // ends back at zero.
            t += Time.deltaTime / shake.duration;
            yield return null;
        }

        transform.localPosition = Vector3.zero;
        isShaking = false;
    }
    IEnumerator EndlessShake(Shake shake)
    {
        // Only x and y are offset from the starting position, and z is kept. StopEndlessShake only
        // clears the flag, so the loop ends on its next frame and puts the start position back.
        Vector3 initPos = transform.localPosition;
        while (isShaking)
        {
            float posX = (Mathf.PerlinNoise(Time.time * shake.speed, 0) - 0.5f);
            float posY = (Mathf.PerlinNoise(Time.time * shake.speed, 1) - 0.5f);

            Vector3 pos = transform.localPosition;
            pos.x = initPos.x + posX * shake.amplitude;
            pos.y = initPos.y + posY * shake.amplitude;
            transform.localPosition = pos;
            yield return null;
        }
        transform.localPosition = initPos;
    }
    #endregion
}
