using UnityEngine;

//Controla o estado de patrulha do inimigo
public class EnemyPatrolState : State<EnemyMachine> {

    /// <summary>
    /// Patrol speed is set each time the state is entered, because other states change agent.speed.
    /// </summary>
    public override void EnterState()
    {
        owner.agent.speed = owner.patrolSpeed;

        if (owner.patrolPattern != null) {
            owner.patrolPattern.OnEnter(owner.lastState);
        }
    }

    public override void ExitState(State<EnemyMachine> nextState)
    {
        if (owner.patrolPattern != null) {
            owner.patrolPattern.OnExit(null);
        }

        // The isActiveAndEnabled guard matters because exit can happen while the agent is
        // disabled, and SetDestination would then fail.
        if (owner.agent.isActiveAndEnabled) {
            owner.agent.SetDestination(owner.transform.position);
        }

        if (owner.anim != null) {
            owner.anim.SetFloat("speed", 0);
        }
    }

    public override void UpdateState()
    {
        // Blind time follows leaving the walkable area; during it the state neither detects
        // players nor runs the pattern.
        if(owner.blindTime > Time.time) {
            return;
        }

        // The distance is read before CanSeeTarget, so it uses last frame's target. A new target
        // counts from the next frame.
        float dist = owner.GetTargetSqrDistance(); //Calcular a distancia do jogador
        bool canSee = owner.CanSeeTarget(owner.patrolMinSight);

        //Se o jogador estiver muito perto, perseguir
        if(dist < 3f && GameMaster.main.state == _GameState.play)
        {
            owner.ChangeState(owner.chaseState);
            return;
        }
        //Se o jogador estiver perto o bastante, e visivel, perseguir
        else if (dist < owner.patrolMinDistance * owner.patrolMinDistance && canSee)
        {
            //Se for perceptivel o bastante para o inimigo alertar
            if (GameMaster.main.state == _GameState.play || GameMaster.main.state == _GameState.secPlayer)
            {
                // With a main area set, chase starts only while the enemy is inside a walkable
                // area. When seen outside one it stands still for the frame.
                if(owner.mainWalkableArea != null && owner.walkableAreaList.Count > 0) {
                    //Se o player estiver em uma area caminhável entao persegue
                    owner.ChangeState(owner.chaseState);
                }
                else if (owner.mainWalkableArea == null) 
                {
                    //Se não tem area caminhavel e ele viu entao persegue
                    owner.ChangeState(owner.chaseState);
                }
                return;
            }
        }

        //Antes de sair fazer o update race da animation
        if (owner.anim != null)
        {
            // Velocity is squared and divided by 4, so a speed of 2 gives an animation value of 1.
            owner.anim.SetFloat("speed", owner.agent.velocity.sqrMagnitude/4);
        }

        if (owner.patrolPattern != null) {
            owner.patrolPattern.OnUpdate();
        }
    }
}
