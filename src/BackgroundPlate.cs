/*
 * Fades a UITexture in over 0.8 s on Show and out over 0.5 s on Hide, snapping alpha to exactly 1
 * or 0 when the fade finishes.
 */
using UnityEngine;

public class BackgroundPlate : MonoBehaviour {

    /**
     * Private. 
     */
    private UITexture sprite;
    private AnimationTimer timer;
    private int direction;

	
    
    /**
     * Initialize
     */
	void Start () {
        sprite = GetComponent<UITexture>();
        sprite.alpha = 0f;
	}

    /**
     * Starts background animation: show plate
     */
    public void Show () {
        direction = 1;
        // Each call replaces any running fade, so alpha jumps to the start of the new curve.
        timer = new AnimationTimer ( 0.8f );
    }

    /**
     * Starts background animation: hide plate
     */
    public void Hide () {
        direction = -1;
        timer = new AnimationTimer ( 0.5f );
    }

    /**
     * Update animation
     */
	void Update () {
        if ( timer != null ) {
            timer.Update();
            // Hide inverts progress: at progress 0.4 the alpha is 0.6.
            sprite.alpha = ( direction > 0 ) ? timer.progress : 1f - timer.progress;
            if ( timer.isComplete ) {
                sprite.alpha = ( direction >= 0 ) ? 1f : 0f;
                timer = null;
            }

        }
	}
}
