/// <summary>
/// A horizontal drift in units per second (a knock-up's forward slide, Jesterbee's burst speed).
/// </summary>
[System.Serializable]
public class ContinuousMovementData
{
    public float speed;

    /// <summary>
    /// Added to speed per second while the movement lasts.
    /// </summary>
    public float acceleration;

    /// <summary>
    /// True drifts toward the facing direction, false away from it.
    /// </summary>
    public bool isTowardFacingDirection = true;
}
