/// <summary>
/// The punches of the Mayor's special; the value indexes MayorAction.punches (and
/// MayorEnemyAction's), so the arrays must list them in this order.
/// </summary>
public enum MayorPunchType
{
    LEFT_PUNCH,
    RIGHT_PUNCH,
    BIG_PUNCH
}
