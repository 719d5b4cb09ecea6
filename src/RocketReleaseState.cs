using UnityEngine;

public class RocketReleaseState : RocketBaseState {

    /**
     * Constructor
     */
    public RocketReleaseState ( Rocket pStateReference ) : base ( pStateReference ) {
        
    }


    /**
     * State was entered
     */
    public override void Enter () {
        // wake up body
        rocket.GetComponent<Rigidbody2D>().WakeUp();

        // wakeup colliders
        rocket.SetColliders ( true );

        // Set here as well, so the rocket counts as released however this state was entered.
        rocket.isReleased = true;
    }


    /**
     * Update state
     */
    public override void Update () {

    }


    /**
     * Update state
     */
    public override void FixedUpdate () {
        // Movement runs on the fixed physics step rather than once per frame.
        rocket.Move();
    }



    /**
     * Check if state should change.
     */ 
    public override IState Transition () { 

        // fading out was completed
        if ( rocket.isFinished ) {
            // Finishing is the only exit of its own; anything else falls to the base checks.
            return new RocketDisableState ( rocket );
        }
        
        // do non checks
        return base.Transition (); 
    }

}
