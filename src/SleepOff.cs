/*
 * The rigidbody sleeps at start, and any collision makes it non-kinematic and wakes it.
 */
using UnityEngine;

public class SleepOff : MonoBehaviour
{
    protected void Start()
    {
        useGUILayout = false;
        rigidbody.Sleep();
    }

    protected void OnCollisionEnter(Collision collision)
    {
        rigidbody.isKinematic = false;
        rigidbody.WakeUp();
    }
}
