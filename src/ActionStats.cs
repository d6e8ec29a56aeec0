/// <summary>
/// A character's battle stats (CharacterAction.battleStats).
/// </summary>
[System.Serializable]
public class ActionStats
{
    /// <summary>
    /// Hits taken before a forced down.
    /// </summary>
    public int maxAttackToDown = 3;

    /// <summary>
    /// Number of steps of the tap combo; the attack counter wraps back to 0 on reaching it, so it
    /// must not exceed the number of attack clips.
    /// </summary>
    public int maxAttackCounter = 3;

    /// <summary>
    /// Hits a grabbed character takes before it breaks free.
    /// </summary>
    public int maxGrabHitReceivable = 3;

    /// <summary>
    /// How fast a grab wears off: the grab timer drains at this many seconds per second.
    /// </summary>
    public float grabResistance = 1f;
}
