using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The collider that attacks look for (base of Breakable, ShieldedHitBox and StageObstacle). On a
/// character it lives under the character (under a parent tagged "Player" or "Enemy"); props have
/// no character. Taking damage happens here, in ReceiveDamage. Subclasses declare their own Awake
/// and Start, so nothing here relies on them.
/// </summary>
public class HitBox : MonoBehaviour
{
    /// <summary>
    /// Optional popup showing the damage of a hit: instantiated above the box with its Text set,
    /// it removes itself (a TimedDestroyer, for example).
    /// </summary>
    public GameObject damagePopupPrefab;
    public Vector3 damagePopupOffset = new Vector3(0f, 1f, 0f);

    private Character cachedCharacter;

    /// <summary>
    /// The character in this box's parents; null on props.
    /// </summary>
    public Character character
    {
        get
        {
            // Kept once found, as a serialized reference is: a dead character's box is switched
            // off, inactive objects are not searched, and a destroyed character still answers
            // (it cannot be hit).
            if (ReferenceEquals(cachedCharacter, null))
            {
                cachedCharacter = GetComponentInParent<Character>();
            }

            return cachedCharacter;
        }
    }

    #region Damage
    /// <summary>
    /// Applies a hit. False when there is no character or it cannot be hit, and for a blockable hit
    /// on a blocking character (which then blocks toward sourceTransform). Otherwise the damage,
    /// adjusted by the weakness triangle (effectiveUp and weakDown are the attacker's Cats EFCT_UP
    /// and WEAK_DOWN percents), comes off the HP; a surviving character reacts to the hit and goes
    /// down once its down counter runs out. A player landing a hit gains energy. True when the hit
    /// landed.
    /// </summary>
    public virtual bool ReceiveDamage(int damage, Character sourceCharacter, Transform sourceTransform, bool canBeBlocked = true, OnHitEffect onHitEffect = null, float effectiveUp = 0, float weakDown = 0)
    {
        Character target = character;

        if (target == null || target.hpVital == null || !target.CanBeHit())
        {
            return false;
        }

        CharacterAction targetAction = target.action;

        if (sourceTransform == null)
        {
            sourceTransform = transform;
        }

        if (canBeBlocked && targetAction.isBlocking)
        {
            targetAction.OnBlock(sourceTransform);
            return false;
        }

        int finalDamage = damage;

        if (sourceCharacter != null)
        {
            finalDamage = WeaknessTriangle.ApplyTriangle(damage, sourceCharacter.element, target.element, effectiveUp, weakDown);
        }

        target.hpVital.Consume(finalDamage);
        target.CheckDeath();

        if (!targetAction.isDead)
        {
            targetAction.OnBeingHit(sourceTransform, onHitEffect);

            if (targetAction.downCounter <= 0)
            {
                targetAction.Down();
            }
        }
        else
        {
            target.ShowOnHitEffect(onHitEffect);
        }

        ShowDamage(finalDamage, 0, false);

        Player attacker = sourceCharacter as Player;

        if (attacker != null)
        {
            attacker.GainEnergyFromHit();
        }

        return true;
    }

    /// <summary>
    /// Shows damage on the damage popup; a critical hit shows damage plus criticalDamage, marked
    /// with "!".
    /// </summary>
    public void ShowDamage(int damage, int criticalDamage, bool isCritical)
    {
        if (damagePopupPrefab == null)
        {
            return;
        }

        GameObject popup = Instantiate(damagePopupPrefab, transform.position + damagePopupOffset, Quaternion.identity);
        Text text = popup.GetComponentInChildren<Text>();

        if (text == null)
        {
            return;
        }

        if (isCritical)
        {
            text.text = (damage + criticalDamage).ToString() + "!";
        }
        else
        {
            text.text = damage.ToString();
        }
    }

    /// <summary>
    /// Spawns the effect at position, mirrored for a hit coming from the right.
    /// </summary>
    public void ShowOnHitEffect(OnHitEffect onHitEffect, Vector3 position, bool isFromRight)
    {
        if (onHitEffect == null)
        {
            return;
        }

        onHitEffect.Spawn(position, isFromRight);
    }
    #endregion

    #region Queries
    /// <summary>
    /// The boxes overlapping source's attack box: hitValues.GetWorldOrigin from source's position,
    /// facing the way source faces (isFlipped turns it round). excludeSource leaves out the
    /// source's own box. A range check (isRangeCheck) sees every box; an attack skips disabled
    /// boxes and boxes of dead characters.
    /// </summary>
    public static HitBox[] GetHitBoxes(AttackHitValues hitValues, Character source, bool isFlipped, bool excludeSource = false, bool isRangeCheck = false)
    {
        if (hitValues == null || source == null)
        {
            return new HitBox[0];
        }

        bool isFacingLeft = source.isFlipped != isFlipped;
        Vector2 origin = hitValues.GetWorldOrigin(source.transform.position, isFacingLeft);
        Character excluded = null;

        if (excludeSource)
        {
            excluded = source;
        }

        return CollectHitBoxes(origin, hitValues.attackHitSize, excluded, isRangeCheck);
    }

    /// <summary>
    /// As above from a transform (a projectile, a beam, a point beside a character), facing left
    /// when isFlipped. excludeSource leaves out the box of the character the transform belongs to.
    /// </summary>
    public static HitBox[] GetHitBoxes(AttackHitValues hitValues, Transform source, bool isFlipped, bool excludeSource = false, bool isRangeCheck = false)
    {
        if (hitValues == null || source == null)
        {
            return new HitBox[0];
        }

        Vector2 origin = hitValues.GetWorldOrigin(source.position, isFlipped);
        Character excluded = null;

        if (excludeSource)
        {
            excluded = source.GetComponentInParent<Character>();
        }

        return CollectHitBoxes(origin, hitValues.attackHitSize, excluded, isRangeCheck);
    }

    /// <summary>
    /// Every box at position (offset the way excluded faces), except excluded's own: who stands
    /// at a point.
    /// </summary>
    public static HitBox[] GetHitBoxes(AttackHitValues hitValues, Vector3 position, Character excluded)
    {
        if (hitValues == null)
        {
            return new HitBox[0];
        }

        bool isFacingLeft = excluded != null && excluded.isFlipped;
        Vector2 origin = hitValues.GetWorldOrigin(position, isFacingLeft);

        return CollectHitBoxes(origin, hitValues.attackHitSize, excluded, true);
    }

    /// <summary>
    /// Keeps the boxes whose parent (or the box itself, when it has none) is tagged tag.
    /// </summary>
    public static HitBox[] GetHitBoxesWithParentTag(string tag, HitBox[] hitBoxes)
    {
        return GetHitBoxesWithParentTags(new string[] { tag }, hitBoxes, new HitBox[0]);
    }

    /// <summary>
    /// Keeps the boxes whose parent carries one of tags, leaving out the excluded boxes.
    /// </summary>
    public static HitBox[] GetHitBoxesWithParentTags(string[] tags, HitBox[] hitBoxes, HitBox[] excluded)
    {
        List<HitBox> kept = new List<HitBox>();

        if (hitBoxes == null)
        {
            return kept.ToArray();
        }

        for (int i = 0; i < hitBoxes.Length; i++)
        {
            HitBox hitBox = hitBoxes[i];

            if (hitBox == null || IsListed(hitBox, excluded))
            {
                continue;
            }

            string parentTag = GetParentTag(hitBox);

            for (int j = 0; j < tags.Length; j++)
            {
                if (parentTag == tags[j])
                {
                    kept.Add(hitBox);
                    break;
                }
            }
        }

        return kept.ToArray();
    }

    /// <summary>
    /// True when one of the boxes belongs to target (looked up as T on the boxes' characters).
    /// </summary>
    public static bool Contains<T>(HitBox[] hitBoxes, T target)
    {
        if (hitBoxes == null || target == null)
        {
            return false;
        }

        EqualityComparer<T> comparer = EqualityComparer<T>.Default;

        for (int i = 0; i < hitBoxes.Length; i++)
        {
            T component = GetComponentFromHitBox<T>(hitBoxes[i]);

            if (component != null && comparer.Equals(component, target))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The T of each box's character (or of the box itself on props), once each; boxes without
    /// one are skipped.
    /// </summary>
    public static T[] GetComponentsFromHitBoxes<T>(HitBox[] hitBoxes)
    {
        List<T> components = new List<T>();

        if (hitBoxes == null)
        {
            return components.ToArray();
        }

        for (int i = 0; i < hitBoxes.Length; i++)
        {
            T component = GetComponentFromHitBox<T>(hitBoxes[i]);

            if (component != null && !components.Contains(component))
            {
                components.Add(component);
            }
        }

        return components.ToArray();
    }

    private static T GetComponentFromHitBox<T>(HitBox hitBox)
    {
        if (hitBox == null)
        {
            return default(T);
        }

        Character owner = hitBox.character;

        if (owner != null)
        {
            return owner.GetComponent<T>();
        }

        return hitBox.GetComponent<T>();
    }

    /// <summary>
    /// The boxes whose colliders overlap the box of size at origin (a zero-distance box cast is an
    /// overlap test).
    /// </summary>
    private static HitBox[] CollectHitBoxes(Vector2 origin, Vector2 size, Character excluded, bool isRangeCheck)
    {
        RaycastHit2D[] hits = Physics2D.BoxCastAll(origin, size, 0f, Vector2.up, 0f);
        List<HitBox> hitBoxes = new List<HitBox>();

        for (int i = 0; i < hits.Length; i++)
        {
            Collider2D hitCollider = hits[i].collider;

            if (hitCollider == null)
            {
                continue;
            }

            HitBox hitBox = hitCollider.GetComponent<HitBox>();

            if (hitBox == null || hitBoxes.Contains(hitBox))
            {
                continue;
            }

            if (excluded != null && (hitBox == excluded.hitBox || hitBox.character == excluded))
            {
                continue;
            }

            if (!isRangeCheck && !hitBox.CanTakeAttacks())
            {
                continue;
            }

            hitBoxes.Add(hitBox);
        }

        return hitBoxes.ToArray();
    }

    private bool CanTakeAttacks()
    {
        if (!enabled)
        {
            return false;
        }

        Character owner = character;

        return owner == null || owner.action == null || !owner.action.isDead;
    }

    private static string GetParentTag(HitBox hitBox)
    {
        Transform parent = hitBox.transform.parent;

        if (parent == null)
        {
            return hitBox.tag;
        }

        return parent.tag;
    }

    private static bool IsListed(HitBox hitBox, HitBox[] list)
    {
        if (list == null)
        {
            return false;
        }

        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == hitBox)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
}
