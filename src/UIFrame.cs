using UnityEngine;

/// <summary>
/// Ui frame.
/// </summary>
public class UIFrame : MonoBehaviour
{

	/// <summary>
	/// Smooth duration.
	/// </summary>
	public float duration = 0.0f;

	/// <summary>
	/// The camera position.
	/// </summary>
	public Transform cameraPos;

	public bool hideAdMob;

	private void Awake()
    {
		useGUILayout = false;
	}

    /// <summary>
    /// Each frame chooses whether the banner shows while it is active.
    /// </summary>
    protected void Activate()
    {
        if (hideAdMob)
        {
            AdMob.HideBanner();
        }
        else
        {
            AdMob.ShowBanner();
        }
    }
}
