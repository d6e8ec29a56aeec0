/// <summary>
/// A computer-controlled fighter; its action is an EnemyAction and its EnemyController keeps
/// state.
/// </summary>
public class Enemy : Character
{
    public EnemyState state = EnemyState.IDLE;

    /// <summary>
    /// Shown instead of an incoming overridable hit effect (a robot's sparks, for example).
    /// </summary>
    public OnHitEffect overriddingOnHitEffect;
}
