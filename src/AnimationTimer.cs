/*
 * Counts frame time against a duration plus an optional delay; callers call Update once per frame
 * and read progress, a 0 to 1 fraction that reaches 1 only once elapsed time covers both.
 */
using UnityEngine;

public class AnimationTimer {

    /**
     * private
     */
    private float _elapsed;
    private float _time;
    private float _progress;
    private float _delay;

    
    public float time {
        // Clamped to totaltime, which excludes the delay, so this can stop rising before progress
        // reaches 1.
        get { return Mathf.Clamp ( _elapsed, 0, totaltime ); }
    }

    public float totaltime {
        get { return _time; }
    }

    // check if timer is complete
    public bool isComplete {
        get { return _progress >= 1; }
    }

    // check if timer is started
    public bool isStarted {
        get { return _progress > 0; }
    }

    // amount in percent so far
    public float progress {
        get { return _progress; }
    }




    /**
     * Constructor
     */
	public AnimationTimer ( float pTime, float pDelay = 0f ) {
        _elapsed = 0f;
        _time = pTime;
        _delay = pDelay;
        CalculateProgress();
    }


    /**
     * Reset timer.
     */ 
    public void Reset () {
        // progress keeps its old value until the next Update recomputes it.
        _elapsed = 0f;
    }


    /**
     * Update run-time
     */
	public void Update () {
        _elapsed += Time.deltaTime;
        CalculateProgress();
    }


    /**
     * Stop timer immediate.
     */
    public void Stop ( bool setIsComplete = true ) {
        // Pushes elapsed far past any duration; isComplete only turns true after the next Update
        // recalculates progress.
        if ( setIsComplete ) _elapsed += 9999999f;
    }



    /**
     * Percentage
     */
    private void CalculateProgress () {
        // Example: time 0.8 and delay 0.2 with 0.5 s elapsed gives 0.5 / 1.0 = 0.5.
        _progress = Mathf.Clamp ( _elapsed / ( _time + _delay ), 0f, 1f );
    }

}
