/*
 * Pause menu. Activating it shows a banner, stops game time and mutes all audio. Continue and Exit
 * set both back to 1; Exit also announces OnForceLevelExit, drops the checkpoint data and returns
 * to the main menu.
 */
using UnityEngine;

public class UIPause : MonoBehaviour {
	public UIButton restart;
	public UIPanel menu;
	public UIPanel game;
	public UIButton videoShare;

	// Use this for initialization
	protected void Start () {
		useGUILayout = false;	
	}

	protected void Activate()
	{
		AdMob.ShowNotSmartBanner();
		Time.timeScale = 0;
		AudioListener.volume = 0;
	}

	public void Exit()
	{
		Messenger.Invoke("OnForceLevelExit");
		Time.timeScale = 1;
		AudioListener.volume = 1;
		GSRideController.checkpointData = null;

		AdMob.IncreaseThreeCount();

		UI.instance.LoadMainMenu();
	}

	public void Restart()
	{
		GSRideController.instance.Restart();
	}

	public void Continue()
	{
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Debug.Log(Kamcord.IsRecording());
		UI.instance.ShowPanel(game);
	}

	void VideoShare()
	{
	}
}
