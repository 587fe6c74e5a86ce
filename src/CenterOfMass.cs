/*
 * Moves the rigidbody's center of mass onto center's position, then removes itself.
 */
using UnityEngine;

public class CenterOfMass : MonoBehaviour
{
	public Transform center;

	void Start()
	{
		rigidbody.centerOfMass = transform.InverseTransformPoint(center.position);
		Destroy(this);
	}
}
