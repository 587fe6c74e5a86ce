/*
 * Applies the configured rigidbody constraints delay seconds after the first collision or Activate
 * message. It wakes the body so the change takes effect, then removes this component.
 */
using UnityEngine;
using System.Collections;

public class ConstrantTimer : MonoBehaviour
{
    public RigidbodyConstraints constraints;
    public float delay;

    bool activated;

    protected void Start()
    {
        useGUILayout = false;
    }

    protected void Activate()
    {
        if (!activated)
        {
            activated = true;
            StartCoroutine(setConstraints());

        }
    }

    protected void OnCollisionEnter(Collision coll)
    {
        Activate();
    }

    IEnumerator setConstraints()
    {
        yield return new WaitForSeconds(delay);
        var body = rigidbody;
        body.constraints = constraints;
        body.WakeUp();
        Destroy(this);
    }
}
