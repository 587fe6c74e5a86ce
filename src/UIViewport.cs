using UnityEngine;

/// <summary>
/// Attaching this script to a camera with the UICamera lets you parent the camera to a UI panel and synchronize
/// their positions. The most noticeable change is that mixing 2D and 3D becomes possible, as shown in the
/// "3D and 2D UI Mixing" example.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Camera's activation results in an update.
	/// </summary>

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the camera's source rectangle and size.
	/// </summary>

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalised viewport rect. Screen y grows upward, so the bottom-right point gives the
			// rect's y. With tl (100, 500) and br (300, 200) on a 1000x1000 screen, the rect is
			// (0.1, 0.2, 0.2, 0.3).
			Rect

			rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Scales the orthographic size with the rect height. fullSize applies when the rect
			// fills the screen.
			float size = fullSize * rect.height;

			// Compares before assigning, so unchanged values are not written every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
