/*
 * Enemy action with a limited number of invulnerable specials and with punch projectiles.
 * StartSpecial spends one use, times the attack and invulnerability from the full clip and
 * schedules EndSpecial after the (0, 2) length. A hit before then ends the special at once.
 */
using UnityEngine;

public class MayorEnemyAction : EnemyAction {
  
    public override bool CanUseSpecialAttack() {
        // With no uses left, the special is refused without consulting the base check.
        if (specialAttackCount > 0) {
            return base.CanUseSpecialAttack();
        }
        return false;
    }

    public override void StartSpecial() {
        ReduceSpecialAttackCount();
        ResetEndSpecial();
        attackTimer = specialAttackAnimation.GetModifiedLength( );
        SetInvulnerableTimer(attackTimer);
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.specialAttackAnimation.GetModifiedLength(0, 2);
        Invoke("EndSpecial", animationLength);
    }

    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        if (IsInvoking("EndSpecial")) {
            CancelInvoke("EndSpecial");
            EndSpecial();
        }

        base.OnBeingHit(source, onHitEffect);
    }

    public SecondHandSmoke[] punches;
    public void InstantiatePunch(MayorPunchType punchType) {
        // punches is indexed by the enum value, so its order must follow MayorPunchType.
        SecondHandSmoke newObject = Instantiate(punches[(int) punchType]);
        Direction2D newDirection = character.GetFacingDirection();
        newObject.casterCharacter = this.character;
        ThrownObject.TryThrow(newObject.gameObject, newDirection, character, this.character.hitBox);
    }
}
