/*
 * Debris moved without the physics engine: each frame velocity gains gravity, the transform turns
 * by angularVelocity in world space and moves, and the object is destroyed five seconds after
 * Awake.
 */
using UnityEngine;

public class Fragment : MonoBehaviour
{
    Transform _transform;

    public Vector3 velocity;
    public Vector3 angularVelocity;

    protected void Awake()
    {
        useGUILayout = false;

        _transform = transform;
        Destroy(gameObject, 5f);
    }

    protected void Update()
    {
        velocity += Physics.gravity * Time.deltaTime;
        _transform.Rotate(angularVelocity * Time.deltaTime, Space.World);
        _transform.position += velocity * Time.deltaTime;
    }
}
