using UnityEngine;

/// <summary>
/// The rider on the bike; on death GSBike replaces it with a clone of ragdollSource.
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
}
