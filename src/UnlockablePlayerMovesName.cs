/// <summary>
/// The moves a character can have locked until they are unlocked.
/// </summary>
public enum UnlockablePlayerMovesName
{
    CHARGE_ATTACK,
    DASH_ATTACK,
    JUMP_ATTACK,
    DODGE_ROLL,
    SPECIAL_ATTACK,
    SWAP
}
