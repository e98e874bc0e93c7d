/*
 * An enemy variant that, on top of its base trigger handling, knocks away colliders tagged Fruits
 * toward its active target and, when its attack callback fires, damages every IKillable in its
 * list.
 */
using UnityEngine;

public class BadMoodilloEnemy : Enemy01
{
   public float attackPower = 5f;

   protected override void OnTriggerEnter(Collider other)
   {
      base.OnTriggerEnter(other);

      if (other.CompareTag("Fruits"))
      {
         Debug.Log("Fruit detected: " + other.name);
         DeflectMushroom(other.gameObject);
      }
      else if (other.CompareTag("Player"))
      {
          Debug.LogWarning("TODO: get the player IKillable to apply damage");
      }
   }
   
    public void DeflectMushroom(GameObject obj)
    {
        anim.SetTrigger("deflect");
        
        var forceDir = (activeTarget.transform.position-transform.position).normalized;
        // The vertical part is overwritten after normalizing, so the push always rises one unit: a
        // flat direction (1,0,0) becomes (1,1,0) and is then scaled by 5 as an impulse.
        forceDir.y = 1f;
        
        Rigidbody rgBody = obj.GetComponent<Rigidbody>();
        rgBody.isKinematic = false;
        rgBody.useGravity = true;
        rgBody.velocity = Vector3.zero;
        rgBody.AddForce(forceDir*5f, ForceMode.Impulse);
    }

    public override void OnAttackCallback()
    {
        var direction = activeTarget.position - transform.position;
        // The y value is fixed at 0.45 before normalizing, so every hit has the same upward tilt.
        // The (int) cast on attackPower truncates, so 5.9 would deal 5.
        direction.y = .45f;
        
        for (int i = 0; i < ikillables.Count; i++)
        {
            ikillables[i].ApplyDamage((int)attackPower, direction.normalized, ObjectKind.enemy);
        }
    }
}
