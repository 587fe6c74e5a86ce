/*
 * Orbits the main camera around a spawned pivot. Initialize copies the pivot prefab, saves its
 * rotation and makes the camera its child, so LateUpdate can then spin it by horizontal swipe with
 * a decaying speed. C_RotateToInitial, run as a coroutine, stops that spin, eases the pivot back
 * to the saved rotation, detaches the camera and destroys the pivot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICameraRotator : MonoBehaviour
{
    public Transform RotationPivot;
    public float RotationSpeed;
    public float ReturnTime;

    private Camera _camera;
    private Quaternion initialRotation;
    private bool isReady;

    private Transform rotationPivotInstance;

    public void Initialize()
    {
        _camera = Camera.mainCamera;
        isReady = true;
        rotationPivotInstance = (Transform)Instantiate(RotationPivot);
        initialRotation = rotationPivotInstance.transform.rotation;
        _camera.transform.parent = rotationPivotInstance;
    }

	private void LateUpdate()
    {
        if (Input.touches.Length > 0)
        {
            var touch = Input.touches[0];
            RotationSpeed = touch.deltaPosition.x*1;
        }
        // Clamped to 10 degrees per frame either way, then decayed: at 60 fps the factor is 0.05,
        // so with no touch the speed drops about 5% each frame.
        RotationSpeed = Mathf.Clamp(RotationSpeed, -10, 10);
        RotationSpeed = Mathf.Lerp(RotationSpeed, 0, Time.deltaTime*3);
        if (isReady&&rotationPivotInstance != null)
        {
            rotationPivotInstance.Rotate(Vector3.up, RotationSpeed);
        }
    }

    public IEnumerator C_RotateToInitial()
    {
        // Turning isReady off stops LateUpdate from spinning the pivot while it eases back.
        isReady = false;
        var time = 0f;
        if(rotationPivotInstance!=null)
        {
            var currentRotation = rotationPivotInstance.rotation;
            // If ReturnTime is zero or less the loop is skipped and the rotation snaps back at
            // once.
            while (time < ReturnTime)
            {
                rotationPivotInstance.rotation = Quaternion.Lerp(currentRotation, initialRotation, time / ReturnTime);
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            rotationPivotInstance.rotation = initialRotation;
            _camera.transform.parent = null;
            Destroy(rotationPivotInstance.gameObject);
        }
    }
}
