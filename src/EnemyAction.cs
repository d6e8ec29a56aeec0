/*
 * The enemy version of the combat actions. It adds AI-facing checks (CanAttack,
 * CanUseSpecialAttack and the range tests against hit-box areas) and damages only hit boxes whose
 * parent is tagged Player. It also overrides hit, flinch, down, knock-up and death handling with
 * sturdiness and grab-break rules. Each hit taken while free spends one downCounter, and
 * UpdateDownTimer refills it after a get-up once it reaches zero. A special-attack stock drains
 * through ReduceSpecialAttackCount and, while empty, refills after specialAttackRegeneration
 * seconds, checked each Update after the shared timers.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Child of CharacterAction, this class formatts all unique behaviors of a enemy character.
/// </summary>
public class EnemyAction : CharacterAction
{
    #region Child specific stuff
    /// <summary>
    /// A direct cast, so it throws InvalidCastException if this character's Character is not an
    /// Enemy.
    /// </summary>
    public Enemy enemy { get { return (Enemy)character; } }

    [FoldoutGroup("Knock Up Values")]
    public BezeirCurve knockUpDefault;

    public MultiAnimationClipModifier specialAttackAnimation;
    public AttackHitValues specialAttackHitValues;
    public AttackHitValues basicAttackHitValues;

    /// <summary>
    /// specialAttackCount starts at 3; regeneration restores it to maxSpecialAttackCount.
    /// </summary>
    public int maxSpecialAttackCount = 3;
    public int specialAttackCount = 3;
    public float specialAttackRegeneration = 5f;

    float specialAttackRegenTimer;
    #endregion

    void Start() {
        downCounter = battleStats.maxAttackToDown;
        // The regeneration countdown starts full.
        specialAttackRegenTimer = specialAttackRegeneration;
    }

    void Update() {
        ImportantUpdate();
        CheckSpecialAttackCount();
    }

    #region Virtual checks methods
    /// <summary>
    /// Override if character has specific conditions to attack.
    /// </summary>
    public virtual bool CanAttack() {
        bool canAttack = true;

        // Being airborne also blocks starting an attack.
        if(isDead || isAttacking || isFlinching || isGrabbed || isDown || character.movement.isAirborne) {
            canAttack = false;
        }

        return canAttack;
    }

    public virtual bool CanUseSpecialAttack() {
        bool canAttack = true;

        // The same state checks as CanAttack; subclasses add stock or item conditions on top.
        if(isDead || isAttacking || isFlinching || isGrabbed || isDown || character.movement.isAirborne) {
            canAttack = false;
        }

        return canAttack;
    }

    /// <summary>
    /// True when any hit box found in the special attack's area belongs to target.
    /// </summary>
    public virtual bool IsInSpecialAttackRange(Character target) {
        bool isInRange = false;
        HitBox[] boxes = HitBox.GetHitBoxes(specialAttackHitValues, character, false, true, true);

        if (HitBox.Contains<Character>(boxes, target)) {
            isInRange = true;
        }

        return isInRange;
    }

    public virtual bool IsInAttackRange(Character target) {
        bool isInRange = false;
        HitBox[] boxes = HitBox.GetHitBoxes(basicAttackHitValues, character, false, true, true);

        if (HitBox.Contains<Character>(boxes, target)) {
            isInRange = true;
        }

        return isInRange;
    }

    public override void DoAttack(AttackHitValues attackHitValues) {
        // The area lookup passes false as the last flag, unlike the range tests. Only boxes with a
        // Player-tagged parent take damage, scaled by powerPercentage through GetDamage.
        HitBox[] totalBoxes = HitBox.GetHitBoxes(attackHitValues, character, false, true, false);
        HitBox[] boxes = HitBox.GetHitBoxesWithParentTag("Player", totalBoxes);
        int damage = character.GetDamage(attackHitValues.powerPercentage);

        HitTargets(boxes, damage, attackHitValues);
    }
    #endregion

    #region Custom methods
    /// <summary>
    /// While held, hits count toward breaking free: with maxGrabHitReceivable 3, the first two hits
    /// flinch and the third releases. A free enemy instead leaves dash, jump, dodge roll and grab,
    /// drops its item, spends one downCounter, turns and flinches. Unlike the base, no effect is
    /// shown for a null onHitEffect.
    /// </summary>
    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        if (isGrabbed) {
            grabHitReceivedCounter++;

            if (grabHitReceivedCounter >= battleStats.maxGrabHitReceivable) {
                ReleaseFromGrab();
            } else {
                knockUpController.OnInterrupted();
                Flinch();
            }
        } else {
            EndGrab();
            character.movement.EndDash();
            character.movement.EndJump();
            character.movement.EndDodgeRoll();
            if (character.hasItem) { DropItem(); }

            downCounter--;

            FaceTransform(source);
            knockUpController.OnInterrupted();
            Flinch();
        }

        if (onHitEffect != null) {
            CreateOrOverrideOnHitEffect(onHitEffect);
        }
    }

    protected void CreateOrOverrideOnHitEffect(OnHitEffect onHitEffect) {
        // Check if the character has an overridding effect and that the incoming onhit effect is overridable
        // If so, use the overriding effect
        if (enemy.overriddingOnHitEffect != null && onHitEffect.isOverridable) {
            character.ShowOnHitEffect(enemy.overriddingOnHitEffect);
        } else {
            character.ShowOnHitEffect(onHitEffect);
        }
    }

    public override void Thrown() {
        base.Thrown();
        character.movement.EndTargetMovementDestination();
    }

    /// <summary>
    /// Any sturdiness, or being airborne, skips the flinch entirely. Otherwise it cancels attack,
    /// charge, movement and block, and uses the global enemy flinch time instead of the base 1
    /// second.
    /// </summary>
    public override void Flinch() {
        if (sturdyLevel > 0) {
            return;
        }

        if (character.movement.isAirborne) {
            return;
        }

        ResetAttackTimer();
        EndCharge();
        character.movement.Idle();
        EndBlock();

        flinchTimer = GlobalSettings.enemyFlinchingTime;

        animationController.TriggerFlinch();
    }

    public override void KnockUp(BezeirCurve knockUpCurve, bool isAbsolute = false) {
        if (isDead) { return; }
        // Sturdy level 2 or higher resists knock-up unless isAbsolute, while level 1 only resists
        // flinching.
        if (sturdyLevel > 1 && !isAbsolute) { return; }

        ResetAttackTimer();
        EndCharge();
        character.movement.EndDash();
        EndBlock();
        ReleaseFromGrab();

        base.KnockUp(knockUpCurve, isAbsolute);
    }

    public void CancelSpecial() {
        animationController.CancelSpecial();
    }

    public override void Down(bool isAbsolute = false) {
        if (isDead) { return; }
        if (sturdyLevel > 1 && !isAbsolute) { return; }

        ResetAttackTimer();
        EndCharge();
        character.movement.EndDash();
        EndBlock();
        ReleaseFromGrab();

        // The down lasts the down clip's desired duration instead of the base 3 seconds.
        downTimer = actionClips.mDownClip.GetDesiredDuration();
        animationController.TriggerDown();
    }

    public override void GetUp() {
        // Uses the attack timer to hold the enemy for the get-up clip, so CanAttack stays false
        // while standing up.
        attackTimer = actionClips.getUpClip.length;
        animationController.TriggerGetUp();
    }

    public override void OnDeath() {
        if (isGrabbed) {
            ReleaseFromGrab();
        }

        character.DropCoins();
        // The knock-up is absolute so sturdiness cannot block it. isDead is set afterwards because
        // KnockUp returns early for a dead enemy.
        KnockUp(knockUpDefault, true);

        isDead = true;
        // The death clip replaces an attack clip in play, so its pending hit never lands.
        animationController.TriggerDeath();
        character.hitBox.gameObject.SetActive(false);
        GameEventManager.OnCharacterDeath.Invoke(character);
    }
    #endregion

    #region Update methods
    public override void UpdateDownTimer() {
        if (downTimer > 0f) {
            downTimer -= Time.deltaTime;

            // Calls GetUp on the frame the timer crosses zero, unless dead. downCounter is
            // refilled only once it has been spent to zero or below, for example after three hits
            // with maxAttackToDown 3.
            if (downTimer <= 0f && !isDead) {
                GetUp();

                if (downCounter <= 0) {
                    downCounter = battleStats.maxAttackToDown;
                }
            }
        }
    }

    public override void UpdateThrownTimer() {
        if (thrownTimer > 0f) {
            thrownTimer -= Time.deltaTime;

            if (thrownTimer <= 0f) {
                GetUp();
            }
        }
    }

    #endregion

    /// <summary>
    /// Hitting zero restarts the full regeneration countdown. A call made while already empty takes
    /// the count below zero and restarts the countdown again.
    /// </summary>
    protected void ReduceSpecialAttackCount() {
        specialAttackCount--;

        if (specialAttackCount <= 0) {
            specialAttackRegenTimer = specialAttackRegeneration;
        }
    }

    protected void CheckSpecialAttackCount() {
        if (specialAttackCount <= 0) {
            CheckSpecialAttackregeneration();
        }
    }

    protected void CheckSpecialAttackregeneration() {
        // Runs only while the stock is empty. With a regeneration of 5 seconds, the stock refills
        // 5 seconds after the last charge was spent. The timer is reset only when the stock next
        // reaches zero.
        specialAttackRegenTimer -= Time.deltaTime;

        if (specialAttackRegenTimer <= 0f) {
            specialAttackCount = maxSpecialAttackCount;
            OnSpecialAttackCountGenerated();
        }
    }

    //Virutal method
    public virtual void OnSpecialAttackCountGenerated() {

    }
}
