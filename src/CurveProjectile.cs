/*
 * Moves an object along a curve toward the player on the horizontal plane. Shot starts Chase,
 * which after an optional delay blends from startDirection to the direction of the target plus
 * targetOffset over offsetTimer seconds; Update then keeps steering finalDirection toward the
 * target.
 */
using System.Collections;
using UnityEngine;

public class CurveProjectile : MonoBehaviour
{
    [SerializeField] private Vector3 startDirection;
    [SerializeField] private Vector3 targetOffset;
    [SerializeField] private float startDelay;

    private Transform target;
    private Vector3 finalDirection;
    private Vector3 tempDirection;
    private bool goStraight;

    [SerializeField] private float offsetTimer = 2;
    [SerializeField] private float speed = 1;
    [SerializeField] private float curveFactor = 2;

    void Start()
    {
        // The target is resolved once; whatever object is tagged Player at start is chased from
        // then on.
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
            Shot();

        if (!goStraight)
            return;

        tempDirection = target.position + targetOffset - transform.position;
        tempDirection.y = 0;
        // Turns the heading a fraction curveFactor times deltaTime toward the target each frame;
        // with 2 at 60 fps that is about 3% per frame.
        finalDirection = Vector3.Lerp(finalDirection.normalized, tempDirection.normalized, curveFactor * Time.deltaTime);

        transform.position += finalDirection * (speed * Time.deltaTime);
    }

    void Shot()
    {
        goStraight = false;
        StartCoroutine(Chase());
    }

    IEnumerator Chase()
    {
        float time = 0;

        if (startDelay > 0)
            yield return new WaitForSeconds(startDelay);

        while (time < 1)
        {
            transform.position += GetDirection(time) * (speed * Time.deltaTime);

            time += Time.deltaTime / offsetTimer;
            yield return null;
        }

        goStraight = true;
    }

    Vector3 GetDirection(float t)
    {
        // Also stores finalDirection, which the straight phase starts steering from.
        finalDirection = target.position + targetOffset - transform.position;
        finalDirection.y = 0;

        return Vector3.Lerp(startDirection.normalized, finalDirection.normalized, t);
    }
}
