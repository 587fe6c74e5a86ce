/*
 * Acts as a force-field trigger: it tracks colliders outside the Building layer while they are
 * inside. Each physics step it accelerates every distinct rigidbody among them by localForse
 * turned into world space.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stream : MonoBehaviour
{
    Transform _transform;

    List<Collider> colliders = new List<Collider>(20);
    Dictionary<Rigidbody, int> bodies = new Dictionary<Rigidbody, int>(10);

    public Vector3 localForse;

    protected void Awake()
    {
        useGUILayout = false;

        _transform = transform;
    }

    protected void Start()
    {
    }

    protected void FixedUpdate()
    {
        var force = _transform.TransformDirection(localForse);

        if (colliders.Count > 0)
        {
            // The dictionary merges several colliders of one body into a single entry, so a body
            // with three colliders inside still gets the force once per step.
            bodies.Clear();

            foreach (var coll in colliders)
            {
                if (coll)
                    bodies[coll.attachedRigidbody] = 1;
            }

            foreach (var body in bodies)
            {
                body.Key.AddForce(force, ForceMode.Acceleration);
            }
        }
    }

    protected void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer != (int)PhysLayers.Building)
        {
            colliders.Add(coll);
        }
    }

    protected void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.layer != (int)PhysLayers.Building)
        {
            colliders.Remove(coll);
        }
    }

}
