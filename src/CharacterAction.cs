/*
 * Runs a character's combat states as a Unity component. Actions such as attacking, throwing,
 * grabbing, blocking and being hit set countdown timers and trigger AnimationController
 * animations. Update decreases the timers every frame through ImportantUpdate. Flags such as
 * isAttacking, isFlinching, isDown and isInvulnerable are computed from those timers, so a state
 * ends when its timer reaches zero. A grab links two characters: the grabber stores grabbedObject,
 * the held one stores grabbingCharacter, and each side's release calls the other's. Most actions
 * are virtual hooks, several of them empty, that EnemyAction and its subclasses override.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Character))]
public class CharacterAction : MonoBehaviour
{
    #region BindableProperties
    /// <summary>
    /// Fetched with GetComponent on every read; RequireComponent keeps a Character on the same
    /// GameObject. The empty setter discards assignments.
    /// </summary>
    public Character character{ get { return GetComponent<Character>(); } private set { } }

    [FoldoutGroup("Assigned Components")]
    public KnockUpController knockUpController;

    [FoldoutGroup("Assigned Components")]
    public AnimationController animationController;

    /// <summary>
    /// This flag and the ones below are recomputed from the protected timers on each read; their
    /// empty setters discard writes.
    /// </summary>
    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isFlinching { get { return flinchTimer > 0; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isDown { get { return downTimer > 0 || thrownTimer > 0; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isAttacking { get { return attackTimer > 0; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isInvulnerable { get { return invulnerableTimer > 0; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool canGrab{ get { return false; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isGrabbed { get { return grabbingCharacter != null; } private set{ } }

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool hasGrab { get { return grabbedObject != null; } private set{ } }
    #endregion

    #region DynamicValues
    [FoldoutGroup("Dynamic Values")]
    public bool isDead;

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isCharging;

    [FoldoutGroup("Dynamic Values")]
    [ShowInInspector]
    public bool isChargeReady;

    [HideInInspector]
    public bool isBlocking;

    [HideInInspector]
    public Vector2 grabbedObjectOffset;

    [HideInInspector]
    public GameObject grabbedObject;

    [HideInInspector]
    public Character grabbingCharacter;
    #endregion

    #region Stats
    [TabGroup("Stats")]
    public ActionStats battleStats;
    #endregion

    #region Animations
    [TabGroup("Animations")]
    public ActionClips actionClips;
    #endregion

    #region Private values
    [HideInInspector]
    public int attackCounter;

    /// <summary>
    /// Start replaces this default of 3 with battleStats.maxAttackToDown.
    /// </summary>
    [HideInInspector]
    public int downCounter = 3;

    [HideInInspector]
    public int grabHitReceivedCounter;

    /// <summary>
    /// The number of hit that the character won't flinch
    /// </summary>
    public int sturdyLevel;

    /// <summary>
    /// Each timer is in seconds and is positive while its state lasts. ImportantUpdate decreases
    /// them by Time.deltaTime; the grab timer is also scaled by grabResistance.
    /// </summary>
    protected float attackTimer;
    protected float grabTimer;
    protected float flinchTimer;
    protected float downTimer;
    protected float thrownTimer;
    protected float invulnerableTimer;
    protected float attackCounterTimer;
    #endregion

    private void Start() {
        downCounter = battleStats.maxAttackToDown;
    }

    // Update is called once per frame
    void Update ()
    {
        ImportantUpdate();
    }

    #region Default action for all characters

    /// <summary>
    /// Cancels charge, block and dash, then holds the attack state for the current combo step's
    /// clip. Because attackCounter indexes attackClips, and SetAttackCounter lets it reach
    /// maxAttackCounter - 1, the array needs at least maxAttackCounter clips.
    /// </summary>
    public virtual void Attack() {
        EndCharge();
        EndBlock();
        character.movement.EndDash();

        attackTimer = actionClips.attackClips[attackCounter].length;
        animationController.TriggerAttack();
    }

    public virtual void GrabAttack() {
       
    }

    public virtual void ItemAttack() {
        character.movement.EndDash();
    }

    public virtual void DashAttack() {
        character.movement.EndDash();
    }

    public virtual void PickUp() {
        
    }

    public virtual void DropItem() {

    }



    public virtual void StartCharge() {

    }

    public virtual void ChargeAttack() {

    }

    public virtual void StartChargeItem() {
        
    }

    public virtual void EndCharge() {
        isCharging = false;
    }

    public virtual void ThrowItem() {
        // Direction and item are read before DropItem, because a DropItem override can clear
        // character.item. Without a held item nothing happens. The timer and animations are set
        // only when TryThrow succeeds, although DropItem has already run either way.
        Direction2D direction = character.GetFacingDirection();
        Item heldItem = character.item;

        if (heldItem == null) { return; }

        DropItem();

        bool hasThrown = ThrownObject.TryThrow(heldItem.gameObject, direction, character, character.hitBox);

        if (hasThrown) {
            ThrownObject thrownObject = heldItem.GetComponent<ThrownObject>();
            thrownObject.SetFlipScale();

            EndCharge();

            attackTimer = actionClips.throwItemClip.length;
            animationController.TriggerThrowItem();
            animationController.TriggerDropItem();
        }
    }

    public virtual void Block() {
        isBlocking = true;
    }

    public virtual void OnBlock(Transform source) {
        FaceTransform(source);
    }

    public virtual void EndBlock() {
        isBlocking = false;
    }

    public virtual void JumpAttack() {
        EndCharge();
        EndBlock();
        character.movement.Idle();

        attackTimer = actionClips.jumpAttackClip.length;
        animationController.TriggerJumpAttack();
    }



    public virtual bool CanBeGrabbed() {
        return true;
    }

    public virtual void CheckGrab() {
        
    }

    public virtual void Grab(HitBox hitbox) {
        
    }

    public virtual void GrabThrow() {
        
    }

    /// <summary>
    /// Clears grabbedObject before releasing the held Character, because that character's
    /// ReleaseFromGrab calls back into this EndGrab. The callback then finds grabbedObject null,
    /// which stops the exchange. A held object without a Character keeps its reference.
    /// </summary>
    public virtual void EndGrab() {
        if (grabbedObject != null) {
            Character grabbedCharacter = grabbedObject.GetComponent<Character>();

            if (grabbedCharacter != null) {
                grabbedObject = null;
                grabbedCharacter.action.ReleaseFromGrab();
            }
        }

        animationController.EndGrab();
        animationController.SetBeingGrabbed(false);
    }

    /// <summary>
    /// Starts a 3-second hold, counted down by UpdateGrabTimer at grabResistance times real time:
    /// with grabResistance 1.5 the hold ends after 2 seconds. Also resets the hit count that lets a
    /// held enemy break free.
    /// </summary>
    public virtual void OnBeingGrabbed(Character grabber) {
        FaceTransform(grabber.transform);
        character.movement.StopContinuousMovement();
        ResetAttackTimer();

        grabTimer = 3f;
        grabHitReceivedCounter = 0;
        grabbingCharacter = grabber;
        animationController.EndGrab();
        animationController.SetBeingGrabbed(true);
    }

    /// <summary>
    /// grabbingCharacter is cleared only after the grabber's EndGrab returns. That EndGrab can call
    /// back here once more, but by then the grabber has nulled grabbedObject, so the second pass
    /// only resets animations.
    /// </summary>
    public virtual void ReleaseFromGrab() {
        grabTimer = 0f;

        if (grabbingCharacter != null) {
            grabbingCharacter.action.EndGrab();
            grabbingCharacter = null;
        }

        animationController.EndGrab();
        animationController.SetBeingGrabbed(false);
    }

    /// <summary>
    /// Cancels charge, grab, dash, dodge roll and jump, so the special animation is not mixed with
    /// another ongoing action.
    /// </summary>
    public virtual void StartSpecial() {
        animationController.TriggerSpecialAttack();

        EndCharge();
        EndGrab();
        character.movement.EndDash();
        character.movement.EndDodgeRoll();
        character.movement.EndJump();
    }

    public virtual void EndSpecial() {
        animationController.TriggerEndSpecialAttack();
    }

    public virtual void Taunt() {
        
    }

    public virtual void Flinch() {
        flinchTimer = 1f;
    }

    public virtual void KnockBack() {
        
    }

    /// <summary>
    /// The base ignores isAbsolute and always sets a 3-second down.
    /// </summary>
    public virtual void Down(bool isAbsolute = false) {
        downTimer = 3f;
    }

    public virtual void Thrown() {
        thrownTimer = 3f;
    }

    public virtual void GetUp() {

    }

    /// <summary>
    /// Knockup the character from a bezier curve.
    /// </summary>
    /// <param name="knockUpCurve">The bezier curve defining the knockup.</param>
    /// <param name="isAbsolute">If true: the knockup will always override the state of the character.</param>
    public virtual void KnockUp(BezeirCurve knockUpCurve, bool isAbsolute = false) {
        character.movement.Idle();
        EndCharge();
        EndBlock();

        // The curve is set on the controller before KnockUp so this call's curve is the one used.
        knockUpController.knockUpCurve = knockUpCurve;
        knockUpController.KnockUp();
    }

    protected void DoDownOrFlinch() {

    }

    public virtual void OnDeath() {
        isDead = true;
    }

    #endregion

    #region Update related
    /// <summary>
    /// Called once per frame from Update. Each helper subtracts only while its timer is positive,
    /// so a timer can end slightly below zero, which the &gt; 0 flags treat as inactive.
    /// </summary>
    public virtual void ImportantUpdate() {
        UpdateGrabTimer();
        UpdateInvulnerableTimer();
        UpdateDownTimer();
        UpdateFlinchTimer();
        UpdateAttackTimer();
        UpdateCharacterFlipScale();
        UpdateThrownTimer();
        UpdateAttackCounterTimer();
    }

    public float GetAttackTimer() {
        return attackTimer;
    }

    public void ResetAttackTimer() {
        attackTimer = 0;
    }

    /// <summary>
    /// Only lengthens the timer: a 1-second request while 2 seconds remain is ignored, and a
    /// 3-second request replaces it.
    /// </summary>
    public void SetInvulnerableTimer(float duration) {
        if (duration > invulnerableTimer) {
            invulnerableTimer = duration;
        }
    }

    public virtual void RemoveInvulnerabe() {
        invulnerableTimer = 0f;
    }

    #region Individual state timer
    public virtual void UpdateGrabTimer() {
        if (grabTimer > 0f) {
            // grabResistance scales the escape speed; a value of 0 keeps the timer from moving at
            // all.
            grabTimer -= Time.deltaTime * battleStats.grabResistance;
            animationController.SetGrabbedTimer(grabTimer);

            if (grabTimer <= 0f) {
                ReleaseFromGrab();
            }
        }
    }

    /// <summary>
    /// Blinking is set on every active frame; on expiry the timer is clamped to 0 and blinking is
    /// switched off once.
    /// </summary>
    public virtual void UpdateInvulnerableTimer() {
        if (invulnerableTimer > 0f) {
            animationController.SetBlinking(true);
            invulnerableTimer -= Time.deltaTime;

            if (invulnerableTimer <= 0f) {
                invulnerableTimer = 0f;
                animationController.SetBlinking(false);
            }
        }
    }

    public virtual void UpdateDownTimer() {
        if (downTimer > 0f) {
            downTimer -= Time.deltaTime;
        }
    }

    public virtual void UpdateThrownTimer() {
        if (thrownTimer > 0) {
            thrownTimer -= Time.deltaTime;
        }
    }

    public virtual void UpdateFlinchTimer() {
        if (flinchTimer > 0f) {
            flinchTimer -= Time.deltaTime;
        }
    }

    public virtual void UpdateAttackTimer() {
        if (attackTimer > 0) {
            attackTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Mirrors the whole transform on x, and in Unity the transform's children mirror with it.
    /// </summary>
    public virtual void UpdateCharacterFlipScale() {
        if (character.isFlipped) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
    #endregion

    public virtual void DoAttack(AttackHitValues attackHitValues) {
        
    }

    /// <summary>
    /// Tries every hit box instead of stopping at the first success, then reports once whether any
    /// landed. OnHasHitEffect therefore runs even for an empty array, with false.
    /// </summary>
    public virtual void HitTargets(HitBox[] hitBoxes, int damage, AttackHitValues hitValues, bool canBeBlocked = true) {
        bool hasHit = false;

        foreach(HitBox hitBox in hitBoxes) {
            if (TryHit(hitBox, damage, hitValues, canBeBlocked)) {
                hasHit = true;
            }
        }

        OnHasHitEffect(hasHit, hitValues);
    }

    public virtual void OnHasHitEffect(bool hasHit, AttackHitValues hitVaues) {

    }

    public virtual bool TryHit(HitBox hitbox, int damage, AttackHitValues hitValues, bool canBeBlocked = true) {
        // Success is whatever the target hit box's ReceiveDamage returns, with this character and
        // its transform given as the source.
        return hitbox.ReceiveDamage(damage, character, transform, canBeBlocked, hitValues.onHitEffect, 0f, 0f);
    }

    /// <summary>
    /// Interrupts a running knock-up before turning toward the source and flinching.
    /// </summary>
    public virtual void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        knockUpController.OnInterrupted();
        FaceTransform(source);
        Flinch();

        character.ShowOnHitEffect(onHitEffect);
    }

    public virtual void OnHit(bool isItem = false) {
    }

    /// <summary>
    /// A throw to the right sets isFlipped, which GetFacingDirection reports as facing left. Any
    /// other direction leaves facing unchanged.
    /// </summary>
    public virtual void OnThrown(Direction2D thrownDirection) {
        if (thrownDirection == Direction2D.RIGHT) {
            character.isFlipped = true;
        } else if (thrownDirection == Direction2D.LEFT) {
            character.isFlipped = false;
        }

        Thrown();
    }

    /// <summary>
    /// Does nothing once dead. The down timer is zeroed directly, so the down state ends this frame
    /// before the get-up and swap-out animations.
    /// </summary>
    public virtual void Swap() {
        if (!isDead) {
            character.movement.EndDash();
            EndCharge();
            EndGrab();
            DropItem();

            downTimer = 0f;
            character.movement.StopContinuousMovement();

            animationController.TriggerGetUp();
            animationController.TriggerSwapOut();
        }
    }

    protected void CheckAttackHitValuesRemarks(AttackHitValues attackHitValues) {
    }

    protected virtual void UpdateAttackCounterTimer() {
        if (attackCounterTimer > 0) {
            attackCounterTimer -= Time.deltaTime;

            if (attackCounterTimer <= 0) {
                BreakAttackCounter();
            }
        }
    }

    protected void BreakAttackCounter() {
        attackCounter = 0;
        attackCounterTimer = 0;
    }

    /// <summary>
    /// Wraps to 0 at maxAttackCounter: with a maximum of 3, setting 3 gives 0. Each call restarts
    /// the combo window; when that window lapses, UpdateAttackCounterTimer resets the counter to 0.
    /// </summary>
    protected void SetAttackCounter(int newCounter) {
        attackCounter = newCounter;

        if (attackCounter >= battleStats.maxAttackCounter) {
            attackCounter = 0;
        }

        attackCounterTimer = GlobalSettings.comboMaxTime;
    }

    #endregion

    public virtual void FaceTransform(Transform target) {
        character.FaceDestination(target.position);
    }

    /// <summary>
    /// An unflipped character faces right.
    /// </summary>
    public Direction2D GetFacingDirection() {
        Direction2D direction = Direction2D.RIGHT;


        if (character.isFlipped) {
            direction = Direction2D.LEFT;
        }


        return direction;
    }
}
