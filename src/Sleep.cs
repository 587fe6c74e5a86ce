/*
 * Puts the attached rigidbody to sleep when the scene starts.
 */
using UnityEngine;

public class Sleep : MonoBehaviour
{
    protected void Start()
    {
        useGUILayout = false;
        rigidbody.Sleep();
    }
}
