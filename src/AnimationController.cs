using UnityEngine;

/// <summary>
/// Drives a character's Animator: each Trigger* / Set* method sets the animator parameter of that
/// name. Put it on the Animator's GameObject, so the clips' animation events reach it too.
/// </summary>
public class AnimationController : MonoBehaviour
{
    #region Parameter names
    public const string ATTACK_TRIGGER_PREFIX = "attack ";
    public const string JUMP_ATTACK_TRIGGER = "jump attack";
    public const string DASH_ATTACK_TRIGGER = "dash attack";
    public const string CHARGE_ATTACK_TRIGGER = "charge attack";
    public const string CHARGE_TRIGGER = "charge";
    public const string SPECIAL_ATTACK_TRIGGER = "special attack";
    public const string END_SPECIAL_ATTACK_TRIGGER = "end special attack";
    public const string CANCEL_SPECIAL_TRIGGER = "cancel special";
    public const string FLINCH_TRIGGER = "flinch";
    public const string DOWN_TRIGGER = "down";
    public const string GET_UP_TRIGGER = "get up";
    public const string DEATH_TRIGGER = "death";
    public const string PICK_UP_TRIGGER = "pick up";
    public const string SWAP_OUT_TRIGGER = "swap out";
    public const string SWAP_IN_TRIGGER = "swap in";
    public const string VICTORY_TRIGGER = "victory";
    public const string JUMP_TRIGGER = "jump";
    public const string DASH_TRIGGER = "dash";
    public const string DODGE_ROLL_TRIGGER = "dodge roll";

    public const string CHARGING_BOOL = "charging";
    public const string CHARGE_READY_BOOL = "charge ready";
    public const string BLINKING_BOOL = "blinking";
    public const string GRABBED_BOOL = "grabbed";
    public const string GRABBING_BOOL = "grabbing";

    public const string MOVEMENT_INT = "movement";
    public const string ATTACK_COUNTER_INT = "attack counter";
    public const string FLINCH_VARIATION_INT = "flinch variation";

    public const string KNOCK_UP_TIMER_FLOAT = "knock up timer";
    public const string GRABBED_TIMER_FLOAT = "grabbed timer";
    #endregion

    /// <summary>
    /// The driven Animator; found on this GameObject when left empty.
    /// </summary>
    public Animator animator;

    /// <summary>
    /// The character's action (its attack counter picks the attack clip); found in the parents
    /// when left empty.
    /// </summary>
    public CharacterAction action;

    #region Attacks
    /// <summary>
    /// Plays the attack clip of the action's attackCounter: sets "attack counter" and fires
    /// "attack N" (N = the counter), so each combo step has its own trigger.
    /// </summary>
    public void TriggerAttack()
    {
        int counter = 0;
        CharacterAction owner = GetAction();
        if (owner != null)
        {
            counter = owner.attackCounter;
        }

        SetInteger(ATTACK_COUNTER_INT, counter);
        SetTrigger(ATTACK_TRIGGER_PREFIX + counter);
    }

    public void TriggerJumpAttack()
    {
        SetTrigger(JUMP_ATTACK_TRIGGER);
    }

    public void TriggerDashAttack()
    {
        SetTrigger(DASH_ATTACK_TRIGGER);
    }

    public void TriggerChargeAttack()
    {
        SetTrigger(CHARGE_ATTACK_TRIGGER);
    }

    /// <summary>
    /// Starts the charge pose: "charging" on and the "charge" trigger.
    /// </summary>
    public void StartCharge()
    {
        SetBool(CHARGING_BOOL, true);
        SetTrigger(CHARGE_TRIGGER);
    }

    /// <summary>
    /// Leaves the charge pose: "charging" and "charge ready" off.
    /// </summary>
    public virtual void EndCharge()
    {
        SetBool(CHARGING_BOOL, false);
        SetBool(CHARGE_READY_BOOL, false);
    }

    public virtual void SetChargeReady(bool isReady)
    {
        SetBool(CHARGE_READY_BOOL, isReady);
    }

    public void TriggerSpecialAttack()
    {
        SetTrigger(SPECIAL_ATTACK_TRIGGER);
    }

    public void TriggerEndSpecialAttack()
    {
        SetTrigger(END_SPECIAL_ATTACK_TRIGGER);
    }

    public void CancelSpecial()
    {
        SetTrigger(CANCEL_SPECIAL_TRIGGER);
    }
    #endregion

    #region Hit reactions
    public void TriggerFlinch()
    {
        SetTrigger(FLINCH_TRIGGER);
    }

    /// <summary>
    /// Chooses the flinch clip ShieldedAction wants: 0 a shield block, 1 a body hit.
    /// </summary>
    public void SetFlinchVariation(int variation)
    {
        SetInteger(FLINCH_VARIATION_INT, variation);
    }

    public void TriggerDown()
    {
        SetTrigger(DOWN_TRIGGER);
    }

    public void TriggerGetUp()
    {
        SetTrigger(GET_UP_TRIGGER);
    }

    public void TriggerDeath()
    {
        SetTrigger(DEATH_TRIGGER);
    }

    public void SetBlinking(bool isBlinking)
    {
        SetBool(BLINKING_BOOL, isBlinking);
    }

    /// <summary>
    /// Time spent along the knock-up curve; 0 when the knock-up ends.
    /// </summary>
    public void SetKnockUpTimer(float time)
    {
        SetFloat(KNOCK_UP_TIMER_FLOAT, time);
    }
    #endregion

    #region Grab
    public void SetBeingGrabbed(bool isGrabbed)
    {
        SetBool(GRABBED_BOOL, isGrabbed);
    }

    /// <summary>
    /// Escape time left while grabbed.
    /// </summary>
    public void SetGrabbedTimer(float time)
    {
        SetFloat(GRABBED_TIMER_FLOAT, time);
    }

    /// <summary>
    /// The grabbing pose ends ("grabbing" off).
    /// </summary>
    public void EndGrab()
    {
        SetBool(GRABBING_BOOL, false);
    }
    #endregion

    #region Items
    public void TriggerPickUp()
    {
        SetTrigger(PICK_UP_TRIGGER);
    }

    public void TriggerDropItem()
    {
        SetTrigger(GlobalConstants.ANIMATOR_DROP_ITEM_TRIGGER);
    }

    public void TriggerThrowItem()
    {
        SetTrigger(GlobalConstants.ANIMATOR_THROW_ITEM_TRIGGER);
    }
    #endregion

    #region Swap and stage
    public void TriggerSwapOut()
    {
        SetTrigger(SWAP_OUT_TRIGGER);
    }

    public void TriggerSwapIn()
    {
        SetTrigger(SWAP_IN_TRIGGER);
    }

    public void TriggerVictory()
    {
        SetTrigger(VICTORY_TRIGGER);
    }
    #endregion

    #region Movement
    /// <summary>
    /// Sets the "movement" integer: GlobalConstants.ANIMATOR_PARAMETER_IDLE, _WALKING or _RUNNING.
    /// </summary>
    public void SetMovementState(int movementState)
    {
        SetInteger(MOVEMENT_INT, movementState);
    }

    public void SetToIdle()
    {
        SetMovementState(GlobalConstants.ANIMATOR_PARAMETER_IDLE);
    }

    public void TriggerJump()
    {
        SetTrigger(JUMP_TRIGGER);
    }

    public void TriggerDash()
    {
        SetTrigger(DASH_TRIGGER);
    }

    public void TriggerDodgeRoll()
    {
        SetTrigger(DODGE_ROLL_TRIGGER);
    }
    #endregion

    #region Animation event relay
    /// <summary>
    /// Animation event: when the Animator sits on a child body (ShieldedAction's two bodies),
    /// the clip's DoAttack reaches this component and not the action, so it is passed on. On the
    /// action's own GameObject the action already receives the event, and nothing is passed.
    /// </summary>
    public void DoAttack(AttackHitValues attackHitValues)
    {
        CharacterAction owner = GetAction();
        if (owner != null && owner.gameObject != gameObject)
        {
            owner.DoAttack(attackHitValues);
        }
    }
    #endregion

    #region Parameter helpers
    protected Animator GetAnimator()
    {
        // Looked up on use: a body that starts inactive (ShieldedAction) gets calls before its Awake.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        return animator;
    }

    protected CharacterAction GetAction()
    {
        if (action == null)
        {
            action = GetComponentInParent<CharacterAction>();
        }

        return action;
    }

    protected void SetTrigger(string parameter)
    {
        Animator target = GetAnimator();
        if (target != null)
        {
            target.SetTrigger(parameter);
        }
    }

    protected void SetBool(string parameter, bool value)
    {
        Animator target = GetAnimator();
        if (target != null)
        {
            target.SetBool(parameter, value);
        }
    }

    protected void SetInteger(string parameter, int value)
    {
        Animator target = GetAnimator();
        if (target != null)
        {
            target.SetInteger(parameter, value);
        }
    }

    protected void SetFloat(string parameter, float value)
    {
        Animator target = GetAnimator();
        if (target != null)
        {
            target.SetFloat(parameter, value);
        }
    }
    #endregion
}
