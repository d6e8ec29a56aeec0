/*
 * Enemy action whose special either lays a pupa through a charge or performs an invulnerable spin.
 * Each special spends one use. The pupa branch runs only while fewer TankyAction objects exist
 * than tankyLimitCount and the spin cooldown is still running, so a spin comes first and comes
 * again once the cooldown lapses. Being hit cancels any pending EndSpecial or EndCharge.
 */
using UnityEngine;

public class JesterbeeEnemyAction : EnemyAction {


    public Pupa pupa;

    /// <summary>
    /// Counts down on every ImportantUpdate with no floor. StartSpinAttack resets it to
    /// spinAttackCooldown, and a positive value allows a pupa to be laid.
    /// </summary>
    public float lastSpinAttackTimer;
    
    public int tankyLimitCount = 3;
    public float spinAttackCooldown = 30f;

    public override void ImportantUpdate() {
        base.ImportantUpdate();

        ReduceLastSpintAttackTimer();
    }

    private void ReduceLastSpintAttackTimer() {
        lastSpinAttackTimer -= Time.deltaTime;
    }

    public void LayPupa() { 
        Pupa  newPupa = Instantiate(pupa);
        newPupa.transform.position = transform.position + Vector3.down * 0.05f;
        newPupa.gameObject.SetActive(true);
    }

    public override bool CanUseSpecialAttack() {
        if (specialAttackCount > 0) {
            return base.CanUseSpecialAttack();
        }
        return false;
    }

    public override void StartSpecial() {
        ReduceSpecialAttackCount();
        if (CanLayPupa()) {
            StartCharge();
        } else {
            StartSpinAttack();
        }
    }

    private bool CanLayPupa() {
        // Example: with the default limit of 3, two TankyAction objects and 12 seconds left on the
        // timer, a pupa is laid; at 0 seconds or with three objects, the spin runs instead.
        if (FindObjectsOfType<TankyAction>().Length < this.tankyLimitCount && lastSpinAttackTimer > 0f) {
            return true;
        }
        
        return false;
    }

    public override void StartCharge() {
        attackTimer = 1f;
        animationController.StartCharge();
        isCharging = true;
        Invoke("EndCharge", 1f);
    }

    public override void EndCharge() {
        // The flag check turns the delayed call into a no-op once OnBeingHit has already cleared
        // the charge.
        if (!isCharging) {
            return;
        }

        isCharging = false;
        animationController.EndCharge();
        ChargeAttack();
    }

    public override void ChargeAttack() {
        attackTimer = actionClips.chargeAttackClip.length;
        animationController.TriggerChargeAttack();
    }

    private void StartSpinAttack() {
        lastSpinAttackTimer = spinAttackCooldown;
        ResetEndSpecial();
        attackTimer = specialAttackAnimation.GetModifiedLength();
        SetInvulnerableTimer(attackTimer);
        base.StartSpecial();
    }

    private void ResetEndSpecial() {
        CancelInvoke("EndSpecial");
        float animationLength = this.specialAttackAnimation.GetModifiedLength( 0, 2);
        Invoke("EndSpecial", animationLength);
    }

    public override void OnBeingHit(Transform source, OnHitEffect onHitEffect = null) {
        if (IsInvoking("EndSpecial")) {
            CancelInvoke("EndSpecial");
            EndSpecial();
        }

        if (IsInvoking("EndCharge")) {
            CancelInvoke("EndCharge");
            isCharging = false;
            animationController.EndCharge();
        }
        
        base.OnBeingHit(source, onHitEffect);
    }

    public override void OnDeath() {
        // Killing this enemy also kills every other enemy before the base death handling runs.
        GameManager.KillAllEnemies();
        base.OnDeath();
    }
}
