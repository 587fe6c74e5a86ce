/*
 * Forwards a mouse release or single-touch release on this object's collider, as seen through cam,
 * to target by calling fireMethod with SendMessage. The polling coroutine starts in OnEnable
 * because deactivation stops it.
 */
using UnityEngine;
using System.Collections;

public class UIRemoteTrigger : MonoBehaviour {
	public GameObject target;
	public string fireMethod;
	public Camera cam;

	void Awake()
	{
		useGUILayout = false;
	}

	void OnEnable() {
		StartCoroutine(checkTouch());
	}
	
	IEnumerator checkTouch()
	{
		while(true)
		{
			if(!target.activeInHierarchy)
			{
				yield return null;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				handleInput(Input.mousePosition);
			}
			// A single touch fires once, on release, as the mouse does.
			if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
			{
				handleInput(Input.touches[0].position);
			}
			yield return null;
		}
	}

	private void handleInput(Vector3 pos) {
        Ray r = cam.ScreenPointToRay(pos);
        RaycastHit hit;
        Physics.Raycast(r, out hit);
        // Fires only when the first collider the ray hits is this object's own.
        if (hit.collider == collider) {
            target.SendMessage(fireMethod);
        }
	}
}
