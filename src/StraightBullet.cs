/*
 * Pooled bullet that flies straight along its forward axis until it collides, touches an enemy
 * trigger, is pressed or jumped on, or outlives lifeTime, then explodes and deals mushroom-kind
 * damage to every IKillable within damageRadius. SetBullet arms or disarms it for reuse.
 * ExplodeBullet turns off collision and visuals at once but keeps IsActive true for half a second,
 * so the pool does not reissue it during the blast.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;

public class StraightBullet : MonoBehaviour, IBullet, IPressable, IReceiveJumpCallback
{
    [SerializeField] private GameObject artObj = null;
    [SerializeField] private GameObject fx_explosionPrefab = null;
    [SerializeField] private ParticleSystem fx_trail = null;

    private ParticleSystem fx_explosion = null;
    [SerializeField] private float speed = 1;

    private float willDestroyOn = 0;
    [SerializeField] private float lifeTime = 10;
    [SerializeField] private float damageRadius = 2;
    [SerializeField] private LayerMask damageLayer = default;

    private bool isActive = false;
    private Collider myCollider = null;
    private Rigidbody rb = null;

    delegate void MyDelegate(Transform t);
    private MyDelegate explosionShake = null;

    Coroutine co;

    [SerializeField, EventRef]
    private string sfx_explosion = string.Empty;

    private Collider[] cols = new Collider[32];

    private void Start()
    {
        if (rb == null)
            rb = GetComponent<Rigidbody>();
        if (myCollider == null)
            myCollider = GetComponent<Collider>();

        fx_explosion = Instantiate(fx_explosionPrefab, transform.position, Quaternion.identity, transform).GetComponent<ParticleSystem>();

        // Cached once so each explosion does not look up the camera shake.
        explosionShake = Singleton<CameraShake>.main.MediumShake;
    }

    private void Update()
    {
        // An exploded bullet (collider off) stays active only while its effect plays.
        if (!isActive || !myCollider.enabled)
            return;

        if (Time.time > willDestroyOn)
        {
            ExplodeBullet();
        }
    }

    private void FixedUpdate()
    {
        if (!isActive || !myCollider.enabled)
            return;

        // Moves through the rigidbody so collisions still fire; each step covers speed times the
        // step time.
        rb.MovePosition(transform.position + transform.forward * (Time.deltaTime * speed));
    }

    private void OnCollisionEnter(Collision other)
    {
        ExplodeBullet();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            ExplodeBullet();
        }
    }

    public void SetBullet(bool value, Vector3 startPosition, Quaternion startRotation)
    {
        // Stops a pending TurnInactiveDelay so it cannot mark a freshly re-armed bullet inactive.
        if (co != null)
            StopCoroutine(co);

        artObj.SetActive(value);
        isActive = value;

        // Looked up here as well as in Start because the pool calls SetBullet right after
        // Instantiate, before Start has run.
        if (myCollider == null)
            myCollider = GetComponent<Collider>();
        myCollider.enabled = value;

        if (rb == null)
            rb = GetComponent<Rigidbody>();
        rb.isKinematic = !value;

        if (value)
        {
            transform.position = startPosition;
            transform.rotation = startRotation;
            // The lifetime restarts on each launch; Update explodes the bullet once it passes.
            willDestroyOn = Time.time + lifeTime;

            fx_trail.Play();
            // Clears motion left over from the previous flight.
            rb.velocity = rb.angularVelocity = Vector3.zero;
        }
    }

    public void ExplodeBullet()
    {
        myCollider.enabled = false;
        rb.isKinematic = true;
        artObj.SetActive(false);

        fx_explosion.Play();
        fx_trail.Stop();
        explosionShake(transform);

        RuntimeManager.PlayOneShot(sfx_explosion, transform.position); //Play explosion sounds

        if (co != null)
            StopCoroutine(co);
        co = StartCoroutine(TurnInactiveDelay());

        // Mushroom kind is the only kind ShooterPlant and CircularBeam react to, so a blast can
        // disable them, including the plant that fired it if it is within range.
        cols = Physics.OverlapSphere(transform.position, damageRadius, damageLayer);
        if (cols.Length < 1)
            return;

        IKillable killable = null;
        for (int i = 0; i < cols.Length; i++)
        {
            killable = cols[i].GetComponent<IKillable>();
            if (killable == null)
                continue;

            killable.ApplyDamage(1, Vector3.zero, ObjectKind.mushroom);
        }
    }

    IEnumerator TurnInactiveDelay()
    {
        yield return new WaitForSeconds(.5f);

        isActive = false;
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void Press(IKillable attackOwner)
    {
        ExplodeBullet();
        // Pressing a bullet also hurts the presser, with counterAttack kind.
        attackOwner.ApplyDamage(1, Vector3.zero, ObjectKind.counterAttack);
    }

    public void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null)
    {
        ExplodeBullet();
    }
}
