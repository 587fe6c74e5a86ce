/*
 * Opens the configured url when the object receives an OnClick message.
 */
using UnityEngine;

public class UIUrl : MonoBehaviour {
	public string url;
	
	protected void Start(){
		useGUILayout = false;
	}
	
	protected void OnClick(){
		Application.OpenURL(url);
	}
}
