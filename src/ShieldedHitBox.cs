using UnityEngine;

public class ShieldedHitBox : HitBox {

    public ShieldedAction shieldedAction;
    public bool isReceivedAttackDirect;

    public override bool ReceiveDamage(int damage, Character sourceCharacter, Transform sourceTransform,
        bool canBeBlocked = true, OnHitEffect onHitEffect = null, float effectiveUp = 0, float weakDown = 0) {

        if (!character.CanBeHit()) {
            isReceivedAttackDirect = false;
            return false;
        }

        // Blocked only when the attack can be blocked, the source is on the facing side, the shield
        // is held and the enemy is grounded; unblockable hits, hits from behind, airborne hits and
        // hits with no source character take the normal path.
        if (canBeBlocked && sourceCharacter != null && IsInFront(sourceCharacter.transform.position) &&
            shieldedAction.hasShield &&
            !character.movement.isAirborne) {
            isReceivedAttackDirect = false;
            shieldedAction.OnShieldBeingHit();
            // Returns true, so the attacker still counts a blocked hit as landed.
            return true;
        }

        isReceivedAttackDirect = true;
        return base.ReceiveDamage(damage, sourceCharacter, sourceTransform, canBeBlocked, onHitEffect, effectiveUp, weakDown);
    }
    
    public bool IsInFront(Vector3 position) {
        // When flipped, the front is the left (smaller x); otherwise the right. Equal x counts as
        // behind.
        if (character.isFlipped) {
            if (position.x < transform.position.x) {
                return true;
            }
        } else {
            if (position.x > transform.position.x) {
                return true;
            }
        }
        return false;
    }
    
}
