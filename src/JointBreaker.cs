/*
 * Puts the rigidbody to sleep at start and checks it every fifth frame. Once something wakes it,
 * the component frees all constraints, schedules the joint's destruction after delay seconds and
 * removes itself.
 */
using UnityEngine;

public class JointBreaker : MonoBehaviour
{
    public Joint joint;
    public float delay;

    Rigidbody _rigidbody;

    protected void Awake()
    {
        useGUILayout = false;

        _rigidbody = rigidbody;
    }

    protected void Start()
    {
        _rigidbody.Sleep();
    }

    protected void Update()
    {
        if (Time.frameCount % 5 == 0 && !_rigidbody.IsSleeping())
        {
            _rigidbody.constraints = RigidbodyConstraints.None;

            Destroy(joint, delay);

            Destroy(this);
        }
    }
}
