/*
 * Spins the object by speed degrees per second around axis. With localy set it uses Rotate in
 * local space; otherwise it uses RotateAround with the axis taken in world space through the
 * object's own position. The transform is cached in Start.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public Vector3 axis;
	public float speed;
	public bool localy;
	
	private Transform _transform;
	
	protected void Start() 
	{
		_transform = transform;
	}
	
	protected void Update() 
	{
		if( localy )
			_transform.Rotate( axis, speed * Time.deltaTime );
		else
			_transform.RotateAround( axis, speed * Time.deltaTime );
	}
}
