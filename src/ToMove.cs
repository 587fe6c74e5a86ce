/*
 * Plays the assigned animation when any collider enters the trigger.
 */
using UnityEngine;

public class ToMove : MonoBehaviour
{
    public Transform Target;
    public Animation rig;

    void Start()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        if (rig)
            rig.Play();
    }
}
