/// <summary>
/// How a character moves toward a target destination; the values are the animator's movement
/// integer (GlobalConstants.ANIMATOR_PARAMETER_IDLE / WALKING / RUNNING).
/// </summary>
public enum MovementState
{
    IDLE = GlobalConstants.ANIMATOR_PARAMETER_IDLE,
    WALKING = GlobalConstants.ANIMATOR_PARAMETER_WALKING,
    RUNNING = GlobalConstants.ANIMATOR_PARAMETER_RUNNING
}
