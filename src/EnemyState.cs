/// <summary>
/// What an enemy's controller is doing: waiting for a decision, walking to an attack slot, roaming
/// around the player, or fighting from its slot.
/// </summary>
public enum EnemyState
{
    IDLE,
    MOVING,
    ROAMING,
    ENGAGED
}
