/*
 * Shows a booted rocket by restoring its scale to one, and its Transition returns RocketMoveState
 * unconditionally.
 */
using UnityEngine;

public class RocketEnableState : RocketBaseState
{
    public RocketEnableState(Rocket pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();

        rocket.gameObject.transform.localScale = Vector3.one;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override IState Transition()
    {
        return new RocketMoveState(rocket);
    }
}
