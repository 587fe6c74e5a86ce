/*
 * Locks the object's world rotation to its value at Start by restoring it in LateUpdate, after
 * each frame's other updates have run.
 */
using UnityEngine;

public class RotationKeeper : MonoBehaviour
{
    Quaternion rotation;
    Transform _transform;

    protected void Start()
    {
        useGUILayout = false;

        _transform = transform;
        rotation = _transform.rotation;
    }

    protected void LateUpdate()
    {
        _transform.rotation = rotation;
    }
}
