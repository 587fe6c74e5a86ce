/*
 * Shows a tutorial element until the "RemoveTutorial" message arrives, then removes it and records
 * that a tutorial was shown, so later enables destroy it at once. Elements marked
 * accelerometer-only are also destroyed when accelerometer control is off.
 */
using UnityEngine;

public class UITutorial : MonoBehaviour {
    public bool accelerometerOnly = false;
    public bool affectedByButtonSize = false;
	
	void OnEnable () {
	    if(GSApp.HasEverTutorialShow) {
            Destroy(gameObject);
            return;
        }

        // With the large-button option on, the element shrinks to 0.75 of its size.
        if (affectedByButtonSize && UserPrefs.Get(UserPrefs.Options.LargeButton)) transform.localScale = Vector3.one * .75f;
        
        bool accelerometer = UserPrefs.Get(UserPrefs.Options.Accelerometer);
        if(accelerometerOnly && !accelerometer) {
            Destroy(gameObject);
            return;
        }
        
        // The listener is added only if the element survived the checks above, and OnDisable
        // removes it again.
        Messenger.AddListener("RemoveTutorial", DestroyTutorial);
	}
    
    void OnDisable() {
        Messenger.RemoveListener("RemoveTutorial", DestroyTutorial);
    }
    
    void DestroyTutorial() {
        Destroy(gameObject);
        GSApp.HasEverTutorialShow = true;
    }
}
