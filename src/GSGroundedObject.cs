/*
 * Snaps the object once to the nearest solid surface below it, optionally facing the surface
 * normal, then removes this component.
 */
using UnityEngine;

public class GSGroundedObject : MonoBehaviour {

	public bool rotate;
	protected void Start()
	{
		useGUILayout = false;
		positionObject();
		Destroy(this);
	}
	
	void positionObject()
	{
		Transform _transform = transform;
		Vector3 position = _transform.position;
		position.y = position.y;
		
		float minD = 10000000;
		RaycastHit hit = new RaycastHit();
		// RaycastAll returns hits in no set order, so the loop keeps the closest one that is not a
		// trigger.
		var hits = Physics.RaycastAll(position, Vector3.down);		
		foreach(var h in hits)
		{
			if (!h.collider.isTrigger)
			{
				var mag = (position - h.point).magnitude;
				if (mag < minD)
				{
					minD = mag;
					hit = h;
				}					
			}
		}
		
		// If nothing solid is below, the distance keeps its large start value and the object stays
		// where it is.
		if (minD < 10000000)
		{
			_transform.position = hit.point;
			// The forward axis points along the surface normal.
			if (rotate) _transform.rotation = Quaternion.LookRotation(hit.normal, Vector3.right);
		}
	}
}
