/// <summary>
/// Where a character stands vertically relative to its target (EnemyController.GetAlignmentWithTarget).
/// </summary>
public enum TargetPositionAlignment
{
    ALIGNED,
    ABOVE,
    BELOW
}
