/*
 * Rate prompt with three choices that all return to the main menu. Only the ask-later choice sets
 * the launch count back to 0.
 */
using UnityEngine;

public class UIRate : MonoBehaviour {
	public UIMenu main;

	// Use this for initialization
	void Start () {
		useGUILayout = false;
	}

	private void RateNow()
	{
		UI.instance.RateNow();
		UI.instance.ShowPanel(main);
	}

	private void AskMeLater()
	{
		GSApp.LaunchCount = 0;
		UI.instance.ShowPanel(main);
	}

	private void NoThanks()
	{
		UI.instance.ShowPanel(main);
	}
}
