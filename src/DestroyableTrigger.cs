/*
 * Starts Die on a linked Destroyable when anything not on layer 17 enters this trigger, then
 * removes the trigger so it fires only once.
 */
using UnityEngine;

public class DestroyableTrigger : MonoBehaviour {
    public Destroyable target;

    protected void OnTriggerEnter(Collider coll) {
        if(coll.gameObject.layer != 17 && target) {
            print("OnTriggerEnter");
            // Die is started by name on the target, so the coroutine belongs to the target and not
            // to this trigger, which is destroyed right away.
            target.StartCoroutine("Die");
            Destroy(gameObject);
        }
    }
}
