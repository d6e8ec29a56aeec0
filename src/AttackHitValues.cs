using UnityEngine;

/// <summary>
/// Where and how hard an attack hits: a box of attackHitSize, rightFacingOffset in front of the
/// attacker (mirrored when it faces left), dealing powerPercentage percent of the attacker's
/// attack. Passed to CharacterAction.DoAttack by the attack clips' animation events.
/// </summary>
[System.Serializable]
public class AttackHitValues : ScriptableObject
{
    /// <summary>
    /// Percent of the attacker's attack dealt as damage (100 is one plain hit).
    /// </summary>
    public int powerPercentage = 100;
    public Vector2 attackHitSize = new Vector2(1f, 1f);

    /// <summary>
    /// Horizontal distance from the attacker to the centre of the hit box when facing right.
    /// </summary>
    public float rightFacingOffset = 0.5f;
    public OnHitEffect onHitEffect;
    public AttackType attackType = AttackType.NORMAL;

    /// <summary>
    /// A thrown object with an AOE attack hits every box it meets; otherwise it stops at the first.
    /// </summary>
    public bool isAOE;

    /// <summary>
    /// The centre of the hit box for an attacker at position: rightFacingOffset to the right, or to
    /// the left when flipped.
    /// </summary>
    public Vector2 GetWorldOrigin(Vector2 position, bool isFlipped)
    {
        float offset = rightFacingOffset;

        if (isFlipped)
        {
            offset = -rightFacingOffset;
        }

        return new Vector2(position.x + offset, position.y);
    }

    public bool IsItemType()
    {
        return attackType == AttackType.ITEM;
    }
}
