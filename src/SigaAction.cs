/*
 * Enemy action that starts each attack from a random clip index and never uses a special.
 */
using UnityEngine;

public class SigaAction : EnemyAction {
   public override void Attack() {
        attackCounter = Random.Range(0, actionClips.attackClips.Length);
        base.Attack();
    }

    public override bool CanUseSpecialAttack() {
        return false;
    }
}
