using UnityEngine;

/// <summary>
/// A bike wheel: GSBike sets throttle (already times power) and brake (0..1) each physics step and
/// reads inContact, true while the wheel touches something.
/// </summary>
public class GSWheel : MonoBehaviour
{
    public float throttle;
    public float brake;
    public bool inContact;

    protected void Awake()
    {
        useGUILayout = false;
    }

    protected void OnCollisionStay(Collision coll)
    {
        inContact = true;
    }

    protected void OnCollisionExit(Collision coll)
    {
        inContact = false;
    }
}
