/*
 * Keeps a rigidbody asleep until Activate, which wakes it and applies local torque each physics
 * step for torqueTime seconds. The center of mass is zeroed in Awake so the body turns about its
 * pivot.
 */
using UnityEngine;
using System.Collections;

public class Motor : MonoBehaviour
{

    public Vector3 torque;
    public float torqueTime = 5f;


    Rigidbody _rigidbody;

    protected void Awake()
    {
        useGUILayout = false;
        _rigidbody = rigidbody;
        _rigidbody.centerOfMass = Vector3.zero;
    }

    protected void Start()
    {
        rigidbody.Sleep();
    }

    IEnumerator rotate()
    {
        var time = torqueTime;

        while (time > 0)
        {
            // The countdown runs in fixed steps, so torqueTime 5 with a 0.02 step gives about 250
            // pushes.
            time -= Time.fixedDeltaTime;
            _rigidbody.AddRelativeTorque(torque, ForceMode.Acceleration);
            yield return new WaitForFixedUpdate();
        }
    }

    public void Activate()
    {
        print("Activate");
        _rigidbody.WakeUp();
        StartCoroutine(rotate());
    }
}
