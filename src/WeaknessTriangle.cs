using UnityEngine;

/// <summary>
/// The element triangle: SPEED beats POWER, POWER beats TECH, TECH beats SPEED. An effective hit
/// deals more damage, a weak one less. The icons and colours come from the WeaknessTriangle asset
/// loaded from Resources at RESOURCE_PATH.
/// </summary>
public class WeaknessTriangle : ScriptableObject
{
    public enum Element
    {
        POWER,
        SPEED,
        TECH
    }

    public const string RESOURCE_PATH = "Weakness Triangle";

    /// <summary>
    /// Damage factor of a hit on an element it beats; the Cats EFCT_UP total adds its percent.
    /// </summary>
    public const float EFFECTIVE_MULTIPLIER = 1.5f;

    /// <summary>
    /// Damage factor of a hit on an element that beats it; the Cats WEAK_DOWN total takes its
    /// percent off the penalty, never past a plain hit.
    /// </summary>
    public const float WEAK_MULTIPLIER = 0.75f;

    public Sprite powerIcon;
    public Sprite speedIcon;
    public Sprite techIcon;

    public Color powerColor;
    public Color speedColor;
    public Color techColor;

    public static Sprite GetIcon(Element element)
    {
        WeaknessTriangle triangle = Load();

        switch (element)
        {
            case Element.POWER:
                return triangle.powerIcon;
            case Element.SPEED:
                return triangle.speedIcon;
            default:
                return triangle.techIcon;
        }
    }

    public static Color ElementToColor(Element element)
    {
        WeaknessTriangle triangle = Load();

        switch (element)
        {
            case Element.POWER:
                return triangle.powerColor;
            case Element.SPEED:
                return triangle.speedColor;
            default:
                return triangle.techColor;
        }
    }

    /// <summary>
    /// True when attacker's element beats defender's.
    /// </summary>
    public static bool IsEffective(Element attacker, Element defender)
    {
        return (attacker == Element.SPEED && defender == Element.POWER)
            || (attacker == Element.POWER && defender == Element.TECH)
            || (attacker == Element.TECH && defender == Element.SPEED);
    }

    /// <summary>
    /// The damage of a hit from attacker on defender. effectiveUp and weakDown are percents (the
    /// Cats EFCT_UP and WEAK_DOWN totals). A hit that did damage still does at least 1.
    /// </summary>
    public static int ApplyTriangle(int damage, Element attacker, Element defender, float effectiveUp, float weakDown)
    {
        float multiplier = 1f;

        if (IsEffective(attacker, defender))
        {
            multiplier = EFFECTIVE_MULTIPLIER + effectiveUp / 100f;
        }
        else if (IsEffective(defender, attacker))
        {
            multiplier = Mathf.Clamp(WEAK_MULTIPLIER + weakDown / 100f, 0f, 1f);
        }

        int result = Mathf.RoundToInt(damage * multiplier);

        if (damage > 0 && result < 1)
        {
            result = 1;
        }

        return result;
    }

    private static WeaknessTriangle Load()
    {
        return Resources.Load<WeaknessTriangle>(RESOURCE_PATH);
    }
}
