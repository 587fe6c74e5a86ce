/*
 * Keeps a set of rigidbodies asleep until a trigger entry, using all rigidbodies in children if
 * none are assigned. On entry it turns on their gravity, wakes them and removes itself.
 */
using UnityEngine;

public class WakeUp : MonoBehaviour
{
    public Rigidbody[] rig;

    protected void Start()
    {
        if (rig == null || rig.Length == 0) rig = GetComponentsInChildren<Rigidbody>();

        foreach (var body in rig)
        {
            if (body) body.Sleep();
        }

        useGUILayout = false;
    }

    protected void OnTriggerEnter(Collider collider)
    {
        foreach (var body in rig)
        {
            if (body)
            {
                body.useGravity = true;
                body.WakeUp();
            }
        }

        Destroy(this);
    }
}
