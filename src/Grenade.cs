/*
 * An item that gathers characters tagged Player or Enemy while they overlap its trigger. Activate
 * only fires the animator's activate trigger. ActivateAttack gives each gathered character damage
 * worth GetDamage(150) from the thrower, and knocks up those for which ReceiveDamage returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grenade : Item
{
    public Character throwerCharacter;
    public BezeirCurve knockUpCurve;

    public List<Character> collidedCharacterList = new List<Character>();

    public bool active;

    public void Activate()
    {
        animator.SetTrigger("activate");
    }

    public void ActivateAttack(AttackHitValues hitvalues)
    {
        int dmg = throwerCharacter.GetDamage(150);
        // Damage is computed once and shared by every gathered character.
        foreach (Character c in collidedCharacterList)
        {
            if (c.hitBox.ReceiveDamage(dmg, throwerCharacter, transform))
            {
                c.action
                    .KnockUp
                    (knockUpCurve);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" || other.tag == "Enemy")
        {
            // Resolved from the parent, so a collider on a child object still maps to its
            // character.
            Character otherCharacter = other.GetComponentInParent<Character>();
            if(otherCharacter != null)
            {
                TryAddToCollidedCharacterList(otherCharacter);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player" || other.tag == "Enemy")
        {
            Character otherCharacter = other.GetComponentInParent<Character>();
            if (otherCharacter != null)
            {
                TryRemoveToCollidedCharacterList(otherCharacter);
            }
        }
    }

    /// <summary>
    /// Skips a character already in the list, so one with several colliders is damaged once per
    /// attack.
    /// </summary>
    private void TryAddToCollidedCharacterList(Character newCharacter)
    {
        int characterId = collidedCharacterList.IndexOf(newCharacter);
        if (characterId == -1)
        {
            collidedCharacterList.Add(newCharacter);
        }
    }

    private void TryRemoveToCollidedCharacterList(Character character)
    {
        int characterId = collidedCharacterList.IndexOf(character);
        if (characterId != -1)
        {
            collidedCharacterList.Remove(character);
        }
    }
}
