/*
 * Moves an object sideways for throwDuration seconds after TryThrow and applies its attack along
 * the way. TryThrow sets the thrower and direction and calls ResetValues, which restarts
 * throwTimer and the collided set. Each unpaused Update moves one step left or right. Every step
 * first checks the attack area, hitting each new hitbox once per throw, then shortens the step
 * with a circle cast against obstacles. When the timer runs out, OnEnd disables the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrownObject : MonoBehaviour
{
    public Character throwerCharacter;
    public Direction2D direction;
    public AttackHitValues hitValues;

    /// <summary>
    /// Seconds left in the current throw; movement only happens while it is positive.
    /// </summary>
    protected float throwTimer;

    /// <summary>
    /// Radius and reach of the obstacle cast, set in Start to half the attack box width.
    /// </summary>
    public float halfWidth;

    protected HashSet<HitBox> collidedHitBoxes = new HashSet<HitBox>();

    public bool isObstacleColliding = true;
    public bool destroyOnEnd;

    public Character thrownCharacter => GetComponent<Character>();

    public float throwDuration = 1f;
    public float throwDistance = 1f;

    /// <summary>
    /// Units per second: throwDistance 3 over throwDuration 0.5 gives 6. The empty setter discards
    /// assignments.
    /// </summary>
    float speed { get => throwDistance / throwDuration; set { } }

    void Start()
    {
        halfWidth = hitValues.attackHitSize.x / 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        if (throwTimer > 0)
        {
            throwTimer -= Time.deltaTime;
            if (direction == Direction2D.LEFT)
            {
                MoveLeft();
            }
            else if (direction == Direction2D.RIGHT)
            {
                MoveRight();
            }
            // OnEnd runs on the frame the timer crosses zero, after that frame's step.
            if (throwTimer <= 0)
            {
                OnEnd();
            }
        }
    }

    protected virtual void ResetValues()
    {
        throwTimer = throwDuration;
        collidedHitBoxes = new HashSet<HitBox>();
        if (thrownCharacter != null)
        {
            // A thrown character never hits its own hitbox.
            collidedHitBoxes.Add(thrownCharacter.hitBox);
        }
    }

    void MoveLeft()
    {
        DetectThrowCollision();
        var nSpeed = speed * Time.deltaTime;
        if (isObstacleColliding)
        {
            nSpeed = Mathf.Clamp(nSpeed, 0, GetMaxMovement(Vector3.left));
        }
        transform.position += Vector3.left * nSpeed;
    }

    void MoveRight()
    {
        DetectThrowCollision();
        var nSpeed = speed * Time.deltaTime;
        if (isObstacleColliding)
        {
            nSpeed = Mathf.Clamp(nSpeed, 0, GetMaxMovement(Vector3.right));
        }
        transform.position += Vector3.right * nSpeed;
    }

    public virtual void DetectThrowCollision()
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
            // HashSet.Add returns false for a hitbox already hit this throw, so each is hit at
            // most once; a non-area attack stops after its first new hit.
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

    public float GetMaxMovement(Vector3 direction)
    {
        // Normalized so the 0.1 offset and the cast length are in world units.
        direction.Normalize();
        float collisionRadius = halfWidth;
        float fallbackReturn = collisionRadius;
        Vector2 circleOrigin = transform.position + direction * 0.1f;
        // With no obstacle the result is still halfWidth, so a step is never longer than halfWidth
        // while isObstacleColliding is set.
        RaycastHit2D hit = Physics2D.CircleCast(circleOrigin, collisionRadius, direction, collisionRadius, GlobalSettings.obstacleMask);
        if (hit)
        {
            if (!IsOverlapped(hit.point, hit.collider))
            {
                // Distance is measured from circleOrigin, 0.1 ahead of the object, to the circle's
                // centre at contact.
                fallbackReturn = Vector2.Distance(circleOrigin, hit.centroid);
            }
            else
            {
                // A contact point inside the hit collider means the circle already overlaps it, so
                // no movement is allowed.
                fallbackReturn = 0;
            }
        }
        return fallbackReturn;
    }

    bool IsOverlapped(Vector2 point, Collider2D collider)
    {
        if (collider == null)
        {
            return false;
        }
        if (collider.OverlapPoint(point))
        {
            return true;
        }
        return false;
    }

    protected virtual void Hit(HitBox hitbox)
    {
        // Requires throwerCharacter; damage is reported as coming from the thrower's transform,
        // not this object's.
        int dmg = throwerCharacter.GetDamage(hitValues.powerPercentage);
        hitbox.ReceiveDamage(dmg, throwerCharacter,
            throwerCharacter.transform, true, hitValues.onHitEffect);
    }

    /// <summary>
    /// Fields are set before ResetValues, and ResetValues runs before exemptedHitBox is added,
    /// because it replaces the collided set. Inactive objects are searched too: a SecondHandSmoke
    /// waits hidden between throws and its ResetValues shows it.
    /// </summary>
    public static bool TryThrow(GameObject nGameObject, Direction2D throwDirection, Character thrower, HitBox exemptedHitBox = null)
    {
        var throwObject = nGameObject.GetComponentInChildren<ThrownObject>(true);
        if (throwObject != null)
        {
            throwObject.throwerCharacter = thrower;
            throwObject.direction = throwDirection;
            throwObject.ResetValues();
            throwObject.enabled = true;
            if (throwObject.thrownCharacter != null)
            {
                throwObject.thrownCharacter.action.OnThrown(throwDirection);
            }
            if (exemptedHitBox != null)
            {
                throwObject.collidedHitBoxes.Add(exemptedHitBox);
            }
            return true;
        }
        // When no ThrownObject is found, nothing changes and false is returned.
        return false;
    }

    protected virtual void OnEnd()
    {
        enabled = false;
    }

    public void SetFlipScale()
    {
        if (direction == Direction2D.LEFT)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (direction == Direction2D.RIGHT)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
