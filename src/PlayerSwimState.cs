/*
 * Surface swimming. Entry lowers friction, damps inertia, places a puddle effect and splash at the
 * water line and offers the dive action. Each frame, Jump snaps the body to water level, Action
 * dives and owner.Swim moves. LateUpdateState keeps the puddle on the surface, and FloatBody bobs
 * the body on each physics tick. Leaving the water trigger goes to jumping.
 */
using UnityEngine;

public class PlayerSwimState : State<PlayerMaster>
{
    float fxOffset = 0.02f;

    public override void EnterState()
    {
        owner.sc.friction = 0.01f;
        owner.sc.DampInertia(0.45f);
        owner.anim.SetBool("isSwiming", true);
        Vector3 fxPosition = owner.transform.position;
        fxPosition.y = owner.waterLevel + fxOffset;
        owner.fxWaterPuddle.transform.position = fxPosition;
        owner.fxWaterPuddle.Play();
        Singleton<GameMaster>.main.WaterSplash(fxPosition);
        Singleton<GameMaster>.main.sfx.PlayWaterSplash(owner.transform.position);
        owner.stepSounds.SetSwimKind(StepSounds.swimKind.idle);
        Singleton<ContextControl>.main.Add(ActionTag.toDive, 1, inButton.XButton);
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        // A hit keeps the low swim friction.
        if (nextState != owner.damageState)
            owner.sc.friction = 1f;

        // The swimming flag stays on when going into a dive.
        if (nextState != owner.diveState)
            owner.anim.SetBool("isSwiming", false);

        owner.fxWaterPuddle.Stop();
        owner.stepSounds.SetSwimKind(StepSounds.swimKind.none);
        
        if(nextState == owner.diveState || nextState == owner.jumpingState)
        {
            Vector3 fxPosition = owner.transform.position;
            fxPosition.y = owner.waterLevel + fxOffset;
            Singleton<GameMaster>.main.WaterSplash(fxPosition);
        }
        Singleton<ContextControl>.main.Remove(ActionTag.toDive, inButton.XButton);
    }
    
    public override void UpdateState()
    {
        if (Input.GetButtonDown("Jump"))
        {
            // Sets y to water level, e.g. at 2.7 with water at 3.0 it adds 0.3.
            owner.transform.position += Vector3.up * (owner.waterLevel - owner.transform.position.y);
        }

        if (Input.GetButtonDown("Action"))
        {
            owner.ForceWaterSurfaceDown();
            owner.ChangeState(owner.diveState);
        }
        owner.Swim();
    }


    public override void LateUpdateState()
    {
        Vector3 fxPosition = owner.transform.position;
        fxPosition.y = owner.waterLevel + fxOffset;
        owner.fxWaterPuddle.transform.position = fxPosition;
    }

    public override void FixedUpdateState()
    {
        FloatBody();
    }

    public override void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Water"))
            return;
        owner.ChangeState(owner.jumpingState);
    }

    void FloatBody()
    {
        // currentHeigth is body height plus floatOffset, so the push ends once that point rises
        // above the swinging water line.
        float currentHeigth = owner.transform.position.y + owner.floatOffset;
        Vector3 targetHeight = owner.transform.position;
        targetHeight.y = owner.waterLevel;

        // Bob of ±0.04 with a period of 2π/(1.5π) ≈ 1.33 s.
        float waterSwing = Mathf.Sin(Time.time * Mathf.PI * 1.5f) * 0.04f;

        float forceDiretion = owner.waterLevel + waterSwing- currentHeigth;
        forceDiretion /= owner.floatMaxHeight;
        // Example: gap 0.1 with floatMaxHeight 0.5 gives 0.2 of waterPushBack; above the line the
        // push is 0.
        forceDiretion = Mathf.Clamp(forceDiretion, 0, 1);
        forceDiretion *= owner.waterPushBack;

        // Each tick damps the stored acceleration in proportion to waterDamp, then adds the upward
        // push.
        owner.sc.accel_gravity += -owner.sc.accel_gravity * owner.waterDamp * Time.fixedDeltaTime;
        owner.sc.accel_gravity += Vector3.up * forceDiretion * Time.fixedDeltaTime;
    }
}
