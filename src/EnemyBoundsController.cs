/*
 * Narrows the base clamping for enemies: none once dead, otherwise only while airborne or down.
 */
using UnityEngine;

public class EnemyBoundsController : CharacterBoundsController
{
    public Enemy enemy;

    public override void ClampToArea()
    {
        if (enemy.action.isDead )
        {
            return;
        }

        if (enemy.movement.isAirborne || enemy.action.isDown)
        {
            base.ClampToArea();
        }        
    }
}
