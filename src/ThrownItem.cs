/*
 * An item in flight. Each throw replays its throw animation. Its first hit costs one durability,
 * reverses its direction and cuts the remaining flight to at most 0.1 s, after which it hits
 * nothing more that throw.
 */
using UnityEngine;

public class ThrownItem : ThrownObject
{
    public bool collided;
    public bool canCollide = true;

    /// <summary>
    /// Needs an Item on the same object; it is looked up on every use.
    /// </summary>
    Item item => GetComponent<Item>();

    protected override void ResetValues()
    {
        base.ResetValues();
        item.animator.SetTrigger("throw item");
        collided = false;
    }

    public override void DetectThrowCollision()
    {
        if (!collided && canCollide)
        {
            base.DetectThrowCollision();
        }
    }

    protected override void Hit(HitBox hitbox)
    {
        base.Hit(hitbox);
        item.OnAttack(1);
        if (direction == Direction2D.LEFT)
        {
            direction = Direction2D.RIGHT;
        }
        else
        {
            direction = Direction2D.LEFT;
        }
        if (throwTimer > .1f)
        {
            throwTimer = .1f;
        }
        collided = true;
        enabled = true;
    }
}
