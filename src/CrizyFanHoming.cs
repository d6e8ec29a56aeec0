/*
 * A homing projectile that damages characters while they overlap its trigger. Each Update copies
 * the target's position into targetPosition before RotateToTarget steers the direction, then
 * counts timeToLive down and destroys the object at zero. Characters with a tag in collidingTags
 * are tracked between trigger enter and exit. DealDamage repeats every hitInterval seconds from
 * Start, hits each tracked one, and knocks it up when knocksUp is set. Unlike the accelerated
 * variant, no combo is registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrizyFanHoming : HomingProjectile
{
    public Character casterCharacter;
    public Transform target;
    public int power = 30;

    public List<string> collidingTags;
    public List<Character> collidedCharacters;
    public float hitInterval = .5f;

    public bool knocksUp;
    public BezeirCurve knockUpCurve;

    public float timeToLive = 10f;

    float timer;
    // Start is called before the first frame update
    void Start()
    {
        timer = timeToLive;
        collidedCharacters = new List<Character>();
        InvokeRepeating("DealDamage", 0, hitInterval);
        SetScale();
    }

    // Update is called once per frame
    void Update()
    {
        // target must be assigned before the first Update; its position is read first so this
        // frame's steering aims at where it is now.
        SetTargetPosition();
        RotateToTarget();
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

    void SetTargetPosition()
    {
        targetPosition = target.position;
    }

    /// <summary>
    /// The sprite is mirrored from the direction at Start only; later turns toward the target do
    /// not flip it.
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
        int dmg = casterCharacter.GetDamage(power);

        for (int i = 0; i < collidedCharacters.Count; i++)
        {
            if (collidedCharacters[i].hitBox.ReceiveDamage(dmg, casterCharacter, this.transform, true))
            {
                if (knocksUp)
                {
                    collidedCharacters[i].action.KnockUp(knockUpCurve);
                }
            }
        }
    }
}
