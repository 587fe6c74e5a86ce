/*
 * A pickup that bobs and spins only while on screen. The first collider on layer 17 to enter its
 * trigger collects it: it broadcasts OnBonus with itself, plays a sound, spawns detached particles
 * and destroys its GameObject.
 */
using UnityEngine;
using System.Collections;

public class GSBonus : MonoBehaviour {
	

	public AudioClip clip;
	public ParticleEmitter emitterSource;
	public GSBonusPositions Position;
	
	Transform _transform;
	/// <summary>
	/// Rest position taken in Start. The bob is added to it every frame, so any later move of the
	/// object is overwritten.
	/// </summary>
	Vector3 origin;
	bool bonusCollected;
	public float CoinMultiplier = 1;
	protected void Start()
	{
		_transform = transform;
		origin = _transform.position;		
	}
	
	public void Apply()
	{
		Messenger<GSBonus>.Invoke("OnBonus", this);
		
		Sfx.PlayClipAtPoint(clip, _transform.position);
		var emitter = (ParticleEmitter)Instantiate(emitterSource, _transform.position, Quaternion.identity);
		emitter.Emit();
		// Detaching lets the emitted particles outlive the bonus, which is destroyed on the next
		// line.
		emitter.Detach();
		Destroy(gameObject);
	}
	
	protected void OnTriggerEnter(Collider coll)
	{
		// The flag stops a second overlapping collider from applying the bonus again before
		// Destroy takes effect at the end of the frame.
		if(coll.gameObject.layer == 17 && bonusCollected == false) 
		{
			Apply();
			bonusCollected = true;
		}
	}
	
	protected void OnBecameVisible()
	{
		StartCoroutine(animaete());
	}
	
	protected void OnBecameInvisible()
	{
		StopAllCoroutines();
	}
	
	private IEnumerator animaete()
	{
		while(true)
		{
			// Height swings from 0.3 below to 0.3 above the origin about every 3.14 s, while yaw
			// turns 50 degrees per second of game time.
			_transform.position = origin + new Vector3(0, Mathf.Sin(Time.time * 2) * 0.3f, 0);
			_transform.eulerAngles = new Vector3(0, Time.time * 50f, 0);
			yield return new WaitForEndOfFrame();
		}
	}
}
