using UnityEngine;

/// <summary>
/// The rider's body on the bike; on death GSBike replaces it with a clone of ragdollSource.
/// </summary>
public class GSRider : MonoBehaviour
{
    public GSRagdoll ragdollSource;
    public AudioClip[] grunts;

    protected void Awake()
    {
        useGUILayout = false;
    }

    /// <summary>
    /// The jump sound.
    /// </summary>
    public void Grunt()
    {
        Sfx.PlayClipAtPoint(grunts, transform.position);
    }

    /// <summary>
    /// The rider hitting anything that is not part of his bike (the ground after a flip) is a crash.
    /// </summary>
    protected void OnCollisionEnter(Collision coll)
    {
        if (coll.transform && coll.transform.root != transform.root)
            SendMessageUpwards("Die", SendMessageOptions.DontRequireReceiver);
    }
}
