/*
 * A mine that explodes when any collider enters its trigger, with no layer check. It spawns an
 * effect, sends Die upwards from the intruder and pushes nearby rigidbodies before destroying
 * itself.
 */
using UnityEngine;

public class GSMine : MonoBehaviour {
	public Transform explosionSource;
	public AudioClip[] explosionClips;
	
	protected void Start()
	{
		useGUILayout = false;
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		// Removing the collider first keeps a second entry from setting off the explosion again.
		Destroy(collider);
		Transform explosion = ComponentUtils.Clone(explosionSource);
		explosion.transform.position = transform.position;
		
		SfxQueue.PlayClipAtPoint(explosionClips, transform.position);
		
		// The spawned effect is removed after 2 seconds.
		Destroy(explosion.gameObject, 2f);
		
		coll.SendMessageUpwards("Die", SendMessageOptions.DontRequireReceiver);
		// Every collider with a rigidbody within 8 units is pushed, so a body with several
		// colliders receives the force once per collider.
		foreach(var c in Physics.OverlapSphere(transform.position, 8))
		{
			if(c.attachedRigidbody)
			{
				c.attachedRigidbody.AddExplosionForce(500, transform.position, 8);
			
			}
		}
		
		Destroy(gameObject);
		
		
	}
}
