/*
 * Holds whether the button is pressed, from press events; cleared on enable.
 */
using UnityEngine;

public class UIButtonTrigger : MonoBehaviour
{
	public bool pressed=false;

    private void Start() {
        useGUILayout = false;
    }

	void OnPress(bool pressed)
	{

		this.pressed=pressed;
	}

	void OnEnable(){
		pressed = false;
	}
}
