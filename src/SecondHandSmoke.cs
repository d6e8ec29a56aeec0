/*
 * A thrown attack that reappears at its caster on each throw. Its reset moves it to the caster's
 * position plus spawnOffset, mirrored when the caster is flipped, faces it along the throw
 * direction and shows it. Only hitboxes whose tag is in hitTags are hit. A landed hit knocks up a
 * living character when downsHit is set, and registers a combo when the caster has a Player
 * component. Unlike the base, ending a throw leaves it enabled and visible unless it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecondHandSmoke : ThrownObject
{
    public Character casterCharacter;
    public BezeirCurve knockUpCurve;
    public Vector2 spawnOffset;

    public List<string> hitTags;

    public bool downsHit = true;

    protected override void ResetValues()
    {
        base.ResetValues();
        SetStartPosition();
        SetFlipScale();
        gameObject.SetActive(true);
    }

    public void SetStartPosition()
    {
        Vector3 flippedSpawnOffset = spawnOffset;
        if (casterCharacter != null)
        {
            if (casterCharacter.isFlipped)
            {
                // An offset of (1, 0.5) becomes (-1, 0.5) for a flipped caster.
                flippedSpawnOffset = new Vector3(spawnOffset.x * -1, spawnOffset.y, 0);
            }
            transform.position = casterCharacter.transform.position + flippedSpawnOffset;
        }
    }

    public void ActivateAttack()
    {
    }

    protected override void Hit(HitBox hitbox)
    {
        // Damage and credit come from casterCharacter, while OnHit below goes to throwerCharacter.
        int dmg = casterCharacter.GetDamage(hitValues.powerPercentage);
        if (hitbox.ReceiveDamage(dmg, casterCharacter, transform, true, hitValues.onHitEffect))
        {
            if (hitbox.character == null)
            {
                return;
            }
            if (!hitbox.character.action.isDead && downsHit)
            {
                hitbox.character.action.KnockUp(knockUpCurve);
            }
            if (casterCharacter.GetComponent<Player>() != null)
            {
                ComboManager.RegisterCombo();
            }
        }
    }

    public override void DetectThrowCollision()
    {
        bool isOnLeftSide = false;
        if (direction == Direction2D.LEFT)
        {
            isOnLeftSide = true;
        }
        HitBox[] hitBoxes = HitBox.GetHitBoxes(hitValues, transform, isOnLeftSide, false, false);

        bool hasHit = false;
        for (int i = 0; i < hitBoxes.Length; i++)
        {
            // Filtered hitboxes are never added to the collided set, so they are checked again
            // each frame.
            if (!hitTags.Contains(hitBoxes[i].tag))
            {
                continue;
            }

            if (collidedHitBoxes.Add(hitBoxes[i]))
            {
                hasHit = true;
                Hit(hitBoxes[i]);
                if (!hitValues.isAOE)
                {
                    break;
                }
            }
        }

        if (hasHit)
        {
            if (throwerCharacter != null)
            {
                throwerCharacter.action.OnHit(hitValues.IsItemType());
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        enabled = false;
        if (destroyOnEnd)
        {
            Destroy(gameObject);
        }
    }

    protected override void OnEnd()
    {
        if (destroyOnEnd)
        {
            Destroy(gameObject);
        }
    }
}
