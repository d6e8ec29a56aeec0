/*
 * Enemy action whose attack hook only spawns a horizontal projectile; it never uses a special.
 */
using UnityEngine;

public class RangedEnemyAction : EnemyAction {
    public HorizontalProjectile horizontalProjectile;

    public override void Attack() {
        base.Attack();
    }

    public override void DoAttack(AttackHitValues attackHitValues) {
        InstantiateProjectile();
    }

    public void InstantiateProjectile() {
        Section currentSection = Section.GetActiveSection();
        HorizontalProjectile newProjectile = Instantiate(horizontalProjectile, transform.position, Quaternion.identity);
        // The projectile is parented to the active section when one exists, then takes this
        // character's flip and records it as the source.
        if (currentSection != null) {
            newProjectile.transform.parent = currentSection.transform;
        }
        newProjectile.isFlipped = this.character.isFlipped;
        newProjectile.sourceCharacter = this.character;
    }

    public override bool CanUseSpecialAttack() {
        return false;
    }
}
