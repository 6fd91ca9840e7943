/*
 * Moves the locally owned player each frame with a CharacterController, driven by a state machine
 * (Idle, Running, Jumping, Swimming, Sliding). Update works only on the owning, non-server
 * instance. It reads grounding and the slope beneath the player, sends the current speed to the
 * server through SetSpeedServerRpc, and dispatches to the handler for the current state. Handlers
 * move the player and switch states from input and slope. The jump is a forward dash coroutine
 * that sets isRooted, which blocks other movement until the dash ends. External water triggers
 * switch the player in and out of Swimming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PlayerMovement : CharacterMovement
{
    /// <summary>
    /// Reset to this value every Update and on leaving water. Drives both vertical velocity and the
    /// slope-slide vector.
    /// </summary>
    public float gravity = -9.81f;
    public float rotationSpeed = 180f;
    /// <summary>
    /// Turning rate in degrees per second for A/D steering; full input turns 60° a second.
    /// </summary>
    public float rotationSpeedAD = 60f;
    /// <summary>
    /// Accumulated vertical speed, zeroed after any grounded move and held at zero while swimming.
    /// </summary>
    private float velocityY;
    /// <summary>
    /// Downhill vector when the ground is steeper than the controller's slope limit, otherwise
    /// zero.
    /// </summary>
    private Vector3 slopeSlideVelocity;

    private Camera cam;
    private CharacterController controller;
    private Animator animator;
    public bool isGrounded;
    private InputManager inputManager;
    private PlayerSkillManager playerCombat;
    private PlayerStats playerStats;

    private PlayerStates currentState;

    /// <summary>
    /// True while a dash runs. It blocks BaseMovement and keeps Jump from starting a second dash.
    /// </summary>
    public bool isRooted;

    /// <summary>
    /// Layers that cancel a dash when they lie on the straight line to its landing point.
    /// </summary>
    public LayerMask layerMask;


    // Start is called before the first frame update
    void Start()
    {
        inputManager = GetComponentInParent<InputManager>();
        controller = GetComponent<CharacterController>();
        animator = GetComponentInChildren<Animator>();
        playerCombat = GetComponentInParent<PlayerSkillManager>();
        playerStats = GetComponentInParent<PlayerStats>();
        // Moves the object to layer 14 only when it belongs to this client's own player.
        if (FindObjectOfType<GroupingManager>().playerOnThisClient == GetComponentInParent<Player>())
        {
            gameObject.layer = 14;
        }

    }

    /// <summary>
    /// Sets the current speed based on the current movement state.
    /// </summary>
    public void SpeedCalc()
    {
        if (currentState == PlayerStates.Idle || currentState == PlayerStates.Running)
        {
            SetSpeedServerRpc(Mathf.Max(baseSpeed.Value + addSpeed.Value, 0));
            return;
        }
        else if (currentState == PlayerStates.Swimming)
        {
            SetSpeedServerRpc((baseSpeed.Value + addSpeed.Value) * 0.45f);
        }
    }

    #region Update
    void Update()
    {
        // Non-owners turn off the camera in their hierarchy (inactive children included) and do
        // nothing else.
        if (!IsOwner) 
        {
            cam = GetComponentInChildren<Camera>(true);
            cam.gameObject.SetActive(false);
            return;
        }

        if (playerStats.GetIsDeadBool())
        {
            return;
        }
        // Instances on the server, including a host's own player, stop here, so only owning
        // clients run movement.
        if (IsServer)
        {
            return;
        }
        gravity = -9.81f;
        // Grounding and slope are sampled before the speed and state handlers, so the whole frame
        // uses the same values.
        isGrounded = controller.isGrounded;
        SetSlopeSlideVelocity();
        SpeedCalc();

        switch (currentState)
        {
            default:

                break;

            case PlayerStates.Idle:
                HandleIdle();
                break;

            case PlayerStates.Running:
                HandleRunning();
                break;

            case PlayerStates.Jumping:
                HandleJumping();
                break;

            case PlayerStates.Swimming:
                HandleSwimming();
                break;
            case PlayerStates.Sliding:
                HandleSliding();
                break;

        }
    }
    #endregion

    #region PlayerStates
    private void HandleIdle()
    {
        if (playerCombat.isCCed.Value || playerStats.combatState.Value == CombatStates.Rooted)
        {
            return;
        }

        BaseMovement();

        // Transitions are checked in order and later ones overwrite earlier ones, so Jump beats
        // Sliding, which beats Running.
        if (Input.GetButton("Vertical"))
        {
            currentState = PlayerStates.Running;

        }
        if (isGrounded && slopeSlideVelocity != Vector3.zero)
        {
            currentState = PlayerStates.Sliding;
        }
        // Jumping from idle is also refused during an attack; the running jump does not check
        // this.
        if (Input.GetButtonDown("Jump") && isGrounded && !inputManager.inputFieldSelected && !playerCombat.IsInAttack())
        {
            currentState = PlayerStates.Jumping;
        }

    }

    private void HandleRunning()
    {
        if (playerCombat.isCCed.Value || playerStats.combatState.Value == CombatStates.Rooted)
        {
            return;
        }

        BaseMovement();

        if (Input.GetButtonDown("Jump") && isGrounded && !inputManager.inputFieldSelected)
        {
            currentState = PlayerStates.Jumping;
        }
        if (isGrounded && slopeSlideVelocity != Vector3.zero)
        {
            currentState = PlayerStates.Sliding;
        }
    }
    private void HandleSwimming()
    {
        if (playerCombat.isCCed.Value || playerStats.combatState.Value == CombatStates.Rooted)
        {
            return;
        }

        BaseMovement();
    }

    public void OnEnterWater()
    {
        // Swimming makes ManageVerticalVelocity ignore gravity and makes SpeedCalc send the
        // reduced speed.
        currentState = PlayerStates.Swimming;
        animator.SetBool("IsSwimming", true);
    }

    public void OnExitWater()
    {
        animator.SetBool("IsSwimming", false);
        gravity =  -9.81f;
        currentState = PlayerStates.Idle;
    }
    /// <summary>
    /// Input and gravity accumulation are skipped here, so velocityY keeps whatever value it had on
    /// entry. The state returns to Idle only once the slope vector becomes zero.
    /// </summary>
    private void HandleSliding()
    {
        Vector3 tempSlide = slopeSlideVelocity;

        if (slopeSlideVelocity == Vector3.zero)
        {
            currentState = PlayerStates.Idle;
            return;
        }


        tempSlide.y = velocityY;
        controller.Move(tempSlide * Time.deltaTime);

    }

    #endregion



    private void HandleJumping()
    {
        if (playerCombat.isCCed.Value || playerStats.combatState.Value == CombatStates.Rooted)
        {
            return;
        }

        // Called every frame while Jumping; isRooted stops a dash from restarting. Dash itself
        // also sets Idle when it finishes.
        Jump();
        if (isGrounded && slopeSlideVelocity != Vector3.zero)
        {
            currentState = PlayerStates.Sliding;
        }else if (isGrounded && !isRooted)
        {
            currentState = PlayerStates.Idle;
        }
    }


    #region Movement Methods
    private void Jump()
    {

        if (!isRooted && !playerCombat.isCCed.Value && playerStats.combatState.Value != CombatStates.Rooted)
        {
            isRooted = true;
            animator.SetBool("Running", false);
            StartCoroutine(Dash());
        }
    }


    /// <summary>
    /// A coroutine for creating a jump-like dash.
    /// </summary>
    private IEnumerator Dash()
    {
        float dashDuration = 0.5f; // Duration of the dash
        float dashDistance = 7f; // The distance of the dash
        float jumpHeight = 1.5f; // Height of the jump

        // Scales the distance by the speed ratio: speed 6 over base 4 gives 10.5 units.
        dashDistance *= speed.Value / baseSpeed.Value;

        Vector3 forwardDirection = transform.forward.normalized; // Forward direction of the player
        Vector3 startPosition = transform.position; // The starting position of the dash
        Vector3 targetPosition = startPosition + forwardDirection * dashDistance; // The target position of the dash

        // Anything on layerMask between start and landing point cancels the dash before it moves.
        if (Physics.Linecast(transform.position, targetPosition, layerMask))
        {
            isRooted = false;
            currentState = PlayerStates.Idle;
            yield break;
        }

        if (!playerCombat.IsInAttack() && !playerCombat.isCCed.Value)
        {
            animator.SetTrigger("Jump");
        }
        float elapsedTime = 0f; 

        while (elapsedTime < dashDuration)
        {
            // Each frame's position is computed from the fixed start, so timing errors do not
            // build up. Dividing and multiplying by deltaTime cancel, so the move is the raw
            // position difference, which collisions may still shorten.
            elapsedTime += Time.deltaTime;

            // Interpolate position and vertical position
            float normalizedTime = elapsedTime / dashDuration;
            Vector3 newPosition = Vector3.Lerp(startPosition, targetPosition, normalizedTime);

            // Calculate vertical position using a sine function
            newPosition.y += jumpHeight * Mathf.Sin(normalizedTime * Mathf.PI);

            // Calculate the position difference
            Vector3 positionDifference = newPosition - transform.position;

            // Calculate the velocity
            Vector3 velocity = positionDifference / Time.deltaTime;

            // Move the CharacterController using the calculated velocity
            controller.Move(velocity * Time.deltaTime);

            yield return null;
        }
        
        // Snaps to the landing point, bypassing collision for the final step. Sin(PI) is near
        // zero, so no height is added.
        transform.position = targetPosition + Vector3.up * jumpHeight * Mathf.Sin(Mathf.PI);
         
        currentState = PlayerStates.Idle;
        isRooted = false;
    }


    /// <summary>
    /// Setting the SlopeSlideVector.
    /// </summary>
    private void SetSlopeSlideVelocity()
    {
        RaycastHit hit;
        // Casts from 0.4 units above the origin down 2 units. A miss leaves the previous slide
        // vector unchanged.
        if (Physics.Raycast(transform.position + (Vector3.up * 0.4f), Vector3.down, out hit, 2f)){ 
            if (Vector3.Angle(hit.normal, Vector3.up) >= controller.slopeLimit)
            {
                // Projects gravity onto the ground plane to get the downhill direction. On a 45°
                // slope its length is 9.81 × sin 45° ≈ 6.94.
                slopeSlideVelocity = Vector3.ProjectOnPlane(new Vector3(0, gravity, 0), hit.normal);
            }
            else
            {
                slopeSlideVelocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Handles base/desk movement.
    /// </summary>
    private void BaseMovement()
    {
        if (isRooted || playerCombat.isCCed.Value || playerStats.combatState.Value == CombatStates.Rooted)
        {
            return;
        }
        float verticalInput = Input.GetAxisRaw("Vertical");
        float horizontalInput = Input.GetAxisRaw("Horizontal");
        bool isMoving = verticalInput != 0;
        // Holding both mouse buttons counts as moving even with no keys pressed.
        bool isNotMoving = verticalInput == 0 && horizontalInput == 0 && !(Input.GetMouseButton(0) && Input.GetMouseButton(1));


        ManageVerticalVelocity();
        // Both mouse buttons move forward at full speed with optional strafing. Otherwise the
        // keyboard drives forward/back, and A/D turn or strafe.
        if (Input.GetMouseButton(0) && Input.GetMouseButton(1) && !inputManager.inputFieldSelected)
        {
            HandleMovement(horizontalInput, verticalInput);
        }
        else
        {
            HandleAlternativeMovement(horizontalInput);
        }

        UpdateAnimationState(isMoving, isNotMoving);
    }

    private void ManageVerticalVelocity()
    {
        if (currentState == PlayerStates.Swimming)
        {
            velocityY = 0;
            return;
        }
        // Gravity builds up each frame until a grounded move clears it.
        velocityY += gravity * Time.deltaTime;
    }

    private void HandleMovement(float horizontalInput, float verticalInput)
    {
        // Calculate forward movement
        Vector3 forwardMovement = transform.forward.normalized * speed.Value;
        forwardMovement.y = velocityY;
        controller.Move(forwardMovement * Time.deltaTime);
        // Uses isGrounded sampled at the start of the frame, not the result of this Move.
        ResetVerticalVelocityIfGrounded();

        // Calculate lateral movement if there's horizontal input
        if (horizontalInput != 0)
        {
            Vector3 lateralMovement = transform.right.normalized * speed.Value * horizontalInput;
            lateralMovement.y = velocityY;
            controller.Move(lateralMovement * Time.deltaTime);
            ResetVerticalVelocityIfGrounded();
        }
    }

    private void HandleAlternativeMovement(float horizontalInput)
    {
        // Normalised, so forward and backward both move at full speed.
        Vector3 newPlayerInput = new Vector3(0, 0, Input.GetAxisRaw("Vertical")).normalized;
        Vector3 playerMovementVector = transform.TransformDirection(newPlayerInput);

        // Rotation
        if (horizontalInput != 0 && !Input.GetMouseButton(1))
        {
            RotateCharacter(horizontalInput);
        }

        // Lateral Movement
        if (horizontalInput != 0 && Input.GetMouseButton(1))
        {
            Vector3 lateralMovement = transform.right.normalized * speed.Value * horizontalInput;
            lateralMovement.y = velocityY;
            controller.Move(lateralMovement * Time.deltaTime);
            ResetVerticalVelocityIfGrounded();
        }

        // Forward/Backward Movement
        Vector3 playerMovement = playerMovementVector * speed.Value;
        playerMovement.y = velocityY;
        controller.Move(playerMovement * Time.deltaTime);
        ResetVerticalVelocityIfGrounded();
    }

    private void RotateCharacter(float horizontalInput)
    {
        Vector3 rotation = new Vector3(0, horizontalInput * rotationSpeedAD * Time.deltaTime, 0);
        transform.Rotate(rotation, Space.World);
    }

    private void ResetVerticalVelocityIfGrounded()
    {
        if (isGrounded)
        {
            velocityY = 0;
        }
    }

    private void UpdateAnimationState(bool isMoving, bool isNotMoving)
    {
        animator.SetBool("Running", isMoving);
        // The Running animation follows only vertical input. Swimming is never overwritten with
        // Idle here.
        if (isNotMoving && currentState != PlayerStates.Swimming)
        {
            currentState = PlayerStates.Idle;
        }
    }

    #endregion
}
