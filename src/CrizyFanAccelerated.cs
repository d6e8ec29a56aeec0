/*
 * An accelerating projectile that damages characters while they overlap its trigger. Characters
 * whose tag is in collidingTags are added on enter and removed on exit. DealDamage repeats every
 * hitInterval seconds from Start and hits each of them with damage from the caster. Each hit that
 * lands registers a combo and, when knocksUp is set, knocks the character up. Update counts
 * timeToLive down and destroys the object when it runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrizyFanAccelerated : AcceleratedProjectile
{
    public Character casterCharacter;
    public int power = 30;

    public List<string> collidingTags;
    public List<Character> collidedCharacters;
    public float hitInterval = .5f;

    public bool knocksUp;
    public BezeirCurve knockUpCurve;

    public float timeToLive = 10f;

    /// <summary>
    /// Seconds left before OnEnd; the countdown only runs while this is positive, so OnEnd fires at
    /// most once and a timeToLive of zero or less never triggers it.
    /// </summary>
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        timer = timeToLive;
        // Started empty on each Start, so any list set in the Inspector is replaced.
        collidedCharacters = new List<Character>();
        InvokeRepeating("DealDamage", 0, hitInterval);
        SetScale();
    }

    // Update is called once per frame
    void Update()
    {
        ReduceTimeToLive();
    }

    void ReduceTimeToLive()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                OnEnd();
            }
        }
    }

    /// <summary>
    /// Mirrors the sprite when launched left; checked only once, at Start.
    /// </summary>
    void SetScale()
    {
        float scale = 1;
        if (direction.x < 0)
        {
            scale = -1;
        }
        transform.localScale = new Vector3(scale, 1, 1);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log(other.name);
        Character character = other.GetComponent<Character>();
        if (character == null)
        {
            return;
        }
        if (collidingTags.IndexOf(character.tag) == -1)
        {
            return;
        }
        TryAddCharacter(character);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Character character = other.GetComponent<Character>();
        if (character == null)
        {
            return;
        }
        TryRemoveCharacter(character);
    }

    void OnEnd()
    {
        Destroy(gameObject);
    }

    void TryAddCharacter(Character c)
    {
        if (collidedCharacters.IndexOf(c) == -1)
        {
            collidedCharacters.Add(c);
        }
    }

    void TryRemoveCharacter(Character c)
    {
        collidedCharacters.Remove(c);
    }

    void DealDamage()
    {
        // Damage is computed once per tick and shared by every overlapping character.
        int dmg = casterCharacter.GetDamage(power);

        for (int i = 0; i < collidedCharacters.Count; i++)
        {
            if (collidedCharacters[i].hitBox.ReceiveDamage(dmg, casterCharacter, this.transform, true))
            {
                ComboManager.RegisterCombo();
                if (knocksUp)
                {
                    collidedCharacters[i].action.KnockUp(knockUpCurve);
                }
            }
        }
    }
}
