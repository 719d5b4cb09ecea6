/*
 * Turns the Escape key, which Unity reports for the Android back button, into either quitting the
 * app or raising OnTrigger, depending on the chosen action, and only while this component is
 * enabled.
 */
using UnityEngine;

public class AndroidBack : MonoBehaviour {

    /**
     * Possible actions for the back button.
     */ 
    public enum AndroidActions {
        Quit,
        Event
    }

    // what to do
    public AndroidActions action;
    public delegate void triggered();
    public event triggered OnTrigger;

    /// <summary>
    /// Mirrors OnEnable and OnDisable so that Update ignores the key while the component is
    /// disabled.
    /// </summary>
    private bool isEnabled = false;



    /**
     * Enable/Disable holder
     */
    void OnEnable () {
        Debug.Log ( "Enable me: " + gameObject.name );
        isEnabled = true;
    }

    void OnDisable () {
        isEnabled = false;
    }



    /**
     * Update
     */
	void Update () {
        if ( isEnabled ) {
            // user pressed ESC = back button
            if ( Input.GetKeyDown ( KeyCode.Escape ) ) {
                Debug.Log ( "Android Trigger: " + gameObject.name + ", action: " + action );

                switch ( action ) {
                    case AndroidActions.Quit:
                        Application.Quit();
                        break;
                    case AndroidActions.Event:
                        // The null check skips the call when no handler has subscribed.
                        if ( OnTrigger != null ) OnTrigger();
                        break;
                }
            }
        }
	}
}
