using UnityEngine;

/// <summary>
/// An integer stat (HP, attack, a cost) that grows with level: baseValue at level 1, maxValue at
/// maxLevel, in between along curve (linear when no curve is set).
/// </summary>
[System.Serializable]
public class StatsGrowthCurve
{
    public int baseValue;
    public int maxValue;
    public int maxLevel = GlobalConstants.MAX_LEVEL_CAP;

    /// <summary>
    /// Optional shape of the growth: maps the level's progress (0 at level 1, 1 at maxLevel) to the
    /// share of the growth reached.
    /// </summary>
    public AnimationCurve curve;

    /// <summary>
    /// The stat at level; levels below 1 give baseValue and levels past maxLevel give maxValue.
    /// </summary>
    public int GetLevelValue(int level)
    {
        if (maxLevel <= 1)
        {
            return baseValue;
        }

        float progress = Mathf.Clamp((level - 1f) / (maxLevel - 1f), 0f, 1f);

        if (curve != null)
        {
            progress = curve.Evaluate(progress);
        }

        return Mathf.RoundToInt(baseValue + (maxValue - baseValue) * progress);
    }
}
