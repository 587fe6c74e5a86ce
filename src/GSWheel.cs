using UnityEngine;

/// <summary>
/// A bike wheel turning about its local Z axis: GSBike sets throttle (already times power) and brake
/// (0..1) each physics step and reads inContact, true while the wheel touches something.
/// </summary>
public class GSWheel : MonoBehaviour
{
    public float throttle;
    public float brake;
    public bool inContact;

    private Rigidbody body;

    protected void Awake()
    {
        useGUILayout = false;
        body = rigidbody;
    }

    protected void FixedUpdate()
    {
        if (throttle != 0)
            body.AddTorque(transform.forward * throttle);
        // A full brake locks the wheel; the ground's friction then stops the bike.
        if (brake > 0)
            body.angularVelocity *= 1 - brake;
    }

    protected void OnCollisionEnter()
    {
        inContact = true;
    }

    protected void OnCollisionStay()
    {
        inContact = true;
    }

    protected void OnCollisionExit()
    {
        inContact = false;
    }
}
