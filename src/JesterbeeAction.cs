/*
 * Player action whose special is a speed burst. StartSpecial swaps the character's running speed
 * for the special's movement speed, grants invulnerability and schedules EndSpecial, which
 * restores the saved speed. While burstDuration is positive, dash, attack, jump, jump attack and
 * charge are refused. LayPupa spawns and activates a pupa just below the character.
 */
using UnityEngine;

public class JesterbeeAction : PlayerAction {
    public Pupa pupa;
    
    [Sirenix.OdinInspector.TabGroup("Animations")]
    public MultiAnimationClipModifier mClipSpecialAttack;


    /// <summary>
    /// Set in StartSpecial and never counted down, so the Can* checks keep refusing actions until
    /// EndSpecial resets it to 0.
    /// </summary>
    private float burstDuration;
    public ContinuousMovementData specialAttackMovementData;

    private float originalRunningSpeed;

    public void LayPupa() { 
        Pupa  newPupa = Instantiate(pupa);
        newPupa.transform.position = transform.position + Vector3.down * 0.05f;
        newPupa.gameObject.SetActive(true);
    }

    public override void StartSpecial() {
        // Saved before it is overwritten so that EndSpecial can put it back.
        originalRunningSpeed = this.character.movement.runningSpeed;
        this.character.movement.runningSpeed = specialAttackMovementData.speed;
        ResetEndSpecial();
        // attackTimer covers only the (0, 1) length, while invulnerability and the burst gating
        // use the full modified length.
        attackTimer = mClipSpecialAttack.GetModifiedLength(0,1);
        burstDuration = mClipSpecialAttack.GetModifiedLength();
        SetInvulnerableTimer(burstDuration);
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.mClipSpecialAttack.GetModifiedLength();
        Invoke("EndSpecial", animationLength);
    }

    public override void EndSpecial() {
        burstDuration = 0;
        this.character.movement.runningSpeed = originalRunningSpeed;
        base.EndSpecial();
    }

    public override bool CanDash() {
        if (burstDuration > 0) {
            return false;
        }
        return base.CanDash();
    }

    public override bool CanAttack() {
        if (burstDuration > 0) {
            return false;
        }

        return base.CanAttack();
    }

    public override bool CanJump() {
        if (burstDuration > 0) {
            return false;
        }

        return base.CanJump();
    }

    public override bool CanJumpAttack() {
        if (burstDuration > 0) {
            return false;
        }

        return base.CanJumpAttack();
    }

    public override bool CanCharge() {
        if (burstDuration > 0) {
            return false;
        }

        return base.CanCharge();
    }
}
