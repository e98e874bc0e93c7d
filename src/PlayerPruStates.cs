/*
 * Holds the states of PlayerPru's state machine; each reaches the character through owner and
 * switches with owner.ChangeState. Idle and walking move and allow flapping, pick between each
 * other by input and hand off to flying once the controller leaves the ground. Flying adds gliding
 * and lands back to idle. The no-stamina state glides and steers only until its first landing.
 * Damage removes a heart and lets a coroutine choose the next state, dead starts game over, and
 * inactive only mirrors landing animations while the other player is controlled.
 */
using UnityEngine;

public class PruInactiveState : State<PlayerPru> {

    /// <summary>
    /// Last grounded value seen, so landing feedback plays only when it changes.
    /// </summary>
    private bool isGrounded;
    private bool stunt;

    public override void EnterState() {
        this.owner.anim.SetFloat("speed", 0.0f);
        this.isGrounded = this.owner.sc.isGrounded;
        // Entering while the penalty is on keeps the stunt animation showing while inactive.
        this.stunt      = this.owner.noStaminaPenalty;
        if (this.stunt) {
            this.owner.anim.SetBool("stunt", true);
        }
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
    }

    public override void UpdateState() {

        // The penalty can end while inactive because the stamina UI keeps ticking, so the stunt
        // pose is cleared here.
        if (this.stunt && !this.owner.noStaminaPenalty) {
            this.stunt = false;
            this.owner.anim.SetBool("stunt", false);
        }

        //Check if it stop falling
        if (this.isGrounded == this.owner.sc.isGrounded) return;
        this.isGrounded = this.owner.sc.isGrounded;
        this.owner.anim.SetBool("flying", !this.isGrounded);
        if (this.isGrounded) {
            // The land trigger is skipped if a landing animation is already playing.
            if (!this.owner.anim.GetCurrentAnimatorStateInfo(0).IsTag("landing")) {
                this.owner.anim.SetTrigger("land");
                FMODUnity.RuntimeManager.PlayOneShot(owner.sfxLand, owner.transform.position);
            }
        }
    }
}

public class PruIdleState : State<PlayerPru> {

    public override void EnterState() {
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
    }

    public override void UpdateState() {
        // GetMoveVector also updates the speed animation on each call.
        if (this.owner.GetMoveVector().sqrMagnitude > 0.00001f) {
            this.owner.ChangeState(this.owner.walkingState);
            return;
        }
        if (!this.owner.sc.isGrounded) {
            this.owner.ChangeState(this.owner.flyingState);
            return;
        }
    }

    public override void FixedUpdateState() {
        this.owner.Move();
        this.owner.CanFly();
    }
}

public class PruWalkingState : State<PlayerPru> {

    public override void EnterState() {
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
    }

    public override void UpdateState() {
        if (this.owner.GetMoveVector().sqrMagnitude < 0.00001f) {
            this.owner.ChangeState(this.owner.idleState);
            return;
        }
        if (!this.owner.sc.isGrounded) {
            this.owner.ChangeState(this.owner.flyingState);
            return;
        }
    }

    public override void FixedUpdateState() {
        this.owner.Move();
        this.owner.CanFly();
    }
}

public class PruFlyingState : State<PlayerPru> {

    public override void EnterState() {
        this.owner.anim.SetBool("flying", true);
        this.owner.fxFeathersGliding.Play();
        this.owner.e_sfxWind.start();
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
        this.owner.anim.SetBool("flying", false);
        this.owner.fxFeathersGliding.Stop();
        this.owner.e_sfxWind.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Cleared so a held jump button does not block the next flap after landing.
        this.owner.isFlaping = false;
    }

    public override void UpdateState() {
        // Any ground contact ends flying with landing feedback and returns to idle; walking
        // follows from idle if input is held.
        if (this.owner.sc.isGrounded) {
            this.owner.anim.SetTrigger("land");
            FMODUnity.RuntimeManager.PlayOneShot(owner.sfxLand, owner.transform.position);
            this.owner.fxLanding.Play();
            this.owner.ChangeState(this.owner.idleState);
            return;
        }

    }

    public override void FixedUpdateState() {
        this.owner.Move();
        this.owner.Glide();
        this.owner.CanFly();
    }
}

public class PruNoStaminaState : State<PlayerPru> {
    private bool isGrounded = false;

    public override void EnterState() {
        // Reset on each entry so the landing feedback below runs once per entry.
        this.isGrounded = false;
        this.owner.anim.SetBool("stunt", true);
        this.owner.fxFeathers.Play();
        this.owner.pruCanvas.staminaBar.UpdateValue();
        this.owner.pruCanvas.staminaBar.SetFlick(true);
        // FEEDBACK
        FMODUnity.RuntimeManager.PlayOneShot(owner.sfxGetTired, Vector3.zero);
        // The stamina circle is skipped when entering from inactive, i.e. while the other player
        // is controlled.
        if (this.owner.lastState != this.owner.inactiveState) {
            this.owner.pruCanvas.fxStaminaCircle.SetActive(true);
        }
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
        // Zeroing force stops any slide carried over from the stunned period.
        this.owner.force = Vector3.zero;
        this.owner.anim.SetBool("stunt", false);
        this.owner.pruCanvas.staminaBar.SetFlick(false);
        // FEEDBACK
        this.owner.e_sfxTiredBreathing.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        
        if (nextState != this.owner.inactiveState) {
            this.owner.pruCanvas.fxStaminaCircle.SetActive(true);
        }
    }

    public override void UpdateState() {
        if (!this.isGrounded && this.owner.sc.isGrounded) {
            this.isGrounded = true;
            this.owner.anim.SetTrigger("land");
             // FEEDBACK
            FMODUnity.RuntimeManager.PlayOneShot(owner.sfxLand, owner.transform.position);
            this.owner.e_sfxTiredBreathing.start();
            //DontForget the feather effects
            this.owner.fxFeathers.Play();
            this.owner.fxLanding.Play();
            return;
        }
    }

    public override void FixedUpdateState() {
        this.owner.Glide();
        // Steering is allowed only until the first landing; after that Pru stays put until the
        // penalty ends.
        if (!isGrounded)
            this.owner.Move();
    }
}

public class PruDamageState : State<PlayerPru> {
    private Coroutine co;

    public override void EnterState() {
        //Remove a Heart
        owner.health--;
        owner.pruCanvas.healthBar.remoteValue = owner.health;
        // Health UI and camera shake are skipped when hit while inactive.
        if (this.owner.lastState != this.owner.inactiveState) {
            this.owner.pruCanvas.healthBar.UpdateValue();
            Singleton<CameraShake>.main.MediumShake(GameMaster.main.player.transform);
        }
        //Toggle Falling Pru
        this.owner.anim.SetBool("damage", true);
        //Toggle Flick
        this.owner.flick.StartFlick();
        //Sfx
        FMODUnity.RuntimeManager.PlayOneShot(owner.sfxDamage, Vector3.zero);
        //This force duration
        owner.nextDamage = Time.time + 1.4f;
        
        // A second hit restarts the return coroutine instead of running two at once.
        if (co != null) owner.StopCoroutine(co);
        co = owner.StartCoroutine(ReturnState());
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
        //Toggle Flying Pru
        this.owner.anim.SetBool("damage", false);
        // Stopping the coroutine keeps it from changing state after another transition has already
        // left damage.
        if (co != null) owner.StopCoroutine(co);
    }

    //Only glide
    public override void FixedUpdateState() {
        owner.Glide();
    }

    public System.Collections.IEnumerator ReturnState() {
        while (owner.inTransition) yield return null;
        if (GameMaster.main.state == _GameState.gameover) {
            this.owner.ChangeState(this.owner.deadState);
            yield break;
        }
        if (owner.health <= 0) {
            this.owner.ChangeState(this.owner.deadState);
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        // lastState decides the return, so a hit while stunned or inactive goes back there instead
        // of to idle.
        if (this.owner.lastState == this.owner.noStaminaState) {
            this.owner.ChangeState(this.owner.noStaminaState);
            yield break;

        }
        if (this.owner.lastState == this.owner.inactiveState) {
            this.owner.ChangeState(this.owner.inactiveState);
            yield break;
        }
        owner.ChangeState(owner.idleState);
        yield break;
    }
}

public class PruDeadState : State<PlayerPru> {

    public override void EnterState() {
        // GameMaster
        if (GameMaster.main.state != _GameState.gameover) GameMaster.main.OnGameOver();
        owner.cam.StartShot();
        owner.myCameraView.SetGameOverCamera(true);
        owner.anim.SetTrigger("die");
        owner.pruCanvas.healthBar.HideImmediately();
        UIPruStamina.HideTimerImmediately.Invoke();
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
        owner.myCameraView.SetGameOverCamera(false);
    }

    public override void UpdateState() {
    }
}

public class PruStaticState : State<PlayerPru> {

    /// <summary>
    /// Only resets the speed parameter; the static state is used for freeze and game over.
    /// </summary>
    public override void EnterState() {        
        this.owner.anim.SetFloat("speed", 0);
    }

    public override void ExitState(State<PlayerPru> nextState = null) {
    }
}
