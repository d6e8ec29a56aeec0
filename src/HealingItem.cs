/*
 * A consumable that restores a share of a character's total HP before the base consume step runs.
 */
using UnityEngine;

public class HealingItem : ConsumableItem
{
    public enum HealType
    {
        HEAL_HP
    }
    public HealType healType;

    [Range(0f, 1f)]
    public float healPercent = 0.5f;

    protected override void Consume(Character character)
    {
        if (healType == HealType.HEAL_HP)
        {
            // Truncated toward zero: total 150 at 0.5 heals 75, total 99 at 0.5 heals 49.
            int healAmount = (int)(character.hpVital.total * healPercent);
            character.hpVital.Add(healAmount);
        }

        base.Consume(character);
    }
}
