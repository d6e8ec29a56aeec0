using UnityEngine;

/// <summary>
/// A playable character. Its PlayerAction does the moves; the Try* gates pay a move's cost first
/// (stamina, or the full energy bar for the special) and say whether it may go. Energy fills as
/// the player's hits land; stamina refills over time.
/// </summary>
public class Player : Character
{
    /// <summary>
    /// The player in control: set whenever a player's controller is enabled.
    /// </summary>
    public static Player instance;

    public Vital energyVital;
    public Vital staminaVital;
    public CharacterSelectData data;

    /// <summary>
    /// Energy gained for each hit that lands.
    /// </summary>
    public int energyPerHit = 5;

    /// <summary>
    /// Stamina points regained per second.
    /// </summary>
    public float staminaRegenPerSecond = 20f;

    #region Move costs (stamina)
    public int dodgeRollCost = 20;
    public int dashAttackCost = 15;
    public int jumpAttackCost = 15;

    /// <summary>
    /// Paid each time a still press tries to start the charge.
    /// </summary>
    public int chargeStartCost = 0;
    public int chargeAttackCost = 20;
    #endregion

    public PlayerAction playerAction { get { return action as PlayerAction; } }

    private PlayerController controller;
    private CharacterBoundsController boundsController;
    private float staminaRegenBuffer;

    protected override void Awake()
    {
        base.Awake();
        FindController();
        FindBoundsController();
    }

    protected override void Update()
    {
        base.Update();
        RegenerateStamina();
    }

    #region Control
    /// <summary>
    /// The PlayerController of this player's package.
    /// </summary>
    public PlayerController GetController()
    {
        if (controller == null)
        {
            FindController();
        }

        return controller;
    }

    /// <summary>
    /// Gives this player control: it becomes Player.instance, and it and its controller are
    /// enabled, with no touch left over from before.
    /// </summary>
    public void EnableController()
    {
        instance = this;
        enabled = true;

        PlayerController playerController = GetController();

        if (playerController != null)
        {
            playerController.ResetTouchRecords();
            playerController.enabled = true;
        }
    }

    /// <summary>
    /// Takes control away: this player and its controller are disabled and it stops running.
    /// </summary>
    public void DisableController()
    {
        enabled = false;

        PlayerController playerController = GetController();

        if (playerController != null)
        {
            playerController.enabled = false;
        }

        if (movement != null)
        {
            movement.Idle();
        }
    }

    /// <summary>
    /// Switches keeping the player inside the active area on or off (off while swapping in from
    /// the camera edge).
    /// </summary>
    public void SetBounded(bool isBounded)
    {
        if (boundsController == null)
        {
            FindBoundsController();
        }

        if (boundsController != null)
        {
            boundsController.isBounded = isBounded;
        }
    }

    /// <summary>
    /// Faces the side direction points to; a vertical direction keeps the facing.
    /// </summary>
    public void FaceDirection(Vector2 direction)
    {
        if (direction.x < 0f)
        {
            isFlipped = true;
        }
        else if (direction.x > 0f)
        {
            isFlipped = false;
        }
    }

    private void FindController()
    {
        PlayerPackage package = GetComponentInParent<PlayerPackage>();

        if (package != null)
        {
            controller = package.GetComponentInChildren<PlayerController>();
        }

        if (controller == null)
        {
            controller = GetComponentInParent<PlayerController>();
        }

        if (controller == null)
        {
            controller = GetComponentInChildren<PlayerController>();
        }
    }

    private void FindBoundsController()
    {
        boundsController = GetComponent<CharacterBoundsController>();

        if (boundsController == null)
        {
            boundsController = GetComponentInChildren<CharacterBoundsController>();
        }
    }
    #endregion

    #region Move gates
    public bool TryDodgeRoll()
    {
        return TrySpendStamina(dodgeRollCost);
    }

    public bool TryDashAttack()
    {
        return TrySpendStamina(dashAttackCost);
    }

    public bool TryJumpAttack()
    {
        return TrySpendStamina(jumpAttackCost);
    }

    public bool TryStartChargeAttack()
    {
        return TrySpendStamina(chargeStartCost);
    }

    public bool TryChargeAttack()
    {
        return TrySpendStamina(chargeAttackCost);
    }

    /// <summary>
    /// Only at full energy; the whole bar is spent.
    /// </summary>
    public bool TrySpecialAttack()
    {
        if (energyVital == null || energyVital.total <= 0 || energyVital.current < energyVital.total)
        {
            return false;
        }

        int spent = energyVital.current;
        energyVital.Consume(spent);
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.USE_ENERGY, spent);
        return true;
    }

    /// <summary>
    /// A free move always goes; a move that costs more stamina than is left is refused and costs
    /// nothing.
    /// </summary>
    private bool TrySpendStamina(int cost)
    {
        if (cost <= 0)
        {
            return true;
        }

        if (staminaVital == null || staminaVital.current < cost)
        {
            return false;
        }

        staminaVital.Consume(cost);
        return true;
    }
    #endregion

    #region Vitals
    /// <summary>
    /// Called by HitBox.ReceiveDamage for each hit of this player that lands.
    /// </summary>
    public void GainEnergyFromHit()
    {
        if (energyVital == null || energyPerHit <= 0)
        {
            return;
        }

        if (action != null && action.isDead)
        {
            return;
        }

        energyVital.Add(energyPerHit);
    }

    /// <summary>
    /// Whole points are added as the fractions build up, so a slow rate still refills.
    /// </summary>
    private void RegenerateStamina()
    {
        if (staminaVital == null || staminaVital.current >= staminaVital.total || (action != null && action.isDead))
        {
            staminaRegenBuffer = 0f;
            return;
        }

        staminaRegenBuffer += staminaRegenPerSecond * Time.deltaTime;
        int points = (int)staminaRegenBuffer;

        if (points > 0)
        {
            staminaRegenBuffer -= points;
            staminaVital.Add(points);
        }
    }
    #endregion
}
