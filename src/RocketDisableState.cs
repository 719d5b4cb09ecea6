/*
 * Removes a rocket: a collided rocket goes straight to RocketDestroyState, while any other one
 * runs a 0.3 scale-to-zero tween whose onFinished callback releases the transition.
 */
using UnityEngine;

public class RocketDisableState : RocketBaseState
{
    private bool _transitionComplete;

    public RocketDisableState(Rocket pStateReference)
        : base(pStateReference)
    { }

    public override void Enter()
    {
        base.Enter();

		// The flag is set later by the tween's finish callback, not by Update.
		_transitionComplete = false;
		if (rocket.isCollided) {
			_transitionComplete = true;
		} else {
        	TweenScale ts = TweenScale.Begin(rocket.gameObject, 0.3f, Vector3.zero);
        	EventDelegate.Set(ts.onFinished, delegate () {
        	    _transitionComplete = true;
			});
		}
    }

    public override IState Transition()
    {
        if (_transitionComplete)
        {
            return new RocketDestroyState(rocket);
        }
        
        return base.Transition();
    }
}
