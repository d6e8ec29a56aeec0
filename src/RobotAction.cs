/*
 * Enemy action with a limited, invulnerable special. Each use spends one count, the attack timer
 * and invulnerability take the full clip length, and EndSpecial is scheduled after the (0, 2)
 * length.
 */
using UnityEngine;

public class RobotAction : EnemyAction {

    public override bool CanUseSpecialAttack() {
        if (specialAttackCount > 0) {
            return base.CanUseSpecialAttack();
        }
        return false;
    }

    public override void StartSpecial() {
        ReduceSpecialAttackCount();
        ResetEndSpecial();
        attackTimer = specialAttackAnimation.GetModifiedLength();
        SetInvulnerableTimer(attackTimer);
        base.StartSpecial();
    }

    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        // A hit during the special cancels the scheduled end and ends the special immediately,
        // before normal hit handling.
        if (IsInvoking("EndSpecial")) {
            CancelInvoke("EndSpecial");
            EndSpecial();
        }

        base.OnBeingHit(source, onHitEffect);
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.specialAttackAnimation.GetModifiedLength( 0, 2);
        Invoke("EndSpecial", animationLength);
    }
}
