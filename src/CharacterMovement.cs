using System;
using UnityEngine;

/// <summary>
/// Moves a character on the stage plane: runs along a direction, walks or runs to a target
/// point, dashes, jumps, and drifts along a knock-up's continuous movement. All of it happens in
/// FixedUpdate, so disabling the component stops it. Keeps the animator's movement integer
/// (idle / walking / running) up to date through animationController.
/// </summary>
public class CharacterMovement : MonoBehaviour
{
    #region Assigned components
    /// <summary>
    /// Found on this GameObject when left empty.
    /// </summary>
    public Character character;

    /// <summary>
    /// Found on this GameObject or its children when left empty; ShieldedAction re-points it at
    /// its active body.
    /// </summary>
    public AnimationController animationController;

    /// <summary>
    /// Its continuous movement is applied every fixed step; taken from the character's action
    /// when left empty.
    /// </summary>
    public KnockUpController knockUpController;

    /// <summary>
    /// The child lifted during a jump (the body sprite); the knock-up transform when left empty.
    /// It must not be this transform, which carries the ground position.
    /// </summary>
    public Transform jumpTransform;
    #endregion

    #region Editable values
    public float walkingSpeed = 2f;
    public float runningSpeed = 4f;

    /// <summary>
    /// Half the character's width; EnemyController steps this far (plus 0.1) off an obstacle.
    /// </summary>
    public float characterHalfWidth = 0.5f;

    public float dashSpeed = 8f;
    public float dashDuration = 0.3f;

    public float jumpHeight = 1.5f;
    public float jumpDuration = 0.6f;
    #endregion

    #region Dynamic values
    /// <summary>
    /// The point being walked or run to; null when there is none. Set through
    /// SetTargetMovementDestination; cleared on arrival, by Idle and by a knock-up.
    /// </summary>
    [HideInInspector]
    public MovementDestination targetMovementDestination;

    /// <summary>
    /// Raised when the character, moving on its own, collides with an obstacle (a StageObstacle
    /// or a collider on a GlobalSettings.obstacleMask layer).
    /// </summary>
    public event Action<ContactPoint2D> OnObstacleCollided;

    public bool isAirborne { get { return isJumping || IsKnockedUp(); } }

    public bool isDashing { get { return dashTimer > 0f; } }

    public bool isDodgeRolling { get { return isDashing && isDodgeRollActive; } }

    public bool isJumping { get; private set; }

    public bool isRunning { get; private set; }

    protected Vector2 runDirection;
    protected Vector2 dashDirection;
    protected float dashTimer;
    protected float activeDashSpeed;
    protected bool isDodgeRollActive;
    protected float jumpTimer;
    #endregion

    #region Unity methods
    protected virtual void Awake()
    {
        if (character == null)
        {
            character = GetComponent<Character>();
        }

        if (animationController == null)
        {
            animationController = GetComponent<AnimationController>();
        }

        if (animationController == null)
        {
            animationController = GetComponentInChildren<AnimationController>();
        }
    }

    /// <summary>
    /// A disabled movement does no work, so whatever it was doing stops.
    /// </summary>
    protected virtual void OnDisable()
    {
        Idle();
        EndJump();
    }

    protected virtual void FixedUpdate()
    {
        KnockUpController knockUp = GetKnockUpController();
        if (knockUp != null)
        {
            knockUp.CheckContinuousMovement();
        }

        float deltaTime = Time.fixedDeltaTime;

        UpdateJump(deltaTime);

        if (isDashing)
        {
            UpdateDash(deltaTime);
        }
        else if (CanLocomote())
        {
            if (isRunning)
            {
                Move(runDirection * runningSpeed * deltaTime);
            }
            else if (targetMovementDestination != null)
            {
                MoveToTargetDestination(deltaTime);
            }
        }

        UpdateMovementAnimation();
    }

    /// <summary>
    /// Needs a solid collider on this GameObject and a Rigidbody2D on one of the two bodies.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (!enabled || OnObstacleCollided == null)
        {
            return;
        }

        if (!IsMovingOnItsOwn() || !IsObstacle(collision.gameObject))
        {
            return;
        }

        if (collision.contactCount > 0)
        {
            OnObstacleCollided(collision.GetContact(0));
        }
    }
    #endregion

    #region Movement orders
    /// <summary>
    /// Stops running, walking to a target and dashing, and shows the idle animation. A jump or a
    /// knock-up carries on.
    /// </summary>
    public void Idle()
    {
        isRunning = false;
        runDirection = Vector2.zero;
        targetMovementDestination = null;
        EndDash();
        SetMovementAnimation(GlobalConstants.ANIMATOR_PARAMETER_IDLE);
    }

    /// <summary>
    /// Runs along direction at runningSpeed every fixed step until Idle or another order.
    /// </summary>
    public void Run(Vector2 direction)
    {
        if (!enabled)
        {
            return;
        }

        targetMovementDestination = null;
        isRunning = true;
        runDirection = direction.normalized;
    }

    /// <summary>
    /// Walks (walkingSpeed) or runs (runningSpeed) to destination, facing the way it goes;
    /// IDLE ends the current destination instead.
    /// </summary>
    public void SetTargetMovementDestination(Vector3 destination, MovementState movementState)
    {
        if (!enabled)
        {
            return;
        }

        if (movementState == MovementState.IDLE)
        {
            EndTargetMovementDestination();
            return;
        }

        isRunning = false;
        runDirection = Vector2.zero;
        targetMovementDestination = new MovementDestination(destination, movementState);
    }

    public void EndTargetMovementDestination()
    {
        if (targetMovementDestination == null)
        {
            return;
        }

        targetMovementDestination = null;

        if (!isRunning)
        {
            SetMovementAnimation(GlobalConstants.ANIMATOR_PARAMETER_IDLE);
        }
    }

    /// <summary>
    /// Stops every ongoing movement, the knock-up's drift included.
    /// </summary>
    public void StopContinuousMovement()
    {
        Idle();

        KnockUpController knockUp = GetKnockUpController();
        if (knockUp != null)
        {
            knockUp.SetContinuousMovement(null);
        }
    }

    /// <summary>
    /// Moves along x by speed units per second for one fixed step (the knock-up's drift).
    /// </summary>
    public void MoveHorizontally(float speed)
    {
        if (!enabled)
        {
            return;
        }

        Move(new Vector2(speed * Time.fixedDeltaTime, 0f));
    }
    #endregion

    #region Dash
    /// <summary>
    /// Dashes the way the character faces at dashSpeed for dashDuration.
    /// </summary>
    public void Dash()
    {
        if (!enabled)
        {
            return;
        }

        StartDash(dashSpeed, dashDuration, false);

        if (animationController != null)
        {
            animationController.TriggerDash();
        }
    }

    /// <summary>
    /// Ends a dash or a dodge roll.
    /// </summary>
    public void EndDash()
    {
        dashTimer = 0f;
        isDodgeRollActive = false;
    }

    public void EndDodgeRoll()
    {
        if (isDodgeRolling)
        {
            EndDash();
        }
    }

    protected void StartDash(float speed, float duration, bool isDodgeRoll)
    {
        isRunning = false;
        runDirection = Vector2.zero;
        targetMovementDestination = null;

        dashDirection = GetFacingVector();
        activeDashSpeed = speed;
        dashTimer = duration;
        isDodgeRollActive = isDodgeRoll;
    }

    private void UpdateDash(float deltaTime)
    {
        // A hit, a knock-up or an attack ends the dash.
        if (!CanLocomote())
        {
            EndDash();
            return;
        }

        Move(dashDirection * activeDashSpeed * deltaTime);
        dashTimer -= deltaTime;

        if (dashTimer <= 0f)
        {
            EndDash();
        }
    }
    #endregion

    #region Jump
    /// <summary>
    /// Jumps in place: airborne while jumpTransform rises jumpHeight and falls back over
    /// jumpDuration.
    /// </summary>
    public void Jump()
    {
        if (!enabled || isAirborne)
        {
            return;
        }

        isJumping = true;
        jumpTimer = 0f;

        if (animationController != null)
        {
            animationController.TriggerJump();
        }
    }

    /// <summary>
    /// Lands at once; during a knock-up the body is left where the knock-up put it.
    /// </summary>
    public void EndJump()
    {
        if (!isJumping)
        {
            return;
        }

        isJumping = false;

        if (!IsKnockedUp())
        {
            SetJumpHeight(0f);
        }
    }

    private void UpdateJump(float deltaTime)
    {
        if (!isJumping)
        {
            return;
        }

        // A knock-up takes the body over from its current height.
        if (IsKnockedUp())
        {
            isJumping = false;
            return;
        }

        jumpTimer += deltaTime;

        if (jumpDuration <= 0f || jumpTimer >= jumpDuration)
        {
            EndJump();
            return;
        }

        float t = jumpTimer / jumpDuration;
        SetJumpHeight(4f * jumpHeight * t * (1f - t));
    }

    private void SetJumpHeight(float height)
    {
        Transform body = GetJumpTransform();
        if (body == null || body == transform)
        {
            return;
        }

        Vector3 local = body.localPosition;
        body.localPosition = new Vector3(local.x, height, local.z);
    }

    private Transform GetJumpTransform()
    {
        if (jumpTransform != null)
        {
            return jumpTransform;
        }

        KnockUpController knockUp = GetKnockUpController();
        if (knockUp != null)
        {
            return knockUp.knockUpTransform;
        }

        return null;
    }
    #endregion

    #region Helpers
    protected KnockUpController GetKnockUpController()
    {
        if (knockUpController == null && character != null && character.action != null)
        {
            knockUpController = character.action.knockUpController;
        }

        if (knockUpController == null)
        {
            knockUpController = GetComponentInChildren<KnockUpController>();
        }

        return knockUpController;
    }

    protected bool IsKnockedUp()
    {
        KnockUpController knockUp = GetKnockUpController();
        return knockUp != null && knockUp.isActive;
    }

    /// <summary>
    /// Running and walking wait while the character attacks, flinches, is down, grabbed, dead or
    /// knocked up; the order is kept and goes on afterwards.
    /// </summary>
    protected bool CanLocomote()
    {
        if (IsKnockedUp())
        {
            return false;
        }

        if (character == null || character.action == null)
        {
            return true;
        }

        CharacterAction action = character.action;
        return !(action.isDead || action.isAttacking || action.isFlinching || action.isDown || action.isGrabbed);
    }

    protected bool IsMovingOnItsOwn()
    {
        return isRunning || targetMovementDestination != null || isDashing;
    }

    protected bool IsObstacle(GameObject other)
    {
        if (other.GetComponent<StageObstacle>() != null)
        {
            return true;
        }

        int obstacleMask = GlobalSettings.obstacleMask;
        return (obstacleMask & (1 << other.layer)) != 0;
    }

    /// <summary>
    /// The locomotion shown by the animator: idle unless actually running or walking this step.
    /// </summary>
    protected MovementState GetLocomotionState()
    {
        if (!CanLocomote())
        {
            return MovementState.IDLE;
        }

        if (isRunning)
        {
            return runDirection == Vector2.zero ? MovementState.IDLE : MovementState.RUNNING;
        }

        if (targetMovementDestination != null)
        {
            return targetMovementDestination.movementState;
        }

        return MovementState.IDLE;
    }

    private void UpdateMovementAnimation()
    {
        SetMovementAnimation((int)GetLocomotionState());
    }

    private void SetMovementAnimation(int movementState)
    {
        if (animationController != null)
        {
            animationController.SetMovementState(movementState);
        }
    }

    private void MoveToTargetDestination(float deltaTime)
    {
        MovementDestination destination = targetMovementDestination;
        float speed = destination.movementState == MovementState.WALKING ? walkingSpeed : runningSpeed;

        Vector2 position = transform.position;
        Vector2 target = destination.targetDestination;
        Vector2 toTarget = target - position;
        float distance = toTarget.magnitude;
        float step = speed * deltaTime;

        // Facing only follows a real sideways move, so a vertical walk does not flicker the sprite.
        if (character != null && Mathf.Abs(toTarget.x) > 0.01f)
        {
            character.FaceDestination(destination.targetDestination);
        }

        if (distance <= step)
        {
            SetPlanePosition(target);
            targetMovementDestination = null;
        }
        else
        {
            SetPlanePosition(position + toTarget.normalized * step);
        }
    }

    private void Move(Vector2 delta)
    {
        Vector2 position = transform.position;
        SetPlanePosition(position + delta);
    }

    /// <summary>
    /// Moves on x and y and keeps the transform's z.
    /// </summary>
    private void SetPlanePosition(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    private Vector2 GetFacingVector()
    {
        if (character != null && character.GetFacingDirection() == Direction2D.LEFT)
        {
            return Vector2.right * -1f;
        }

        return Vector2.right;
    }
    #endregion
}
