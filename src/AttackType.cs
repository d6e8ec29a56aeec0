/// <summary>
/// The kind of attack a set of AttackHitValues belongs to; ITEM marks attacks made with a held or
/// thrown item.
/// </summary>
public enum AttackType
{
    NORMAL,
    CHARGE,
    DASH,
    JUMP,
    ITEM
}
