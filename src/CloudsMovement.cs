/*
 * Drifts each cloud along world X at its own random speed and wraps it to the other edge of the
 * limits.x to limits.y band. Start appends one random speed per cloud, so speeds[i] belongs to
 * clouds[i], and scatters their X inside the band; Update then moves them each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudsMovement : MonoBehaviour
{
    [SerializeField] private List<Transform> clouds;
    [SerializeField] private List<float> speeds;
    [SerializeField] private Vector2 speedVariance;
    [SerializeField] private Vector2 limits;

    void Start()
    {
        foreach (Transform t in clouds)
        {
            speeds.Add(Random.Range(speedVariance.x, speedVariance.y));
        }

        Vector3 pos;
        foreach (Transform t in clouds)
        {
            pos = t.position;
            pos.x = Random.Range(limits.x, limits.y);
            t.position = pos;
        }
    }

    void Update()
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            Vector3 pos = clouds[i].position;
            pos.x += speeds[i] * Time.deltaTime;

            // Example: limits (-10, 10), speed 2, cloud at 9.98 and deltaTime 0.02 gives 10.02, so
            // the second check sends it to -10; a negative speed wraps the other way.
            if (pos.x < limits.x)
            {
                pos.x = limits.y;
            }
            if (pos.x > limits.y)
            {
                pos.x = limits.x;
            }
            clouds[i].position = pos;
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(new Vector3(limits.x, 0, 5), new Vector3(limits.x, 0, -5));
        Gizmos.DrawLine(new Vector3(limits.y, 0, 5), new Vector3(limits.y, 0, -5));
    }
}
