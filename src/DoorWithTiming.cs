/*
 * Opens a door while an object on layer 17 is inside the trigger and closes it when that object
 * leaves. The door moves between the pose saved in Awake and the pose of DoorOpenedPosition, and
 * the indicator material is swapped at the same time.
 */
using UnityEngine;
using System.Collections;

public class DoorWithTiming: MonoBehaviour {

	public Transform Door;
	public Transform DoorOpenedPosition;
	public float OpenningTime;
	public float ClossingTime;
	public Renderer RendererObject;
	public Material ActiveMaterial;
	public Material InactiveMaterial;
	public AudioSource Sound;

	Vector3 closedPosition;
	Quaternion closedRotation;

	void Awake()
	{
		// The closed pose is saved in Awake, before any movement, so closing always returns to the
		// starting pose.
		closedPosition = Door.position;
		closedRotation = Door.rotation;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 17){
			RendererObject.material = ActiveMaterial;
			// Stopping the running move first means a new move starts from wherever the door is
			// now, so it can turn back partway through.
			StopAllCoroutines();
			StartCoroutine(C_DoorMoving(DoorOpenedPosition.position, DoorOpenedPosition.rotation, OpenningTime, false));
		}
	}
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer == 17){
			RendererObject.material = InactiveMaterial;
			StopAllCoroutines();
			// Only the closing move passes true, so the sound plays only while the door closes.
			StartCoroutine(C_DoorMoving(closedPosition, closedRotation, ClossingTime, true));
		}
	}

	/// <summary>
	/// Interpolates from the pose the door has when the coroutine starts, one step per physics
	/// update; with duration 2 and fixedDeltaTime 0.02 the move takes 100 steps.
	/// </summary>
	IEnumerator C_DoorMoving(Vector3 targetPosition, Quaternion targetRotation, float duration, bool playSound)
	{
		Vector3 currentPosition = Door.position;
		Quaternion currentRotation = Door.rotation;

		if( playSound && Sound ){
			Sound.Play();
		}

		float elapsedTime = 0f;
		while(true){
			Door.position = Vector3.Lerp(currentPosition, targetPosition, elapsedTime/duration);
			Door.rotation = Quaternion.Lerp(currentRotation, targetRotation, elapsedTime/duration);

			yield return new WaitForFixedUpdate();
			elapsedTime += Time.fixedDeltaTime;

			// The last interpolated fraction is below 1, so the door is set exactly onto the
			// target pose before the loop ends.
			if(elapsedTime >= duration)
			{
				Door.position = targetPosition;
				Door.rotation = targetRotation;
				break;
			}
		}

		if( playSound && Sound ){
			Sound.Stop();
		}
	}
}
