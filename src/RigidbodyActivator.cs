/*
 * Keeps the assigned body asleep until a trigger entry, lets it move for sleepTimer seconds, then
 * puts it to sleep again and removes itself.
 */
using UnityEngine;
using System.Collections;

public class RigidbodyActivator : MonoBehaviour
{
    public Rigidbody rigidbody;
    public float sleepTimer = 5f;

    protected void Start()
    {
        useGUILayout = false;
        rigidbody.Sleep();
    }

    protected IEnumerator OnTriggerEnter()
    {
        rigidbody.WakeUp();

        yield return new WaitForSeconds(sleepTimer);

        rigidbody.Sleep();
        Destroy(this);
    }
}
