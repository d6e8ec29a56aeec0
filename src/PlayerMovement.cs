/// <summary>
/// The playable character's movement: CharacterMovement plus the dodge roll, a dash that keeps
/// isDashing on (so a tap during it is a dash attack) and leaves the player unable to steer
/// until it ends.
/// </summary>
public class PlayerMovement : CharacterMovement
{
    /// <summary>
    /// Read only by DirectionArrow.OldLateUpdate, which nothing calls.
    /// </summary>
    public enum MovementState
    {
        IDLE
    }

    public float dodgeRollSpeed = 7f;
    public float dodgeRollDuration = 0.4f;

    public MovementState movementState;

    /// <summary>
    /// The player can be steered while the movement is enabled, on the ground and not rolling.
    /// </summary>
    public bool CanMove()
    {
        return enabled && !isAirborne && !isDodgeRolling;
    }

    /// <summary>
    /// Rolls the way the player faces at dodgeRollSpeed for dodgeRollDuration.
    /// </summary>
    public void DodgeRoll()
    {
        if (!enabled || isAirborne)
        {
            return;
        }

        StartDash(dodgeRollSpeed, dodgeRollDuration, true);

        if (animationController != null)
        {
            animationController.TriggerDodgeRoll();
        }
    }
}
