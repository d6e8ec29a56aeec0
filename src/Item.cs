/*
 * Base for items that can be carried and dropped. Each OnAttack costs one durability. Dropping
 * moves and reactivates the object and plays the drop or destroy animation depending on durability
 * left, and CheckItemDurability destroys a spent item. GetItems collects the pickable items with
 * durability left inside an attack's hit box.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    public AttackHitValues hitValues;
    public Sprite[] sprites;
    public bool pickable = true;
    public float durability = 20;
    public Animator animator;

    public virtual void OnAttack(float multiplier)
    {
        durability--;
    }

    public virtual void OnItemDropped(Vector3 dropBasePosition)
    {
        transform.position = dropBasePosition;
        gameObject.SetActive(true);
        if (durability > 0)
        {
            animator.SetTrigger("drop item");
        }
        else
        {
            animator.SetTrigger("destroy item");
        }
    }

    public void CheckItemDurability()
    {
        if(durability <= 0)
        {
            DestroyItem();
        }
    }

    public void DestroyItem()
    {
        Destroy(this.gameObject);
    }

    public static Item[] GetItems(AttackHitValues hitValues, Character caster)
    {
        // The set keeps an item once even when several of its colliders are hit; the result
        // follows the set's order.
        HashSet<Item> itemSet = new HashSet<Item>();

        Vector2 hitPos = hitValues.GetWorldOrigin(caster.transform.position, caster.isFlipped);
        RaycastHit2D[] raycastHit2DArray = new RaycastHit2D[0];

        // A distance of zero makes the cast return whatever overlaps the box at hitPos, so the
        // direction does not matter.
        raycastHit2DArray = Physics2D.BoxCastAll(hitPos, hitValues.attackHitSize, 0f, Vector2.up, 0f);

        for (int i = 0; i < raycastHit2DArray.Length; i++)
        {
            Item item = raycastHit2DArray[i].transform.GetComponent<Item>();
            if (item != null)
            {
                if (item.durability > 0)
                {
                    if (item.pickable)
                    {
                        itemSet.Add(item);
                    }
                }
            }
        }

        Item[] itemArr = new Item[itemSet.Count];

        itemSet.CopyTo(itemArr);

        return itemArr;
    }
}
