using UnityEngine;

public class GSCheckpoint : MonoBehaviour {
	
	public AudioClip clip;
	
	public GameObject red;
	public GameObject green;
	
	
	protected void Start()
	{
		useGUILayout = false;
		red.SetActive(true);
		green.SetActive(false);
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.layer == 17) 
		{
			red.SetActive(false);
			green.SetActive(true);
			SfxQueue.PlayClipAtPoint(clip, transform.position);
			Messenger<GSCheckpoint>.Invoke("Checkpoint", this);
			// Removes only this component, so the green marker stays and the trigger cannot fire
			// again.
			Destroy(this);
		}
	}
}
