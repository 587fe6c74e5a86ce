/*
 * Copies the configured inertia tensor onto the rigidbody at start.
 */
using UnityEngine;

public class InertiaTensor : MonoBehaviour
{
    public Vector3 inertiaTensor;
    protected void Start()
    {
        useGUILayout = false;
        rigidbody.inertiaTensor = inertiaTensor;
    }
}
