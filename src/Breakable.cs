/*
 * Counts down player hits on an object, playing a hit animation for each hit. When the count
 * reaches zero it instead plays a break animation, turns on particles, shuts off its collider and
 * script, and drops an optional item.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Breakable : HitBox
{
    public GameObject particleSystem;
    public Item dropItem;
    public Animator animator;
    public int hitCounts = 5;


    public override bool ReceiveDamage(int damage, Character sourceCharacter, Transform sourceTransform, bool canBeBlocked = true, OnHitEffect onHitEffect = null, float effectiveUp = 0, float weakDown = 0)
    {
        Player player = sourceCharacter.GetComponent<Player>();
        // Only hits whose source character has a Player component count; other hits return false
        // and leave the count unchanged.
        if (player == null)
        {
            return false;
        }
        // With the default of 5, hits one to four call OnHit and the fifth brings the count to 0
        // and breaks it; the damage amount is ignored.
        hitCounts--;
        if (hitCounts <= 0)
        {
            OnBreak();
        }
        else
        {
            OnHit();
        }
        ShowDamage(1, 0, false);
        return true;
    }

    public void OnHit()
    {
        animator.SetTrigger("hit");
    }

    public virtual void OnBreak()
    {
        animator.SetTrigger("break");
        particleSystem.SetActive(true);
        // Turning off the collider keeps further hits from reaching the broken object.
        GetComponent<Collider2D>().enabled = false;
        this.enabled = false; // disable script
        DropItem();
    }

    public void DropItem()
    {
        if (dropItem == null)
        {
            return;
        }
        Item item = Instantiate(dropItem, transform.position, dropItem.transform.rotation);
        item.OnItemDropped(transform.position);
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
