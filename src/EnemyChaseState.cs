using UnityEngine;

//Controla o estado de perseguição do inimigo
public class EnemyChaseState : State<EnemyMachine> {

    /// <summary>
    /// Ensures the alertOff trigger fires once per chase, after the decision delay.
    /// </summary>
    bool animTriggered;
    bool hasAlert;

    float canBreakAfter;

    bool canSee = true;

    public override void EnterState()
    {
        canSee = true;
        owner.agent.speed = owner.chaseSpeed;
        // The jump check is held off for 1 s after entering, so a target that is already overhead
        // does not end the chase at once.
        canBreakAfter = Time.time + 1f;

        if (owner.chasePattern != null) {
            owner.chasePattern.OnEnter(owner.lastState);
        }

        animTriggered = false;
        hasAlert = false;
        // Plays the alert animation only when the last transition was more than 0.7 s ago. This
        // avoids repeating it on quick state changes.
        if(owner.lastTransition + 0.7f < Time.time) {
            owner.anim.SetTrigger("alertOn");
            hasAlert = true;
        }
    }

    public override void ExitState(State<EnemyMachine> nextState)
    {
        if (owner.chasePattern != null) {
            owner.chasePattern.OnExit(nextState);
        }

        owner.agent.SetDestination(owner.transform.position);
        
        if (owner.anim != null)
        {
            owner.anim.SetFloat("speed", 0);
        }
    }

    public override void UpdateState()
    {
        // Checked before the decision delay, so game over ends the chase at once.
        if (GameMaster.main.state == _GameState.gameover)
        {
            owner.ChangeState(owner.patrolState);
            return;
        }

        //Espera o tempo para tomar a decisão pra evitar que o pessoal fique indeciso no meio do caminho
        if (owner.lastTransition + owner.decisionTime > Time.time)
            return;

        if(!animTriggered) {
            animTriggered = true;
            if(hasAlert) {
                owner.anim.SetTrigger("alertOff");
            }
        }

        if (owner.chasePattern != null) {
            owner.chasePattern.OnUpdate();
        }

        // CanSeeTarget holds the target until willForgetOn, so the chase lasts up to
        // chaseMaxIdleTime after the player is lost from view.
        this.canSee = owner.CanSeeTarget(owner.patrolMinSight);

        //Se o jogador não realmente não for visto, manda de volta para patrulhar
        if(!canSee) {
            owner.ChangeState(owner.patrolState);
            return;
        }

        float dist = owner.GetTargetSqrDistance();
        float height = owner.activeTarget == null ? 0 :  owner.activeTarget.position.y - owner.transform.position.y; //Calcular a distancia do jogador

        //Se jogador proximo e acima da cabeça, entrar em defesa
        if (owner.canDefend && dist < owner.defendStartDistance*owner.defendStartDistance && height > 0.5f)
        {
            owner.ChangeState(owner.defendState);
            return;
        }

        //Se o jogador estiver longe, entrar em alerta
        if (dist > owner.chaseMaxDistance*owner.chaseMaxDistance)
        {
            if (owner.debug) Debug.Log("Lost target");

            owner.ChangeState(owner.alertState);
            return;
        }
        //Se o jogador estiver perto o bastante, atacar
        else if (dist < owner.attackDistance*owner.attackDistance && owner.canAttack)
        {
            owner.ChangeState(owner.attackState);
            return;
        }
        if (owner.breakChaseIfJumps && Time.time > canBreakAfter)
        {
            // Runs after CanSeeTarget returned true, so activeTarget is set here.
            Vector3 dir = owner.activeTarget.position - owner.transform.position;
            if (Vector3.Dot(owner.transform.up, dir.normalized) > owner.breakChaseMaxDot) {
                owner.ChangeState(owner.alertState);
                return;
            }
        }

        //Antes de sair fazer o update race da animation
        if (owner.anim != null)
        {
            // Unlike patrol, this uses the plain speed halved, so a speed of 2.2 gives 1.1.
            owner.anim.SetFloat("speed", owner.agent.velocity.magnitude/2f);
        }
    }

    public override void FixedUpdateState() 
    {
        // Uses the same decision delay as UpdateState, so the pattern's physics step does not run
        // early either.
        if (owner.lastTransition + owner.decisionTime > Time.time)
            return;

        if (owner.chasePattern != null) {
            owner.chasePattern.OnFixedUpdate();
        }
    }
}
