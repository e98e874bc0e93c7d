/*
 * Drives the animator's turn parameter. dynamicDirection trails transform.forward through a Lerp,
 * and how far it lies to the side of the player becomes the turn value, scaled by
 * turningMultiplyer and input strength. Updates are skipped while the game is paused, and debug
 * draws the three vectors.
 */
using UnityEngine;

public class PlayerTurn : MonoBehaviour
{
    Animator anim;
    [SerializeField] bool debug = true;
    [SerializeField][Range(0, 10)] float smooth = 0.2f;
    [SerializeField] float turningMultiplyer = 1f;

    Vector3 dynamicDirection = Vector3.forward;

    private void Start()
    {
        dynamicDirection = transform.forward;
        anim = GetComponent<Animator>();
    }


    private void Update()
    {
        if (Singleton<GameMaster>.main != null && Singleton<GameMaster>.main.isPaused)
            return;
        Vector3 inertiaDirection = transform.forward;

        // The Lerp factor is smooth·deltaTime, e.g. 0.2 at 60 fps moves about 0.33% of the way per
        // frame.
        dynamicDirection = Vector3.Lerp(dynamicDirection, inertiaDirection, smooth * Time.deltaTime);

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        // Squared input length: half stick (0.5, 0) gives 0.25, so weak input damps the turn.
        float coefficient = x * x + z * z;//apply when analog input is too low

        // A negated dot with right means a trailing direction on the player's left gives a
        // positive turn.
        float turnAmount = -Vector3.Dot(transform.right, dynamicDirection) * turningMultiplyer * coefficient;
        anim.SetFloat("turn", turnAmount);

        if (!debug)
            return;
        Debug.DrawRay(transform.position, inertiaDirection, Color.blue);
        Debug.DrawRay(transform.position, dynamicDirection, Color.magenta);
        Debug.DrawRay(transform.position, transform.right * turnAmount, Color.red);
    }
}
