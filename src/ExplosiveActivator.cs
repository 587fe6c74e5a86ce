using UnityEngine;
using System.Collections;

public class ExplosiveActivator : MonoBehaviour
{
    public Explosive target;
    public float sleepTimer = 5f;

    /// <summary>
    /// The wait starts on each trigger entry, so several entries queue several Explode calls on the
    /// same target.
    /// </summary>
    protected IEnumerator OnTriggerEnter(Collider coll)
    {
        yield return new WaitForSeconds(sleepTimer);

        // A target that blew up during the wait is already gone.
        if (target)
            target.Explode();

        Destroy(gameObject);
    }
}
