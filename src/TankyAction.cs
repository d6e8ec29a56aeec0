/*
 * Enemy action that runs its own update and becomes sturdy during its special, with sturdyLevel 2
 * for the clip length. Sturdiness blocks grabs, non-absolute knock-ups and downs, and turning. Its
 * hits strike both players and enemies, skip the Jesterbee enemy and knock up every struck
 * character that has an action.
 */
using UnityEngine;

public class TankyAction : EnemyAction {

    public AnimationClip blockClip;

    private void Update() {
        ImportantUpdate();
        CheckSpecialAttackCount();
        CheckSturdyDuration();
    }

    public override bool CanBeGrabbed() {
        bool canBeGrabbed = this.sturdyLevel == 0;
        return canBeGrabbed;
    }

    public override void DoAttack(AttackHitValues attackHitValues) {
        HitBox[] hitBoxes = HitBox.GetHitBoxes(attackHitValues, this.character, false, true, false);
        HitBox[] hitBoxesWithLayerTags = HitBox.GetHitBoxesWithParentTags(new string[] {"Player", "Enemy"}, hitBoxes, new []{this.character.hitBox});
        int powerDamage = this.character.GetDamage(attackHitValues.powerPercentage);
        HitTargets(hitBoxesWithLayerTags, powerDamage, attackHitValues, true);
    }

    public override bool TryHit(HitBox hitbox, int damage, AttackHitValues hitValues, bool canBeBlocked = true) {

        if (hitbox.character != null && hitbox.character.action) {
            // The check matches JesterbeeEnemyAction by exact type, so a subclass would still be
            // hit.
            System.Type type = hitbox.character.action.GetType();
            
            if (type == typeof(JesterbeeEnemyAction)) {
                Debug.Log("Jesterbee immune");
                return false;
            }
        }
      
        bool returns = base.TryHit(hitbox, damage, hitValues, canBeBlocked);
        // The knock-up is applied even when base TryHit reports no damage.
        if (hitbox.character != null && hitbox.character.action) {
            hitbox.character.action.KnockUp(this.knockUpCurve);
        }
        return returns;
    }

    public BezeirCurve knockUpCurve;
    public float sturdyDuration = 0;

    /// <summary>
    /// Counts down every frame; on reaching zero, both the duration and sturdyLevel return to 0.
    /// </summary>
    private void CheckSturdyDuration() {
        if (sturdyDuration > 0) {
            this.sturdyDuration -= Time.deltaTime;
            if (sturdyDuration <= 0) {
                sturdyDuration = 0;
                this.sturdyLevel = 0;
            }
        }
    }

    public override void StartSpecial() {
        ResetEndSpecial();
        attackTimer = specialAttackAnimation.GetModifiedLength();
        // Example: a 1.5 s clip gives 1.5 s of sturdiness, counted down in Update.
        this.sturdyDuration = attackTimer;
        this.sturdyLevel = 2;
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.specialAttackAnimation.GetModifiedLength( 0, 2);
        Invoke("EndSpecial", animationLength);
    }

    public override void KnockUp(BezeirCurve knockUpCurve, bool isAbsolute = false) {

        // isAbsolute bypasses sturdiness. A knock-up that is accepted during the special cancels
        // its scheduled end and the special itself.
        if (sturdyLevel > 1 && !isAbsolute) {
            return;
        }
        if (IsInvoking("EndSpecial")) {
            CancelInvoke("EndSpecial");
            this.CancelSpecial();
        }
        base.KnockUp(knockUpCurve, isAbsolute);
    }

    public override void Down(bool isAbsolute = false) {

        if (sturdyLevel > 1 && !isAbsolute) {
            return;
        }
        if (IsInvoking("EndSpecial")) {
            CancelInvoke("EndSpecial");
            this.CancelSpecial();
        }
        base.Down(isAbsolute);
    }

    public override void FaceTransform(Transform target) {
        // Turning is frozen while sturdyDuration is still running.
        if (sturdyDuration <= 0) {
            base.FaceTransform(target);
        }
    }
}
