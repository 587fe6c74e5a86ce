using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fallen rider. Its GSBone children report their hits here.
/// </summary>
public class GSRagdoll : MonoBehaviour
{
    public AudioClip[] hits;
    public float hitVelocity = 3f;

    protected void Awake()
    {
        useGUILayout = false;
    }

    /// <summary>
    /// Takes the pose of the rider (bones matched by name) and the velocity of its body.
    /// </summary>
    public void Initialize(Transform rider, Rigidbody body)
    {
        transform.position = rider.position;
        transform.rotation = rider.rotation;

        var pose = new Dictionary<string, Transform>();
        foreach (var t in rider.GetComponentsInChildren<Transform>())
            pose[t.gameObject.name] = t;

        Transform source;
        foreach (var t in GetComponentsInChildren<Transform>())
        {
            if (t != transform && pose.TryGetValue(t.gameObject.name, out source))
            {
                t.localPosition = source.localPosition;
                t.localRotation = source.localRotation;
            }
        }

        if (body)
        {
            foreach (var r in GetComponentsInChildren<Rigidbody>())
                r.velocity = body.velocity;
        }
    }

    public void OnBoneCollision(Collision coll)
    {
        if (coll.relativeVelocity.magnitude > hitVelocity)
            Sfx.PlayClipAtPoint(hits, coll.gameObject.transform.position);
    }
}
