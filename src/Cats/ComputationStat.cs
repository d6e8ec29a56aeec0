namespace Cats
{
    /// <summary>
    /// The battle stats cats add to; CatSystem totals every value over the equipped cats.
    /// </summary>
    public enum ComputationStat
    {
        HP,
        DMG,
        CRIT_RATE,
        CRIT_DMG,
        M_SPEED,
        HP_STEAL,
        EFCT_UP,
        WEAK_DOWN
    }
}
