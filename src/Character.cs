using System.Collections;
using UnityEngine;

/// <summary>
/// A fighter on the stage (base of Player and Enemy): ties together its action, movement, hit box
/// and HP, its facing, level and element. When its HP reaches zero it dies through
/// action.OnDeath(), and its GameObject is deactivated once the death knock-up ends.
/// </summary>
public class Character : MonoBehaviour
{
    #region Assigned components
    /// <summary>
    /// Found on this GameObject when left empty.
    /// </summary>
    public CharacterAction action;

    /// <summary>
    /// Found on this GameObject when left empty.
    /// </summary>
    public CharacterMovement movement;

    /// <summary>
    /// Found on this GameObject or its children when left empty.
    /// </summary>
    public HitBox hitBox;
    public Vital hpVital;

    /// <summary>
    /// Where a held item is kept; this transform when left empty.
    /// </summary>
    public Transform itemHoldPoint;

    /// <summary>
    /// The coin prefab dropped on death: a root holding the Coin and its FakeForce object, which
    /// the Coin destroys when picked up.
    /// </summary>
    public GameObject coinPrefab;
    public int coinDropCount = 1;
    #endregion

    #region Stats
    public int level = 1;
    public WeaknessTriangle.Element element;

    /// <summary>
    /// HP per level; when set, the HP total is taken from it in Start.
    /// </summary>
    public StatsGrowthCurve hpStatGrowth;

    /// <summary>
    /// Attack per level.
    /// </summary>
    public StatsGrowthCurve attackStatGrowth;
    #endregion

    #region Dynamic values
    public Item item;
    public bool isFlipped;

    public bool hasItem { get { return item != null; } }

    private bool hasDied;
    #endregion

    protected virtual void Awake()
    {
        if (action == null)
        {
            action = GetComponent<CharacterAction>();
        }

        if (movement == null)
        {
            movement = GetComponent<CharacterMovement>();
        }

        if (hitBox == null)
        {
            hitBox = GetComponentInChildren<HitBox>();
        }
    }

    protected virtual void Start()
    {
        ApplyLevelStats();
    }

    /// <summary>
    /// Catches HP emptied outside of a hit (for example GameManager.KillAllEnemies).
    /// </summary>
    protected virtual void Update()
    {
        CheckDeath();
    }

    /// <summary>
    /// The HP total at the character's level; the character starts with full HP.
    /// </summary>
    private void ApplyLevelStats()
    {
        if (hpStatGrowth == null || hpVital == null)
        {
            return;
        }

        int hp = hpStatGrowth.GetLevelValue(level);

        if (hp <= 0)
        {
            return;
        }

        hpVital.total = hp;
        hpVital.current = hp;
        // Adding nothing tells the vital's listeners (the HP bars) about the new values.
        hpVital.Add(0);
    }

    #region Battle
    /// <summary>
    /// Dies once, when the HP is at zero and the action is not dead yet.
    /// </summary>
    public void CheckDeath()
    {
        if (hasDied || action == null || hpVital == null)
        {
            return;
        }

        if (hpVital.current > 0 || action.isDead)
        {
            return;
        }

        hasDied = true;

        // Started before OnDeath, which may take the player's controls (and this component) away.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DeactivateAfterDeathKnockUp());
        }

        action.OnDeath();
    }

    private IEnumerator DeactivateAfterDeathKnockUp()
    {
        // OnDeath starts the death knock-up after this coroutine begins.
        yield return null;

        while (IsKnockedUp())
        {
            yield return null;
        }

        gameObject.SetActive(false);
    }

    private bool IsKnockedUp()
    {
        return action != null && action.knockUpController != null && action.knockUpController.isActive;
    }

    /// <summary>
    /// False while dead, invulnerable, down (thrown counts) or out of the scene.
    /// </summary>
    public bool CanBeHit()
    {
        if (action == null || !gameObject.activeInHierarchy)
        {
            return false;
        }

        if (hitBox == null || !hitBox.gameObject.activeInHierarchy)
        {
            return false;
        }

        if (action.isDead || action.isInvulnerable || action.isDown)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The character's attack at its level scaled by power percent (100 is one plain hit); a
    /// positive power always deals at least 1.
    /// </summary>
    public int GetDamage(int power)
    {
        if (power <= 0)
        {
            return 0;
        }

        int damage = Mathf.RoundToInt(attackStatGrowth.GetLevelValue(level) * power / 100f);

        if (damage < 1)
        {
            damage = 1;
        }

        return damage;
    }

    /// <summary>
    /// Spawns the effect at the hit box. The character faces its attacker when hit, so the hit
    /// comes from the side it faces.
    /// </summary>
    public void ShowOnHitEffect(OnHitEffect onHitEffect)
    {
        if (onHitEffect == null)
        {
            return;
        }

        Vector3 position = transform.position;

        if (hitBox != null)
        {
            position = hitBox.transform.position;
        }

        onHitEffect.Spawn(position, !isFlipped);
    }

    /// <summary>
    /// Drops coinDropCount coins where the character stands, kept in the active section.
    /// </summary>
    public void DropCoins()
    {
        if (coinPrefab == null)
        {
            return;
        }

        Section section = Section.GetActiveSection();

        for (int i = 0; i < coinDropCount; i++)
        {
            GameObject coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);

            if (section != null)
            {
                coin.transform.parent = section.transform;
            }
        }
    }
    #endregion

    #region Facing and position
    public Direction2D GetFacingDirection()
    {
        if (isFlipped)
        {
            return Direction2D.LEFT;
        }

        return Direction2D.RIGHT;
    }

    /// <summary>
    /// Faces the side destination is on; a destination straight above or below keeps the facing.
    /// </summary>
    public void FaceDestination(Vector3 destination)
    {
        if (destination.x < transform.position.x)
        {
            isFlipped = true;
        }
        else if (destination.x > transform.position.x)
        {
            isFlipped = false;
        }
    }

    /// <summary>
    /// Puts the character at position; a walk to a destination in progress is dropped.
    /// </summary>
    public void SetNewPosition(Vector3 position)
    {
        transform.position = position;

        if (movement != null)
        {
            movement.EndTargetMovementDestination();
        }
    }
    #endregion

    #region Items
    /// <summary>
    /// Takes item in hand: parented at the hold point, its own throw stopped, and hidden, since the
    /// character's Paperdoll overlay draws the held item. Item.OnItemDropped shows it again.
    /// </summary>
    public void SetPickedUpItem()
    {
        if (item == null)
        {
            return;
        }

        ThrownObject thrownObject = item.GetComponent<ThrownObject>();

        if (thrownObject != null)
        {
            thrownObject.enabled = false;
        }

        Transform holder = itemHoldPoint;

        if (holder == null)
        {
            holder = transform;
        }

        item.transform.parent = holder;
        item.transform.localPosition = Vector3.zero;
        item.gameObject.SetActive(false);
    }
    #endregion
}
