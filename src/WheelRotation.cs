/*
 * Spins a wheel in a repeating cycle of throttle bursts with smoke and sound. OnEnable resets the
 * rotation and starts handleAcceleration, which changes only targetSpeed; Update moves curSpeed
 * toward it each frame and rotates by that amount.
 */
using UnityEngine;
using System.Collections;

public class WheelRotation : MonoBehaviour {
    public float accelerationModifier = 9;
    public Vector3 axis;
    public float speed;
    public bool localy;
    public float startDelay;
	public AudioClip throttleSound;
    public ParticleSystem smoke;

    private Transform _transform;
    private float curSpeed;
    
    private float targetSpeed;
	Quaternion initialRotation;
	
	protected void Awake () {
	    _transform = transform; 
	    initialRotation = transform.localRotation;
	}
	/// <summary>
	/// Resets the rotation saved in Awake and the speed, so each enable starts the cycle from rest.
	/// </summary>
	protected void OnEnable(){
		_transform.localRotation = initialRotation;
		curSpeed = 0;
        smoke.Stop();
        smoke.Clear();
		StartCoroutine(handleAcceleration());
	}
	
	protected void Update () {
        // Closes 0.5 * deltaTime of the gap each frame, about 0.8% at 60 fps, so speed changes
        // smoothly; curSpeed is applied as degrees per frame, so the turn rate depends on the
        // frame rate.
        curSpeed = Mathf.Lerp(curSpeed, targetSpeed, 0.5f*Time.deltaTime);
        if(localy) _transform.Rotate(axis, curSpeed);
        else _transform.RotateAround(axis, curSpeed); 
	}
	
	/// <summary>
	/// After startDelay the wheel spins at speed, and 0.8 seconds later an 8-second loop begins:
	/// speed times accelerationModifier with smoke, the sound 0.2 seconds in, smoke off and target
	/// 0 after 2 seconds, then 6 seconds of rest. After the first burst the target returns to 0,
	/// not to speed.
	/// </summary>
	IEnumerator handleAcceleration(){
		yield return new WaitForSeconds(startDelay);
		
		targetSpeed = speed;
		
		//now loops
		yield return new WaitForSeconds(0.8f);
		while(true){
			targetSpeed = speed*accelerationModifier;
            smoke.Play();
			yield return new WaitForSeconds(0.2f);
			Sfx.PlayClipAtPoint(throttleSound, _transform.position);
			yield return new WaitForSeconds(1.8f);
            smoke.Stop();
			targetSpeed = 0;
			yield return new WaitForSeconds(6);
		}
	}
}
