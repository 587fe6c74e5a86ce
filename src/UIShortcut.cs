/*
 * Pressing the key calls fireMethod on this object, which is OnClick by default.
 */
using UnityEngine;

public class UIShortcut : MonoBehaviour {
	public KeyCode shortcut = KeyCode.Escape;
	public string fireMethod = "OnClick";

	void Update()
	{
		if(Input.GetKeyDown(shortcut))
		{
			gameObject.SendMessage(fireMethod);
		}
	}
}
