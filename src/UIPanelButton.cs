/*
 * Clicking this object shows the target panel through the shared UI instance.
 */
using UnityEngine;

public class UIPanelButton : MonoBehaviour {
	public UIPanel target;

	// Use this for initialization
	protected void Start () {
		useGUILayout = false;		
	}
	
	protected void OnClick() {
		UI.instance.ShowPanel(target);
	}
}
