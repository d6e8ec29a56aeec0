using UnityEngine;

/// <summary>
/// A point a CharacterMovement walks or runs to; the movement drops it (sets its
/// targetMovementDestination to null) on arrival.
/// </summary>
public class MovementDestination
{
    public Vector3 targetDestination;
    public MovementState movementState;

    public MovementDestination(Vector3 targetDestination, MovementState movementState)
    {
        this.targetDestination = targetDestination;
        this.movementState = movementState;
    }

    /// <summary>
    /// True when the two points are no farther apart than distance on the 2D plane (z ignored).
    /// </summary>
    public static bool IsPositionsNear(Vector3 a, Vector3 b, float distance)
    {
        return Vector2.Distance(a, b) <= distance;
    }
}
