/*
 * One-shot trigger: a collider outside the Building layer sends Activate to the target, if one is
 * set, and then this object is destroyed.
 */
using UnityEngine;

public class Activator : MonoBehaviour
{
    public GameObject target;

    protected void Start()
    {
        useGUILayout = false;

        gameObject.layer = (int)PhysLayers.Hidden;
    }

    protected void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer != (int)PhysLayers.Building)
        {
            if (target)
            {
                // DontRequireReceiver lets a target without an Activate method ignore the message.
                target.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
            }

            Destroy(gameObject);
        }
    }
}
