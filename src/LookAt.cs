/*
 * Each frame turns this object so its forward axis points at target, and does nothing while target
 * is null or destroyed. The transform is cached once in Awake.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	public Transform target;
	
	private Transform _transform;
	
	void Awake ()
	{
		useGUILayout = false;
		
		_transform = transform;
	}
	
	void Update () 
	{
		if( target )
			_transform.rotation = Quaternion.LookRotation( target.position - _transform.position );
	}
}
