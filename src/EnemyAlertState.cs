using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Controla o estado de alerta do inimigo
public class EnemyAlertState : State<EnemyMachine> {

    public Coroutine co;

    public override void EnterState()
    {
        if (owner.alertPattern != null) {
            owner.alertPattern.OnEnter(owner.lastState);
        }

        // The coroutine returns to patrol after alertTime unless some other transition happens
        // first. ExitState stops it so it cannot fire from another state.
        co = owner.StartCoroutine(Recover());

        //Iniciar a animacao
        owner.anim.ResetTrigger("alertOn");
        owner.anim.ResetTrigger("alertOff");
        owner.anim.SetTrigger("alertOn");
    }

    public override void ExitState(State<EnemyMachine> nextState)
    {
        if (owner.alertPattern != null) {
            owner.alertPattern.OnExit(null);
        }

        if (co != null)
        {
            owner.StopCoroutine(co);
        }

        //Se nao retornou ao estado de perseguiçao, poe a animação de parar
        if (nextState != owner.chaseState)
            owner.anim.SetTrigger("alertOff");
    }

    //Basicamente olha em volta procurando
    public override void UpdateState()
    {
        // The pattern updates during the decision delay, even though detection waits.
        if (owner.alertPattern != null) {
            owner.alertPattern.OnUpdate();
        }

        if (owner.lastTransition + owner.decisionTime > Time.time)
            return;

        float dist = owner.GetTargetSqrDistance();
        bool canSee = owner.CanSeeTarget(owner.patrolMinSight);
        
        //Se o jogador estiver visivel pode voltar a perseguir
        if (canSee && dist < owner.patrolMinDistance * owner.patrolMinDistance)
        {
            owner.ChangeState(owner.chaseState);
            return;
        }
        else if (owner.canDefend && dist < owner.defendStartDistance*owner.defendStartDistance && owner.PlayerIsAboveHead) 
        {
            owner.ChangeState(owner.defendState);
            return;
        }

    }

    //Basicamente espera acabar o temp deq nite estado para voltar a patrullar
    public IEnumerator Recover()
    {
        yield return new WaitForSeconds(owner.alertTime);

        owner.ChangeState(owner.patrolState);
    }
}
