/*
 * Follows the main camera's horizontal position each LateUpdate with its height fixed at zero, so
 * the sky stays centred on the view.
 */
using UnityEngine;

public class Skybox : MonoBehaviour
{
    Transform _transform;
    Transform cameraTransform;


    protected void Awake()
    {
        useGUILayout = false;

        _transform = transform;
    }

    protected void Start()
    {
        cameraTransform = Camera.main.transform;
    }

    protected void LateUpdate()
    {
        var pos = cameraTransform.position;
        pos.y = 0;
        _transform.position = pos;
    }
}
