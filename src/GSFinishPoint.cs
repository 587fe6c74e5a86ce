/*
 * A finish trigger: the first layer-17 collider to enter plays a clip from the array and
 * broadcasts FinishPoint.
 */
using UnityEngine;

public class GSFinishPoint : MonoBehaviour {
	
	public Transform IconPivot;
	public AudioClip[] clips;
	protected void Awake()
	{
		useGUILayout = false;
	}
	
	
	private void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.layer == 17) 
		{
			SfxQueue.PlayClipAtPoint(clips, transform.position);
			Messenger<GSFinishPoint>.Invoke("FinishPoint", this);
			
			// Removing only this component keeps the object visible while stopping further
			// triggers.
			Destroy(this);
		}
	}
}
