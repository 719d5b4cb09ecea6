using UnityEngine;

public class RocketMoveState : RocketBaseState {

    // time to move over the path spline
    private AnimationTimer _timer;


    /**
     * Constructor
     */
    public RocketMoveState ( Rocket pStateReference ) : base ( pStateReference ) {

    }


    /**
     * State was entered
     */
    public override void Enter () {
        // No delay, so progress runs from 0 to 1 over exactly moveTime seconds.
        _timer = new AnimationTimer ( rocket.moveTime, 0f );
    }


    /**
     * Update state
     */
    public override void Update () {
        // Child rockets and released rockets skip the spline, and their timer never advances.
        if ( !rocket.isChild && !rocket.isReleased ) {
            _timer.Update();
            rocket.AnimateOnSpline ( _timer.progress );
        }
    }


    /**
     * Check if state should change.
     */ 
    public override IState Transition () { 
        // restart timer once it is complete
        if ( _timer.isComplete ) {
            // Reset only zeroes elapsed time, so progress stays 1 until the next Update; the path
            // then loops.
            _timer.Reset();
        }
        
        // fading out was completed
        if ( rocket.isFinished ) {
            // Checked before release, so a finished rocket goes straight to disable.
            return new RocketDisableState ( rocket );
        }

        // switch to release state once its released
        if ( rocket.isReleased ) {
            return new RocketReleaseState ( rocket );
        }

        // do non checks
        return base.Transition (); 
    }

}
