/*
 * A breakable that activates after activationTime seconds unless broken first. Breaking, or
 * activating (which also turns on particleSystem), fires an animator trigger and turns off this
 * component and its collider. A player pupa also starts blinking blinkingDuration seconds before
 * activation. OnExplode either damages and knocks up the hitboxes gathered in the trigger, using
 * the parent character's GetDamage(200), or, for a non-player pupa, spawns pupaCharacter here
 * playing its down and get-up animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pupa : Breakable
{
    public bool isPlayerPupa = false;
    public Character pupaCharacter;
    public BezeirCurve knockUpCurve;
    public GameObject explosion;

    public Character parentCharacter;

    public float activationTime = 5;
    public float blinkingDuration = 1f;

    public List<string> collisionTags = new List<string>();
    public List<HitBox> collidedHitboxes = new List<HitBox>();

    private void Start()
    {
        Invoke("Activate", activationTime);
        if (isPlayerPupa)
        {
            // With the defaults, activation comes at 5 s and blinking at 4 s.
            Invoke("StartBlink", activationTime - blinkingDuration);
        }
    }

    public override void OnBreak()
    {
        // Cancelling keeps a broken pupa from activating later.
        CancelInvoke("Activate");
        animator.SetTrigger("break");

        Disable();
    }

    void Activate()
    {
        // Activation does nothing once hitCounts is zero or below.
        if(hitCounts <= 0)
        {
            return;
        }
        animator.SetTrigger("activate");
        particleSystem.SetActive(true);

        Disable();
    }

    void StartBlink()
    {
        animator.SetTrigger("blink");
    }

    void Disable()
    {
        this.enabled = false;
        GetComponent<Collider2D>().enabled = false;
    }

    public void OnExplode()
    {
        if (isPlayerPupa)
        {
            DealDamageToCollided();
        }
        else
        {
            CreatePupaCharacter();
        }
    }

    void CreatePupaCharacter()
    {
        Character c = Instantiate(pupaCharacter);
        c.SetNewPosition(transform.position);
        c.action.animationController.TriggerDown();
        c.action.animationController.TriggerGetUp();
        // The spawned character is invulnerable for as long as its get-up clip runs.
        c.action.SetInvulnerableTimer(c.action.actionClips.getUpClip.length);
    }

    void DealDamageToCollided()
    {
        int dmg = parentCharacter.GetDamage(200);

        foreach(HitBox c in collidedHitboxes)
        {
            if(c.ReceiveDamage(dmg, parentCharacter, transform))
            {
                // A hitbox without a character still takes the damage but is not knocked up.
                if (c.character != null)
                {
                    c.character.action.KnockUp(knockUpCurve);
                }
            }
        }

        explosion.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (collisionTags.IndexOf(other.tag) != -1)
        {
            HitBox otherHitBox = other.gameObject.GetComponentInChildren<HitBox>();
            if (otherHitBox != null)
            {
                TryAddCollidedHitBox(otherHitBox);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Trigger messages still reach a disabled component, so exits are ignored after Disable,
        // keeping the hitboxes gathered at that moment for OnExplode.
        if (!enabled)
        {
            return;
        }
        if (collisionTags.IndexOf(other.tag) != -1)
        {
            HitBox otherHitBox = other.gameObject.GetComponentInChildren<HitBox>();
            if (otherHitBox != null)
            {
                TryRemoveCollidedHitBox(otherHitBox);
            }
        }
    }

    void TryAddCollidedHitBox(HitBox hitBox)
    {
        int otherHitBoxId = collidedHitboxes.IndexOf(hitBox);
        if (otherHitBoxId == -1)
        {
            collidedHitboxes.Add(hitBox);
        }
    }

    void TryRemoveCollidedHitBox(HitBox hitBox)
    {
        int otherHitBoxId = collidedHitboxes.IndexOf(hitBox);
        if (otherHitBoxId != -1)
        {
            collidedHitboxes.Remove(hitBox);
        }
    }
}
