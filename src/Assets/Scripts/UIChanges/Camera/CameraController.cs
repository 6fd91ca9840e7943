using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Owner-only camera orbiting lookAtPoint. It zooms with the scroll wheel, pulls in when geometry
/// blocks the view, and switches to first person within minZoomDistance + 1.
/// </summary>
public class CameraController : NetworkBehaviour
{
    public Transform player;
    public Transform lookAtPoint;

    public GameObject cameraPosition;
    private bool isRightMouseButtonDown;
    public float zoomSpeed = 1f;
    public float verticalSpeed = 3f;
    public float minZoomDistance = 2f;
    public float maxZoomDistance = 10f;

    public float prevZoom;

    RaycastHit hit;
    public LayerMask layerMask;

    Vector3 velocity = Vector3.zero;
    public float smoothSpeed = 0.125f;

    public float horizontalThreshold = 0.1f;
    private AudioListener audioListener;


    public float minVerticalAngle = -80f;
    public float maxVerticalAngle = 80f;
    private bool isFirstPerson;
    public bool isZooming = false;
    public GameObject playerMesh;

    private float currentZoomLevel;
    private bool shouldSnapBack;
    private float verticalRotation;
    public bool switchedIntoFirstPeron;

    void Start()
    {
        audioListener = GetComponent<AudioListener>();
        // Non-owners drop their AudioListener so each client keeps a single listener, and they
        // skip the rest of setup.
        if (!IsOwner)
        {
            Destroy(audioListener);
            return;
        }

        cameraPosition = gameObject;
        // The starting distance becomes the zoom target that snap-back returns to.
        currentZoomLevel = Vector3.Distance(transform.position, lookAtPoint.position);
    }

    void Update()
    {
        if (!IsOwner) { return; }
        HandleInput();

        // While blocked, the camera steps in 0.1 per frame, then eases back to currentZoomLevel
        // once the view is clear.
        if (Collision())
        {
            ForceZoom(0.1f);
            shouldSnapBack = true;
        }
        else if(shouldSnapBack)
        {
            SnapBackToDistance();
        }
        // With the defaults, any distance of 3 or less (2 + 1) switches to first person.
        if (Vector3.Distance(transform.position, lookAtPoint.position) <= minZoomDistance + 1f)//1 just for tolerance
        {
            if (!switchedIntoFirstPeron)
            {
                SwitchToFirstPerson();
            }
            if (isRightMouseButtonDown)
            {
                FirstPersonCamMovement();
            }

        }
        else
        {
            // Resetting both flags lets the next approach switch in again and show the mesh again.
            switchedIntoFirstPeron = false;
            isFirstPerson = false;
            transform.LookAt(lookAtPoint);
            playerMesh.SetActive(true);
        }
        if (!isFirstPerson)
        {
            RotatePlayerWithRightMouseButton();
        }
    }

    private void HandleInput()
    {
        // Down and Up fire only on the transition frame, so the flag holds the button state
        // between them.
        if (Input.GetMouseButtonDown(1))
        {
            isRightMouseButtonDown = true;
        }
        else if (Input.GetMouseButtonUp(1))
        {
            isRightMouseButtonDown = false;
        }
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (!Collision() && scroll != 0 && !ScrollBarControl.IsMouseOverUIWithScrollbar())
        {
            // The scroll delta is added to the current distance and then clamped; at 5 with a
            // scroll of 0.1 the target is 5.1, within 2 to 10.
            currentZoomLevel = Vector3.Distance(transform.position, lookAtPoint.position) + scroll;
            currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomDistance, maxZoomDistance);
            shouldSnapBack = false;
        }
        if(isFirstPerson && scroll < 0 && !ScrollBarControl.IsMouseOverUIWithScrollbar())
        {
            // Scrolling out in first person puts the camera 3.01 away with the defaults, just past
            // the threshold, so the next frame leaves first person.
            transform.position = lookAtPoint.position - transform.forward * (minZoomDistance + 1.01f); // just past the first-person distance
        }

        if (!Collision() && !ScrollBarControl.IsMouseOverUIWithScrollbar())
        {
            // Also called when scroll is 0, which moves nothing.
            ForceZoom(scroll);
        }
    }

    private void ForceZoom(float zoomAmount)
    {
        if (isFirstPerson) { return; }
        // A positive amount moves along forward, toward lookAtPoint, because the camera faces it.
        float desiredZoomDistance = zoomAmount * zoomSpeed;
        Vector3 move = transform.forward * desiredZoomDistance;
        Vector3 targetPosition = transform.position + move;
        // A move outside the min to max range is dropped entirely, not clamped.
        if (Vector3.Distance(targetPosition, lookAtPoint.position) > maxZoomDistance || Vector3.Distance(targetPosition, lookAtPoint.position) < minZoomDistance)
        {
            return;
        }
        // Collision detection for zoom direction
        if (!Collision() && CollisionAtPosition(targetPosition))
        {
            return; // Block zooming if there will be a collision
        }
        transform.position = targetPosition;
    }

    public void SnapBackToDistance()
    {
        float desiredDistance = currentZoomLevel;
        if (Vector3.Distance(transform.position, lookAtPoint.position) == desiredDistance)
        {
            shouldSnapBack = false;
            return;
        }
        Vector3 lookDirection = (lookAtPoint.position - transform.position).normalized;
        // The target lies on the current line of sight, currentZoomLevel away from lookAtPoint.
        Vector3 targetPosition = lookAtPoint.position - lookDirection * desiredDistance;
        if (Vector3.Distance(targetPosition, lookAtPoint.position) > maxZoomDistance || Vector3.Distance(targetPosition, lookAtPoint.position) < minZoomDistance)
        {
            return;
        }
        // Collision detection for zoom direction
        if (!Collision() && CollisionAtPosition(targetPosition))
        {
            return; // Block zooming if there will be a collision
        }
        // SmoothDamp covers only part of the way each frame. The velocity field carries over
        // between frames and is shared with vertical rotation.
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothSpeed);
    }




    bool Collision()
    {
        // The line ends one unit behind the camera, so geometry just behind it also counts as
        // blocking.
        return Physics.Linecast(lookAtPoint.position, transform.position - transform.forward, out hit, layerMask);
    }

    /// <summary>
    /// Both collision checks overwrite the shared hit field.
    /// </summary>
    bool CollisionAtPosition(Vector3 position)
    {
        // Raycast from the player to the camera
        return Physics.Linecast(lookAtPoint.position, position, out hit, layerMask);
    }

    void RotatePlayerWithRightMouseButton()
    {
        if (isRightMouseButtonDown)
        {
            // Get the horizontal movement of the mouse
            float horizontalInput = Input.GetAxis("Mouse X");

            // Rotate the player object only if the horizontal movement exceeds the threshold
            if (Mathf.Abs(horizontalInput) > horizontalThreshold)
            {
                player.Rotate(Vector3.up * horizontalInput * 1.6f); // Adjust rotation speed as needed
            }

            // Get the vertical movement of the mouse
            float verticalInput = -Input.GetAxis("Mouse Y") * verticalSpeed;

            // Rotate the camera vertically if the vertical movement exceeds the threshold
            if (Mathf.Abs(verticalInput) > horizontalThreshold)
            {
                // Moves the camera along its up axis. LookAt in Update then turns it back toward
                // lookAtPoint, which makes the motion an orbit. A positive dot product below means
                // the camera would end up in front of lookAtPoint.
                Vector3 desiredPosition = transform.position + transform.up * verticalInput;

                // Calculate the distance between the camera and the player
                Vector3 playerToCamera = desiredPosition - lookAtPoint.position;
                float desiredZoomDistance = playerToCamera.magnitude;

                // Check the minimum and maximum zoom distances
                if (desiredZoomDistance < minZoomDistance || // Camera cannot go below player
                    desiredZoomDistance > maxZoomDistance || // Camera cannot go further than maxZoomDistance
                     Vector3.Dot(playerToCamera, lookAtPoint.forward) > 0) // Camera cannot go beyond lookAtPoint.forward
                {
                    return; // Don't perform the rotation if camera will be beyond the allowed distance
                }
                float minY = lookAtPoint.position.y - 1.8f; // Your character's head height
                // The camera never goes more than 1.8 units below lookAtPoint.
                if (desiredPosition.y < minY)
                {
                    desiredPosition.y = minY;
                }
                // After rotating, the camera eases back to currentZoomLevel.
                shouldSnapBack = true;
                transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref velocity, smoothSpeed);
            }
        }
    }

    private void SwitchToFirstPerson()
    {
        isFirstPerson = true;
        // Distance drops to 0, which keeps first person active until the player scrolls out.
        transform.position = lookAtPoint.position;
        // Optionally disable the player mesh if needed
        if (playerMesh != null)
        {
            playerMesh.SetActive(false);
        }
        switchedIntoFirstPeron = true;
    }


    public void FirstPersonCamMovement()
    {
        // Get the horizontal movement of the mouse
        float horizontalInput = Input.GetAxis("Mouse X");
        player.Rotate(Vector3.up * horizontalInput * 3f); // Rotate around the player

        // Get the vertical movement of the mouse
        float verticalInput = Input.GetAxis("Mouse Y");
        // Pitch persists across first-person sessions; the clamp keeps it within ±80 with the
        // defaults.
        verticalRotation -= verticalInput * 2f; // Invert to rotate up/down
        verticalRotation = Mathf.Clamp(verticalRotation, minVerticalAngle, maxVerticalAngle);

        // Replaces the local rotation with pitch only; yaw comes from rotating the player.
        transform.localRotation = Quaternion.Euler(verticalRotation, 0f, 0f); // Apply vertical rotation to camera
    }





}
