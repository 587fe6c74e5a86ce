using System.Collections;
using UnityEngine;

/// <summary>
/// Ui fail.
/// </summary>
public class UIFail : MonoBehaviour
{
	/// <summary>
	/// Music.
	/// </summary>
	public AudioClip music;

	/// <summary>
	/// Crowd.
	/// </summary>
	public AudioClip[] crowd;
    
	/// <summary>
	/// Restart button.
	/// </summary>
	public UIButton restart;

	/// <summary>
	/// Game panel.
	/// </summary>
	public UIPanel game;

	/// <summary>
	/// Menu panel.
	/// </summary>
	public UIPanel menu;

	public UIButton videoShare;
	/// <summary>
	/// Focus target.
	/// </summary>
	public Transform target;

	/// <summary>
	/// Raises the start event.
	/// </summary>
	private void Start()
    {
        useGUILayout = false;
    }

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public void Activate()
    {
		// A small banner shows at once and a fullscreen one after the camera focus starts.
		AdMob.ShowNotSmartBanner();

		Music.PlayMusic(music);
		SfxQueue.PlayClipAtPoint(crowd, target.transform.position);
		// Restart resumes from a checkpoint, so it is offered only when one exists.
		restart.gameObject.SetActive(GSRideController.checkpointData != null);

		StartCoroutine(updateCamera(target));

        AdMob.ShowFullscreenBanner10();
	}

    /// <summary>
    /// Stops the camera follow, which otherwise loops as long as camera and target exist.
    /// </summary>
    protected void OnDisable()
    {
        StopAllCoroutines();
    }

	/// <summary>
	/// Restart this instance.
	/// </summary>
	public void Restart()
    {
		// Restart keeps the checkpoint; StartOver and Exit clear it first.
		UI.instance.ReloadLevel();
        AdMob.IncreaseTenCount();
    }

	/// <summary>
	/// Starts over.
	/// </summary>
	public void StartOver()
    {
		GSRideController.checkpointData = null;
		UI.instance.ReloadLevel();
	}

	public void Exit()
    {
        AdMob.IncreaseThreeCount();
		Messenger.Invoke("OnForceLevelExit");
		GSRideController.checkpointData = null;
		UI.instance.LoadMainMenu();
	}

	/// <summary>
	/// Eases the camera to 3 right and 2 above the target, looking at it turned 25 degrees, each
	/// physics step.
	/// </summary>
	private IEnumerator updateCamera(Transform target)
    {
		var offset = new Vector3(3, 2, 0);
		var mainCamera = Camera.main;
		var cameraTransform = mainCamera.transform;
		var rot = Quaternion.AngleAxis(25, Vector3.up);
		while (cameraTransform && target)
		{
			var newPos = target.position + offset;
			cameraTransform.position = Vector3.Lerp(cameraTransform.position, newPos, Time.fixedDeltaTime * 3);
			var newRot = Quaternion.LookRotation(target.position - cameraTransform.position) * rot;
			cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, newRot, Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
	}

	private void Upgrade()
    {
		UI.instance.ShowCustomization();
	}

	private void VideoShare()
    {
	}
}
