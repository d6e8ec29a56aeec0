/*
 * An enemy with two special moves that share specialAttackCount. When a charge remains and the
 * target is inside the charge attack's area, Attack starts a half-second wind-up whose release
 * plays the charge attack. Otherwise it falls back to the basic attack. StartSpecial spends a
 * charge and plays the special animation, with its end scheduled by Invoke. LaunchFan and
 * CreateTwister spawn a homing projectile one unit in front of the enemy and give it
 * EnemyController's current target.
 */
using UnityEngine;

public class CrizyEnemyAction : EnemyAction
{
    public CrizyFanHoming crizyFan;
    public CrizyFanHoming twister;
    public AttackHitValues chargeAttackHitValues;

    public void LaunchFan() {
        InstantiateCrizyFan(crizyFan);
    }

    public void CreateTwister() {
        InstantiateCrizyFan(twister);
    }

    /// <summary>
    /// Adds the need for a remaining charge to the base state checks.
    /// </summary>
    public override bool CanUseSpecialAttack() {
        if (specialAttackCount > 0) {
            return base.CanUseSpecialAttack();
        }

        return false;
    }

    public override void StartSpecial() {
        ReduceSpecialAttackCount();
        ThrowTwister();
    }

    public override void Attack() {
        EnemyController controller = GetComponent<EnemyController>();

        if (controller == null || controller.targetCharacter == null) { return; }

        if (CanUseSpecialAttack() && IsInChargeRange(controller.targetCharacter)) {
            ReduceSpecialAttackCount();
            ThrowFan();
        } else {
            base.Attack();
        }
    }

    /// <summary>
    /// While a charge is available, the charge area also counts as attack range.
    /// </summary>
    public override bool IsInAttackRange(Character target) {
        bool canDoCharge = IsInChargeRange(target) && CanUseSpecialAttack(); 
        return base.IsInAttackRange(target) || canDoCharge;
    }

    bool IsInChargeRange(Character target) {
        bool isInRange = false;
        HitBox[] boxes = HitBox.GetHitBoxes(chargeAttackHitValues, character, false, true, true);

        if (HitBox.Contains<Character>(boxes, target)) {
            isInRange = true;
        }

        return isInRange;
    }

    void ThrowFan() {
        // Holds the attack state for the 0.5-second wind-up and schedules EndCharge to release it
        // then.
        attackTimer = .5f;
        animationController.StartCharge();
        isCharging = true;
        Invoke("EndCharge", .5f);
    }

    public override void EndCharge() {
        // Not charging means nothing to release, so calls from flinching or attacking while idle
        // return here.
        if (!isCharging) { return; }

        isCharging = false;
        animationController.EndCharge();

        // Called while the release is still pending, it is an interrupt (a hit, knock-up, down
        // or death), which cancels the fan.
        if (IsInvoking("EndCharge")) {
            CancelInvoke("EndCharge");
            return;
        }

        // Reached from the scheduled call, once the wind-up has run its full length.
        ChargeAttack();
    }

    public override void ChargeAttack() {
        attackTimer = actionClips.chargeAttackClip.length;
        animationController.TriggerChargeAttack();
    }

    void ThrowTwister() {
        ResetEndSpecial();
        attackTimer = specialAttackAnimation.GetModifiedLength();
        base.StartSpecial();
    }

    /// <summary>
    /// Replaces any pending EndSpecial, so repeated specials end on the latest schedule, timed by
    /// GetModifiedLength(0, 2).
    /// </summary>
    void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float finalFrameLength = specialAttackAnimation.GetModifiedLength(0, 2);
        Invoke("EndSpecial", finalFrameLength);
    }

    void InstantiateCrizyFan(CrizyFanHoming fan) {
        EnemyController controller = GetComponent<EnemyController>();

        // Without a controller or a target, no projectile is spawned, since the projectile is
        // aimed at that target.
        if (controller == null || controller.targetCharacter == null) { return; }

        // 1 when facing right and -1 when flipped. The projectile starts one unit ahead and
        // launches horizontally in that direction.
        float dir = 1f;

        if (character.isFlipped) {
            dir = -1f;
        }

        CrizyFanHoming newFan = Instantiate<CrizyFanHoming>(fan);
        newFan.transform.position = transform.position + (Vector3.right * dir);
        newFan.target = controller.targetCharacter.transform;
        newFan.casterCharacter = character;
        newFan.Launch(Vector2.right * dir);
    }
}
