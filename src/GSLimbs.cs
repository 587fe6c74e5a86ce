/*
 * Holds rider limb transforms and maps tilt through an animation curve to both feet's local X
 * rotation.
 */
using UnityEngine;

public class GSLimbs : MonoBehaviour {
	
	public Transform lookAt;
	public Transform leftHand;
	public Transform leftFoot;
	public Transform rightHand;
	public Transform rightFoot;
	public Transform body;
	
	public AnimationCurve footEulerX;
	
	public float tilt;
	
	void updateTilt()
	{
		var t = footEulerX.Evaluate(tilt);
		// Both feet get the same X angle, with Y fixed at 180 and Z at 0.
		rightFoot.localEulerAngles = new Vector3(t, 180, 0); 
		leftFoot.localEulerAngles = new Vector3(t, 180, 0); 
	}
	
}
