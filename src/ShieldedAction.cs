/*
 * Enemy action that switches between a shielded and an unshielded body and routes all animation
 * through whichever is active. Its special is a shield lock that charges for shieldLockDuration
 * and ends early after enough hits. Blocked hits drain shieldStrength until the item drops, after
 * which the unshielded body takes over. While the shield is held, knock-ups are ignored unless hp
 * is zero.
 */
using UnityEngine;

public class ShieldedAction : EnemyAction {


    public Item shield;
    [Tooltip("Number of hits shield can take before being destroyed.")]
    public int shieldStrength = 5;
    public GameObject characterWithShield;
    public GameObject characterNoShield;

  
    /// <summary>
    /// The shield counts as held whenever the character has any item.
    /// </summary>
    public bool hasShield => character.hasItem;

    public int backAttacksToFlip = 2;

    /// <summary>
    /// Counted on every hit in OnBeingHit whatever the direction, and reset when a lock starts.
    /// </summary>
    private int receivedBackAttacks = 0; // received attacks from behind
    public OnHitEffect blockEffect;

    public float shieldLockDuration = 5f;

    public MultiAnimationClipModifier mChargeClip;

    /// <summary>
    /// Looked up on every access, so it follows whichever body SetActiveCharacter enabled.
    /// </summary>
    public AnimationController activeAnimationController {
        get {
            if (characterWithShield.activeSelf) {
                return characterWithShield.GetComponent<AnimationController>();
            } else {
                return characterNoShield.GetComponent<AnimationController>();
            }
        }
    }

    private void Start() {
        // Runs before the pick-up trigger, so that trigger goes to the body chosen by the shield
        // state.
        SetActiveCharacter();
        if (hasShield) {
            activeAnimationController.TriggerPickUp();
        }
    }

    private void SetActiveCharacter() {
        if (hasShield) {
            characterWithShield.SetActive(true);
            characterNoShield.SetActive(false);
        } else {
            characterWithShield.SetActive(false);
            characterNoShield.SetActive(true);
        }

        // Points the movement, action and knock-up controllers at the active body's animator, so
        // later calls animate the visible body.
        character.movement.animationController = this.activeAnimationController;
        animationController = this.activeAnimationController;
        knockUpController.animationController = this.activeAnimationController;
    }

    public override bool CanUseSpecialAttack() {

        if (!hasShield) {
            return false;
        }

        if (this.isCharging) {
            return false;
        }

        bool canUseSpecialAttack = false;
        
        if (base.CanUseSpecialAttack()) {
            canUseSpecialAttack = hasShield;
        }

        return canUseSpecialAttack;
    }

    public override void StartSpecial() {
        Debug.Log("LOCKING");
        this.StartChargeItem();
    }

    public override void StartChargeItem() {
        StartShieldLock();
    }

    private void StartShieldLock() {
        // attackTimer covers the charge clip, but the lock itself lasts shieldLockDuration, until
        // EndShieldLock runs.
        attackTimer = mChargeClip.GetModifiedLength() ;
        Debug.Log("WAITING " + attackTimer);
        receivedBackAttacks = 0;
        isCharging = true;
        activeAnimationController.StartCharge();
        Invoke("EndShieldLock", shieldLockDuration);
    }

    private void EndShieldLock() {
        // Cancelling here means that when OnBeingHit ends the lock early, no delayed end fires
        // later.
        CancelInvoke("EndShieldLock");
        Debug.Log("LOCK END!");
        isCharging = false;
        activeAnimationController.EndCharge();
    }

    public override void Attack() {
        character.movement.EndDash();
        if (hasShield) {
            attackTimer = actionClips.itemAttackClip.length;
        } else {
            attackTimer = actionClips.attackClips[0].length;
        }
        activeAnimationController.TriggerAttack();
    }
    
    

    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {

        receivedBackAttacks++;
        SetActiveCharacter();

        // Example: with backAttacksToFlip at 2, the second hit during a lock ends it and turns the
        // enemy toward the source; outside a lock, every hit turns it toward the source.
        if (isCharging && receivedBackAttacks >= backAttacksToFlip) {
            EndShieldLock();
            FaceTransform(source);
        }

        if (!isCharging) {
            FaceTransform(source);    
        } 

        knockUpController.OnInterrupted();

        Flinch();
    }

    public void OnShieldBeingHit() {
        if (!isAttacking && !character.movement.isAirborne) {
            activeAnimationController.SetFlinchVariation(0);
            activeAnimationController.TriggerFlinch();
        }

        Debug.Log("SHIELD HIT");
        // Example: the default strength of 5 drops the shield on the fifth blocked hit.
        shieldStrength--;
        character.item.durability = shieldStrength; // sync durability for ui to work.

        if (shieldStrength <= 0) {
            DropItem();
        }

        // Runs after the drop so the unshielded body appears on the breaking hit.
        SetActiveCharacter();

        if (blockEffect != null) {
            CreateOrOverrideOnHitEffect(blockEffect);
        }
    }

    public override void Flinch() {
        
        if (sturdyLevel > 0) {
            return;
        }

        if (character.movement.isAirborne) {
            return;
        }

        ResetAttackTimer();
        
        character.movement.EndDash();
        character.movement.EndJump();
        character.movement.EndDodgeRoll();
       
        flinchTimer = GlobalSettings.enemyFlinchingTime;
        activeAnimationController.SetFlinchVariation(1);
        activeAnimationController.TriggerFlinch();
    }

    public override void KnockUp(BezeirCurve knockUpCurve, bool isAbsolute = false) {

        // While the shield is held, a knock-up is ignored unless current hp is exactly 0.
        if (hasShield && enemy.hpVital.current != 0) {
            return;
        }
        
        base.KnockUp(knockUpCurve, isAbsolute);
    }

    public override void DropItem() {
        // Any charge is ended before the item check, so a call without an item still ends the
        // charge.
        EndCharge();

        if (!character.hasItem) {
            return;
        }
        Vector3 pos = this.transform.position;
        Section currentSection = Section.GetActiveSection();
        // The item is reparented to the active section when one exists, then released at this
        // position and its reference cleared.
        if (currentSection != null) {
            character.item.transform.parent = currentSection.transform;
        }

        character.item.OnItemDropped(pos);
        character.item = null;
    }

    public bool IsInFront(Vector3 position) {
        bool isInFront = true;
        return isInFront;
    }
}
