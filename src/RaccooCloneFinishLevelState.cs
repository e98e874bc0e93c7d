/*
 * Freezes the clone for the level-end celebration: zero speed, no collision detection, celebrate
 * trigger.
 */
using UnityEngine;

public class RaccooCloneFinishLevelState : State<RaccooCloneMaster>
{
    public RaccooCloneFinishLevelState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);
        owner.sc.DetectCollisions(false);
        owner.anim.SetTrigger("celebrate");
    }
}
