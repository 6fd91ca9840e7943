/*
 * Each late update turns the object toward the main camera, then flips it 180 degrees about Y.
 */
using UnityEngine;

public class ItemRotation : MonoBehaviour
{
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
    }

    void LateUpdate()
    {
        transform.LookAt(mainCamera.transform);
        transform.Rotate(0, 180, 0);
    }

}
