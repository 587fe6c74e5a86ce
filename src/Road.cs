using UnityEngine;

/// <summary>
/// Holds the body at its starting point while it is pushed along its right axis every physics step.
/// </summary>
public class Road : MonoBehaviour
{
    Transform _transform;
    public float speed;

    Vector3 origin;
    Vector3 velocity;

    Rigidbody _rigidbody;

    protected void Awake()
    {
        useGUILayout = false;

        _transform = transform;
        _rigidbody = rigidbody;
    }

    protected void Start()
    {
        origin = _transform.position;
        velocity = _transform.right * speed;
    }

    protected void FixedUpdate()
    {
        // Position is reset each step, so the body stays in place while it keeps its velocity.
        _rigidbody.position = origin;
        _rigidbody.velocity = velocity;
    }
}
