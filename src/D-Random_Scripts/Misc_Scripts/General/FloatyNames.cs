/*
 * Keeps a world-space mesh turned toward the local player's camera around the vertical axis, and
 * hides it when something lies between it and that camera. Start finds the camera by matching each
 * Player's network owner to the local client, and Player.OnLogIn replaces it when the local player
 * logs in. LateUpdate runs the occlusion linecast and the billboarding after movement for the
 * frame.
 */
using Unity.Netcode;
using UnityEngine;

public class FloatyNames : MonoBehaviour
{
    Camera mainCamera;
    RaycastHit hit;
    public GameObject cameraPosition;
    Vector3 cameraOffset;

    float distance;
    public LayerMask layerMask;

    bool Collision()
    {

        // Every call overwrites the serialized layerMask with all layers except 2, 6, 8, 11 and
        // 12, so Inspector settings have no effect.
        layerMask = ~(1 << 2 | 1 << 6 | 1 << 8 | 1 << 11 | 1 << 12);
        return Physics.Linecast(
        transform.position, // from
        cameraPosition.transform.position, // to
        out hit, // hit info
        layerMask); // Layers to look in

    }

    void Start()
    {
        foreach (Camera c in FindObjectsOfType<Camera>())
        {
            if (c.GetComponentInParent<Player>() != null && c.GetComponentInParent<Player>().NetworkObject.OwnerClientId == NetworkManager.Singleton.LocalClientId)
            {
                mainCamera = c;
                cameraPosition = mainCamera.gameObject;
            }
        }

        Player.OnLogIn += OnPlayerLogIn;
    }

    void OnDisable()
    {
   
        Player.OnLogIn -= OnPlayerLogIn;
    }
    public void OnDestroy()
    {
        Player.OnLogIn -= OnPlayerLogIn;
    }

    void LateUpdate()
    {
        if (mainCamera != null)
        {

            // A hit means an object on a checked layer lies between this object and the camera.
            if (Collision())
            {
                if (GetComponent<MeshRenderer>())
                {
                    GetComponent<MeshRenderer>().enabled = false;
                }
            }
            else
            {
                if (GetComponent<MeshRenderer>())
                {
                    GetComponent<MeshRenderer>().enabled = true;
                }
                // Billboarding
                Vector3 targetPosition = new Vector3(mainCamera.transform.position.x, transform.position.y, mainCamera.transform.position.z);
                // The target keeps this object's own Y, so it turns only around the vertical axis;
                // the 180° spin points the mesh's back at the camera, which leaves its front
                // readable.
                transform.LookAt(targetPosition);
                transform.Rotate(0, 180, 0);

                // Ensure no rotation on X and Z axes
                Vector3 rotation = transform.rotation.eulerAngles;
                rotation.x = 0;
                rotation.z = 0;
                transform.rotation = Quaternion.Euler(rotation);
            }
        }
    }
    void OnPlayerLogIn(Player player)
    {
        if (player.NetworkObject.OwnerClientId == NetworkManager.Singleton.LocalClientId)
        {
            mainCamera = player.GetComponentInChildren<Camera>();
            cameraPosition = mainCamera.gameObject;
        }
    }
}
