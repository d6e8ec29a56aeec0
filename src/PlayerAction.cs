using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child of CharacterAction, this class formats the behaviours shared by the playable characters
/// (the mirror of EnemyAction): the tap combo, charge, dash and jump attacks, picking up and
/// throwing items, hitting enemies, being hit and downed, dying, and the swap ("resbak").
/// </summary>
public class PlayerAction : CharacterAction
{
    #region Child specific stuff
    /// <summary>
    /// Null if the character on this object is not a Player.
    /// </summary>
    public Player player { get { return character as Player; } }

    /// <summary>
    /// Launches a grounded enemy with the combo finisher or a charge attack.
    /// </summary>
    public BezeirCurve knockUpInitialCurve;

    /// <summary>
    /// Relaunches an airborne enemy with the combo finisher or a charge attack.
    /// </summary>
    public BezeirCurve knockUpFinisherCurve;

    /// <summary>
    /// Keeps an airborne enemy aloft on other hits.
    /// </summary>
    public BezeirCurve knockUpSustainCurve;

    /// <summary>
    /// The player's own knock-up when it dies; without curve data it drops where it stands.
    /// </summary>
    public BezeirCurve knockUpDeath;

    /// <summary>
    /// The reach for picking up items; no pick-up without it.
    /// </summary>
    public AttackHitValues pickUpHitValues;

    /// <summary>
    /// Seconds of a still press before the charge is ready.
    /// </summary>
    public float chargeDuration = 0.5f;

    /// <summary>
    /// Optional effect shown while the charge is ready.
    /// </summary>
    public GameObject chargeReadyEffect;

    public float flinchDuration = 0.4f;

    /// <summary>
    /// Time spent down when the down clip gives none.
    /// </summary>
    public float downDuration = 1.5f;

    /// <summary>
    /// Percent chance of a critical hit, before the Cats CRIT_RATE total.
    /// </summary>
    public float critRate = 5f;

    /// <summary>
    /// Percent of extra damage of a critical hit, before the Cats CRIT_DMG total.
    /// </summary>
    public float critDamage = 50f;

    /// <summary>
    /// Percent of the damage dealt to an airborne (juggled) target.
    /// </summary>
    public int airborneDamagePercentage = 70;

    /// <summary>
    /// Seconds the swapped-out character stays (invulnerable) for its swap-out animation.
    /// </summary>
    public float swapOutDuration = 0.5f;

    /// <summary>
    /// Invulnerability while swapping in; SwapManager lifts it when the swap-in ends.
    /// </summary>
    public float swapInInvulnerability = 5f;

    /// <summary>
    /// The character's unlockable moves, from its CharacterSelectData.
    /// </summary>
    public UnlockablePlayerMoves unlockableMoves;

    public ActionEventHandler OnBasicAttackHandler;
    public ActionEventHandler OnChargeAttackHandler;
    public ActionEventHandler OnDashAttackHandler;
    public ActionEventHandler OnJumpAttackHandler;

    protected bool isSwappingIn;

    /// <summary>
    /// The combo step being played; -1 while the current attack is not a combo step.
    /// </summary>
    private int currentAttackIndex = -1;
    private float chargeTimer;
    private Vector3 swapInPosition;
    private Coroutine swapOutRoutine;
    #endregion

    #region Virtual checks methods
    /// <summary>
    /// True while dead, attacking, flinching, down, grabbed or swapping in.
    /// </summary>
    protected bool IsBusy() {
        return isDead || isAttacking || isFlinching || isDown || isGrabbed || isSwappingIn;
    }

    protected bool IsAirborne() {
        return character.movement != null && character.movement.isAirborne;
    }

    public virtual bool CanAttack() {
        return !IsBusy() && !IsAirborne();
    }

    public virtual bool CanCharge() {
        return !IsBusy() && !IsAirborne() && !isCharging && !character.hasItem && IsMoveAvailable(UnlockablePlayerMovesName.CHARGE_ATTACK);
    }

    /// <summary>
    /// Whether a dash may turn into a dash attack.
    /// </summary>
    public virtual bool CanDash() {
        return !IsBusy() && IsMoveAvailable(UnlockablePlayerMovesName.DASH_ATTACK);
    }

    public bool CanDodgeRoll() {
        return !IsBusy() && !IsAirborne() && !isCharging && IsMoveAvailable(UnlockablePlayerMovesName.DODGE_ROLL);
    }

    public virtual bool CanJump() {
        return !IsBusy() && !IsAirborne() && !isCharging;
    }

    public virtual bool CanJumpAttack() {
        return !IsBusy() && !IsAirborne() && !character.hasItem && IsMoveAvailable(UnlockablePlayerMovesName.JUMP_ATTACK);
    }

    public bool CanSwap() {
        return !IsBusy() && !IsAirborne() && IsMoveAvailable(UnlockablePlayerMovesName.SWAP);
    }

    /// <summary>
    /// False for a move that the character's data lists as unlockable, until it is unlocked.
    /// </summary>
    protected bool IsMoveAvailable(UnlockablePlayerMovesName moveName) {
        return unlockableMoves == null || unlockableMoves.moves == null
            || !System.Array.Exists(unlockableMoves.moves, move => move != null && move.moveName == moveName)
            || unlockableMoves.IsMoveUnlocked(moveName);
    }

    /// <summary>
    /// An empty hand with an item in reach.
    /// </summary>
    public bool CanPickUp() {
        if (character.hasItem || pickUpHitValues == null) {
            return false;
        }

        return Item.GetItems(pickUpHitValues, character).Length > 0;
    }

    /// <summary>
    /// True for a hit of the combo's last step.
    /// </summary>
    public bool IsLastAttackOfCombo(AttackHitValues hitValues) {
        if (hitValues == null || hitValues.attackType != AttackType.NORMAL || currentAttackIndex < 0) {
            return false;
        }

        return currentAttackIndex >= battleStats.maxAttackCounter - 1;
    }
    #endregion

    #region Attacks
    /// <summary>
    /// A tap: throws the held item, else picks up an item in reach, else plays the next step of the
    /// combo.
    /// </summary>
    public override void Attack() {
        if (character.hasItem) {
            ItemAttack();
            return;
        }

        if (CanPickUp()) {
            PickUp();
            return;
        }

        BasicAttack();
    }

    /// <summary>
    /// Plays the combo's last step (a charge released without the stamina for the charge attack).
    /// </summary>
    public void DoLastAttack() {
        int lastAttack = battleStats.maxAttackCounter - 1;

        if (lastAttack < 0) {
            lastAttack = 0;
        }

        attackCounter = lastAttack;
        BasicAttack();
    }

    /// <summary>
    /// The clip is chosen from the counter, then the counter moves on to the next step (wrapping
    /// after the last).
    /// </summary>
    protected void BasicAttack() {
        currentAttackIndex = attackCounter;
        base.Attack();
        SetAttackCounter(attackCounter + 1);
        RaiseActionEvent(OnBasicAttackHandler);
    }

    public override void DoAttack(AttackHitValues attackHitValues) {
        if (attackHitValues == null) {
            return;
        }

        HitBox[] totalBoxes = HitBox.GetHitBoxes(attackHitValues, character, false, true, false);
        // Boxes whose parent carries the Player tag are left out, so partners are never hit.
        HitBox[] boxes = GetBoxesOffPlayerSide(totalBoxes);
        int damage = character.GetDamage(attackHitValues.powerPercentage);

        HitTargets(boxes, damage, attackHitValues);
    }

    public override void ChargeAttack() {
        currentAttackIndex = -1;
        EndCharge();
        EndBlock();
        character.movement.EndDash();

        attackTimer = GetClipLength(actionClips.chargeAttackClip);
        animationController.TriggerChargeAttack();

        RaiseActionEvent(OnChargeAttackHandler);
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.DO_CHARGE_ATTACK, 1);
    }

    public override void DashAttack() {
        base.DashAttack();
        currentAttackIndex = -1;
        EndCharge();
        EndBlock();

        attackTimer = GetClipLength(actionClips.dashAttackClip);
        animationController.TriggerDashAttack();

        RaiseActionEvent(OnDashAttackHandler);
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.DO_DASH_ATTACK, 1);
    }

    public override void JumpAttack() {
        currentAttackIndex = -1;
        base.JumpAttack();

        RaiseActionEvent(OnJumpAttackHandler);
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.DO_JUMP_ATTACK, 1);
    }

    public override void StartSpecial() {
        currentAttackIndex = -1;
        base.StartSpecial();
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.DO_SPECIAL_ATTACK, 1);
    }

    /// <summary>
    /// Crit, then the airborne adjustment, then the hit; a landed hit counts in the combo and the
    /// damage-dealt quest, records a kill, or knocks the target up: the combo finisher and charge
    /// attacks launch it (the initial curve on the ground, the finisher curve in the air), other
    /// hits keep an airborne target aloft.
    /// </summary>
    public override bool TryHit(HitBox hitbox, int damage, AttackHitValues hitValues, bool canBeBlocked = true) {
        float efctUp = 0f;
        float weakDown = 0f;

        if (Cats.CatSystem.instance != null) {
            efctUp = Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.EFCT_UP);
            weakDown = Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.WEAK_DOWN);
        }

        OnHitEffect onHitEffect = null;

        if (hitValues != null) {
            onHitEffect = hitValues.onHitEffect;
        }

        damage = ApplyCrit(damage);
        damage = CheckAirborneDamage(hitValues, hitbox, damage);
        bool isDamage = hitbox.ReceiveDamage(damage, character, transform, canBeBlocked, onHitEffect, efctUp, weakDown);

        if (!isDamage) {
            return false;
        }

        ComboManager.RegisterCombo();
        RegisterDamageDealtEvent(damage);

        Character target = hitbox.character;

        if (target == null) {
            return true;
        }

        if (target.action.isDead) {
            RegisterEnemyKillType(target.element);
            RegisterEnemyKillAttack(hitValues);
            return true;
        }

        if (IsLastAttackOfCombo(hitValues)) {
            KnockUpTarget(target, false);
        } else if (hitValues != null && hitValues.attackType == AttackType.CHARGE) {
            KnockUpTarget(target, true);
        } else if (target.movement != null && target.movement.isAirborne) {
            target.action.KnockUp(knockUpSustainCurve);
        }

        return true;
    }

    private void KnockUpTarget(Character target, bool isAbsolute) {
        if (target.movement != null && target.movement.isAirborne) {
            target.action.KnockUp(knockUpFinisherCurve, isAbsolute);
        } else {
            target.action.KnockUp(knockUpInitialCurve, isAbsolute);
        }
    }

    /// <summary>
    /// Rolls a critical hit: critRate percent (plus the Cats CRIT_RATE total) of hits deal
    /// critDamage percent (plus the Cats CRIT_DMG total) more.
    /// </summary>
    public int ApplyCrit(int damage) {
        float rate = critRate;
        float bonus = critDamage;

        if (Cats.CatSystem.instance != null) {
            rate += Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.CRIT_RATE);
            bonus += Cats.CatSystem.instance.GetStatsTotal(Cats.ComputationStat.CRIT_DMG);
        }

        if (Random.Range(0f, 100f) >= rate) {
            return damage;
        }

        return damage + Mathf.RoundToInt(damage * bonus / 100f);
    }

    /// <summary>
    /// A hit on an airborne target deals airborneDamagePercentage percent, at least 1.
    /// </summary>
    public int CheckAirborneDamage(AttackHitValues hitValues, HitBox hitbox, int damage) {
        Character target = hitbox.character;

        if (hitValues == null || target == null || target.movement == null || !target.movement.isAirborne) {
            return damage;
        }

        int airborneDamage = Mathf.RoundToInt(damage * airborneDamagePercentage / 100f);

        if (damage > 0 && airborneDamage < 1) {
            airborneDamage = 1;
        }

        return airborneDamage;
    }
    #endregion

    #region Charge
    public override void StartCharge() {
        if (isCharging) {
            return;
        }

        isCharging = true;
        isChargeReady = false;
        chargeTimer = chargeDuration;
        animationController.StartCharge();
    }

    /// <summary>
    /// Ends or cancels the charge; the charge pose and effect go only if a charge was on.
    /// </summary>
    public override void EndCharge() {
        bool wasCharging = isCharging || isChargeReady;

        base.EndCharge();
        isChargeReady = false;
        chargeTimer = 0f;

        if (wasCharging) {
            animationController.EndCharge();
            CancelChargeEffect();
        }
    }

    /// <summary>
    /// Hides the charge-ready effect.
    /// </summary>
    public virtual void CancelChargeEffect() {
        if (chargeReadyEffect != null) {
            chargeReadyEffect.SetActive(false);
        }
    }

    private void UpdateChargeTimer() {
        if (!isCharging || isChargeReady) {
            return;
        }

        chargeTimer -= Time.deltaTime;

        if (chargeTimer <= 0f) {
            isChargeReady = true;
            animationController.SetChargeReady(true);

            if (chargeReadyEffect != null) {
                chargeReadyEffect.SetActive(true);
            }
        }
    }
    #endregion

    #region Items
    /// <summary>
    /// Takes the first item in reach in hand.
    /// </summary>
    public override void PickUp() {
        if (character.hasItem || pickUpHitValues == null) {
            return;
        }

        Item[] items = Item.GetItems(pickUpHitValues, character);

        if (items.Length == 0) {
            return;
        }

        currentAttackIndex = -1;
        EndCharge();
        character.movement.EndDash();

        character.item = items[0];
        character.SetPickedUpItem();

        attackTimer = GetClipLength(actionClips.pickUpClip);
        animationController.TriggerPickUp();
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.PICK_UP_ITEM, 1);
    }

    /// <summary>
    /// Attacking with an item throws it.
    /// </summary>
    public override void ItemAttack() {
        base.ItemAttack();

        if (!character.hasItem) {
            return;
        }

        currentAttackIndex = -1;
        ThrowItem();
    }

    /// <summary>
    /// Lets go of the held item where the player stands, in the active section.
    /// </summary>
    public override void DropItem() {
        if (!character.hasItem) {
            return;
        }

        Item droppedItem = character.item;
        character.item = null;

        Section section = Section.GetActiveSection();

        if (section != null) {
            droppedItem.transform.parent = section.transform;
        } else {
            droppedItem.transform.parent = null;
        }

        droppedItem.OnItemDropped(transform.position);
        animationController.TriggerDropItem();
    }
    #endregion

    #region Custom methods
    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        character.movement.EndDash();
        EndCharge();

        if (character.hasItem) {
            DropItem();
        }

        // Counts toward the forced down; refilled when getting up with the counter at zero.
        downCounter--;

        base.OnBeingHit(source, onHitEffect);
    }

    public override void Flinch() {
        if (sturdyLevel > 0) {
            return;
        }

        if (IsAirborne()) {
            return;
        }

        currentAttackIndex = -1;
        ResetAttackTimer();
        EndCharge();
        character.movement.Idle();
        EndBlock();

        flinchTimer = flinchDuration;
        animationController.TriggerFlinch();
    }

    public override void KnockUp(BezeirCurve knockUpCurve, bool isAbsolute = false) {
        if (isDead) {
            return;
        }

        if (sturdyLevel > 1 && !isAbsolute) {
            return;
        }

        currentAttackIndex = -1;
        ResetAttackTimer();
        character.movement.EndDash();
        ReleaseFromGrab();

        base.KnockUp(knockUpCurve, isAbsolute);
    }

    public override void Down(bool isAbsolute = false) {
        if (isDead) {
            return;
        }

        if (sturdyLevel > 1 && !isAbsolute) {
            return;
        }

        currentAttackIndex = -1;
        ResetAttackTimer();
        EndCharge();
        character.movement.EndDash();
        EndBlock();
        ReleaseFromGrab();

        downTimer = GetDownDuration();
        animationController.TriggerDown();
    }

    public override void GetUp() {
        attackTimer = GetClipLength(actionClips.getUpClip);
        animationController.TriggerGetUp();
    }

    /// <summary>
    /// Swaps to a living partner, or, with none, opens the game-over screen.
    /// </summary>
    public override void OnDeath() {
        if (isDead) {
            return;
        }

        if (isGrabbed) {
            ReleaseFromGrab();
        }

        EndCharge();
        DropItem();

        // Called before isDead is set, since KnockUp returns early on dead characters.
        KnockUp(knockUpDeath, true);
        bool isKnockedUp = knockUpController != null && knockUpController.isActive;

        isDead = true;

        // Without a death knock-up there is no knock-up end to play the death animation.
        if (!isKnockedUp) {
            animationController.TriggerDeath();
        }

        player.DisableController();

        if (SwapManager.instace != null && PlayerCharacterContainer.instance != null &&
            PlayerCharacterContainer.instance.GetSwappablePackageIndex() != -1) {
            SwapManager.instace.Swap(true);
        } else {
            GameOverMenu.Show();
        }
    }

    /// <summary>
    /// The victory pose at the end of the stage.
    /// </summary>
    public void Victory() {
        EndCharge();
        character.movement.Idle();
        animationController.TriggerVictory();
    }

    public void EnableController() {
        player.EnableController();
    }
    #endregion

    #region Swap
    /// <summary>
    /// Comes in where swapOutPlayer stands, facing its way, without control, unbounded and
    /// invulnerable until the swap-in ends. A character that does not travel in (as Luwan and
    /// the Mayor do from the camera edge) ends its swap-in on the next frame.
    /// </summary>
    public virtual void SwapIn(Player swapOutPlayer) {
        if (swapOutRoutine != null) {
            StopCoroutine(swapOutRoutine);
            swapOutRoutine = null;
        }

        player.DisableController();
        player.SetBounded(false);

        character.isFlipped = swapOutPlayer.isFlipped;
        swapInPosition = swapOutPlayer.transform.position;
        character.SetNewPosition(swapInPosition);

        isSwappingIn = true;
        SetInvulnerableTimer(swapInInvulnerability);
        animationController.TriggerSwapIn();

        StartCoroutine(EndSwapInInPlace());
    }

    private IEnumerator EndSwapInInPlace() {
        yield return null;

        if (isSwappingIn && transform.position == swapInPosition) {
            OnSwapInEnd();
        }
    }

    /// <summary>
    /// Hands the swap back to SwapManager (OnPlayerSwapInHandler), which gives this player control.
    /// </summary>
    public virtual void OnSwapInEnd() {
        isSwappingIn = false;

        if (SwapManager.instace != null && SwapManager.instace.OnPlayerSwapInHandler != null) {
            SwapManager.instace.OnPlayerSwapInHandler(player);
        }
    }

    /// <summary>
    /// Leaves the fight for swapInPlayer: no control, the swap-out animation, then the package is
    /// put away. A dead character stays where it fell.
    /// </summary>
    public void SwapOut(Player swapInPlayer) {
        player.DisableController();

        if (SwapManager.instace != null && SwapManager.instace.OnPlayerSwapOutHandler != null) {
            SwapManager.instace.OnPlayerSwapOutHandler(player);
        }

        if (isDead) {
            return;
        }

        Swap();
        currentAttackIndex = -1;
        ResetAttackTimer();
        SetInvulnerableTimer(swapOutDuration);

        swapOutRoutine = StartCoroutine(LeaveAfterSwapOut());
    }

    private IEnumerator LeaveAfterSwapOut() {
        yield return new WaitForSeconds(swapOutDuration);

        swapOutRoutine = null;
        PlayerPackage package = GetComponentInParent<PlayerPackage>();

        if (package != null) {
            package.gameObject.SetActive(false);
        } else {
            character.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Update methods
    public override void ImportantUpdate() {
        base.ImportantUpdate();
        UpdateChargeTimer();
    }

    public override void UpdateDownTimer() {
        if (downTimer > 0f) {
            downTimer -= Time.deltaTime;

            // A dead character never gets up.
            if (downTimer <= 0f && !isDead) {
                GetUp();

                if (downCounter <= 0) {
                    downCounter = battleStats.maxAttackToDown;
                }
            }
        }
    }
    #endregion

    #region Quest events
    public void RegisterDamageDealtEvent(int damage) {
        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.DAMAGE_DEALT, damage);
    }

    public void RegisterEnemyKillType(WeaknessTriangle.Element element) {
        switch (element) {
            case WeaknessTriangle.Element.POWER:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_POWER_TYPE, 1);
                break;
            case WeaknessTriangle.Element.SPEED:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_SPEED_TYPE, 1);
                break;
            case WeaknessTriangle.Element.TECH:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_TECH_TYPE, 1);
                break;
        }
    }

    private void RegisterEnemyKillAttack(AttackHitValues hitValues) {
        if (hitValues == null) {
            return;
        }

        switch (hitValues.attackType) {
            case AttackType.JUMP:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_W_JUMP_ATTACK, 1);
                break;
            case AttackType.CHARGE:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_W_CHARGE_ATTACK, 1);
                break;
            case AttackType.DASH:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_W_DASH_ATTACK, 1);
                break;
            case AttackType.ITEM:
                DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.KO_ENEMY_W_WEAPON, 1);
                break;
        }
    }
    #endregion

    #region Helpers
    private static void RaiseActionEvent(ActionEventHandler handler) {
        if (handler != null) {
            handler();
        }
    }

    private static float GetClipLength(AnimationClip clip) {
        if (clip == null) {
            return 0f;
        }

        return clip.length;
    }

    private float GetDownDuration() {
        float duration = 0f;

        if (actionClips != null && actionClips.mDownClip != null) {
            duration = actionClips.mDownClip.GetDesiredDuration();
        }

        if (duration <= 0f) {
            duration = downDuration;
        }

        return duration;
    }

    /// <summary>
    /// Leaves out the boxes on the player's side (whose parent is tagged "Player").
    /// </summary>
    private static HitBox[] GetBoxesOffPlayerSide(HitBox[] hitBoxes) {
        HitBox[] playerSide = HitBox.GetHitBoxesWithParentTag("Player", hitBoxes);
        List<HitBox> kept = new List<HitBox>();

        for (int i = 0; i < hitBoxes.Length; i++) {
            if (System.Array.IndexOf(playerSide, hitBoxes[i]) == -1) {
                kept.Add(hitBoxes[i]);
            }
        }

        return kept.ToArray();
    }
    #endregion
}
