/*
 * A pushable obstacle that is itself a hitbox. Taking damage launches it away from the source at a
 * fixed speed and sets its power to twice the damage. It then immediately hits any hitboxes it was
 * already touching. While moving, FixedUpdate reapplies the stored velocity and decays it each
 * step until it falls to stoppingSpeed. A moving collision damages the hit body if the obstacle is
 * heading toward it, then stops the obstacle. Update keeps the obstacle inside the active area
 * bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageObstacle : HitBox
{
	public Vector2 velocity;
	public int power;

	public bool isActive;

    [HideInInspector] public Rigidbody2D rb;
    private BoxCollider2D boxCollider2D;

    public BezeirCurve knockUpCurve;

    public float forceMultiplier = 2f;
    public float deceleration = 0.1f;
	public float stoppingSpeed = 1f;

    /// <summary>
    /// Hitboxes that touched the obstacle while it was idle; they are hit as soon as the obstacle
    /// is struck.
    /// </summary>
    public List<HitBox> collidedHitboxes = new List<HitBox>();

    private void Awake()
    {
    	rb = GetComponent<Rigidbody2D>();
    	boxCollider2D = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
    	transform.position = AreaBounds.ClampToBounds(transform.position, boxCollider2D, true);
    }

    private void Update()
    {
    	// Clamping every frame pulls the obstacle back inside the active area after physics has
    	// moved it.
    	Vector2 clamped = AreaBounds.ClampToBounds(transform.position, boxCollider2D, true);
    	transform.position = clamped;
    }

	private void FixedUpdate()
    {
    	if (isActive)
    	{
    		// While active, the stored velocity overrides whatever physics added to the body
    		// during the step.
    		rb.velocity = velocity;

    		if (rb.velocity.magnitude > stoppingSpeed)
    		{
    			// With the defaults, speed goes 2, 1.8, 1.62 and so on, losing 10% per fixed step.
    			// After seven steps it falls to about 0.96, which is below 1, so the obstacle
    			// stops.
    			ReduceVelocity();
    		}
    		else
    		{
    			Stop();
    		}
    	}
    	else if (rb.velocity.magnitude <= stoppingSpeed)
    	{
    		// When idle, leftover motion at or below stoppingSpeed is zeroed.
    		Stop();
    	}

    }

    public override bool ReceiveDamage(int damage, Character sourceCharacter, Transform sourceTransform, bool canBeBlocked = true, OnHitEffect onHitEffect = null, float effectiveUp = 0f, float weakDown = 0f)
    {
    	// The doubled damage becomes the power the obstacle deals when it hits others.
    	damage *= 2;

    	Vector2 fromHitBox = (transform.position - sourceTransform.position);
    	// The launch speed is forceMultiplier whatever the damage, so by default it is 2 units per
    	// second away from the source.
    	fromHitBox = fromHitBox.normalized * forceMultiplier;

    	// SetForce must run before HitCollidedHitboxes, because DoDamage reads the new velocity
    	// and power.
    	SetForce(fromHitBox, damage);

    	HitCollidedHitboxes(damage);

    	Vector3 multiplier = new Vector3(0.1f, 0, 0) * fromHitBox.normalized.x;
    	// The effect starts at the center, moves half the collider width toward the source, then
    	// shifts 0.1 back along x. This places it at the struck face.
    	Vector3 effectPos = transform.position - (Vector3)fromHitBox.normalized * boxCollider2D.size.x / 2f + multiplier;

    	// True when the obstacle lies to the right of the source.
    	bool isFromRight = fromHitBox.x > 0 ? true : false;

    	ShowOnHitEffect(onHitEffect, effectPos, isFromRight);

    	return false;
    }

    public void SetForce(Vector2 newVelocity, int newPower)
    {
    	isActive = true;
    	velocity = newVelocity;
    	power = newPower;
    }

    /// <summary>
    /// Reports whether the obstacle is moving toward the left or right edge of the active area and
    /// is within half its own width of that edge.
    /// </summary>
    private bool IsDirectionBounded()
    {
    	AreaBounds area = AreaBounds.GetActiveAreaBounds();
    	float leftBounds = area.bounds.bounds.min.x;
    	float rightBounds = area.bounds.bounds.max.x;
    	float halfSize = boxCollider2D.bounds.size.x / 2f;

    	if (velocity.x > 0)
    	{
    		if (transform.position.x >= rightBounds - halfSize) return true;
    	}
    	else if (velocity.x < 0)
    	{
    		if (transform.position.x <= leftBounds + halfSize) return true;
    	}

    	return false;
    }

    private void ReduceVelocity()
    {
    	Vector2 nextVelocity = Vector2.Lerp(velocity, Vector2.zero, deceleration);
    	velocity = nextVelocity;

    	if (nextVelocity.magnitude <= stoppingSpeed)
    	{
    		Stop();
    	}
    }

    private void Stop()
    {
    	isActive = false;
    	velocity = Vector2.zero;
    	rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// Halves the velocity on each call and stops the obstacle once its speed drops to
    /// stoppingSpeed.
    /// </summary>
    private void Slow()
    {
    	Vector2 nextVelocity = Vector2.Lerp(velocity, Vector2.zero, 0.5f);
    	velocity = nextVelocity;

    	if (nextVelocity.magnitude <= stoppingSpeed)
    	{
    		Stop();
    	}
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    	HitBox hitBox = collision.gameObject.GetComponentInChildren<HitBox>();

    	// A moving obstacle stops on any collision, first damaging the other body if it has a
    	// HitBox. An idle obstacle only records the hitbox for when it is struck.
    	if (isActive)
    	{
	    	if (hitBox != null)
	    	{
				DoDamage(hitBox);
	    	}

	    	Stop();
    	}
    	else
    	{
    		TryAddCollidedHitbox(hitBox);
    	}
    }

	private bool DoDamage(HitBox hitBox)
    {
    	Vector2 fromHitBox = (transform.position - hitBox.transform.position);
    	// A negative dot product means the obstacle is heading toward the hitbox. For example, an
    	// obstacle at x = 0 moving at +2 with a hitbox at x = 1 gives (-1,0)·(2,0) = -2, so the
    	// hit lands.
    	float dotProduct = Vector2.Dot(velocity, fromHitBox);

    	if (dotProduct < 0f) 
    	{
    		if (hitBox.character != null && hitBox.character.CanBeHit())
	    		{
	    			bool success = hitBox.ReceiveDamage(power, null, transform);

	    			if (knockUpCurve.data != null && success)
	    			{
	    				hitBox.character.action.KnockUp(knockUpCurve);
	    			}

	    			// Returns true once damage was attempted on a hittable character, even if
	    			// ReceiveDamage reported failure.
	    			return true;
	    		}

	    		return false;
    	}

    	return false;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
    	HitBox hitBox = collision.gameObject.GetComponentInChildren<HitBox>();

    	TryRemoveCollidedHitbox(hitBox);
    }

    private void TryAddCollidedHitbox(HitBox hitBox)
    {
    	if (hitBox == null) return;

    	int index = collidedHitboxes.IndexOf(hitBox);

    	if (index == -1)
    	{
    		collidedHitboxes.Add(hitBox);
    	}
    }

    private void TryRemoveCollidedHitbox(HitBox hitBox)
    {
    	if (hitBox == null) return;

    	int index = collidedHitboxes.IndexOf(hitBox);

    	if (index != -1)
    	{
    		collidedHitboxes.Remove(hitBox);
    	}
    }

    /// <summary>
    /// Any successful hit on a touching hitbox ends the push at once.
    /// </summary>
    private void HitCollidedHitboxes(int damage)
    {
    	bool isStopped = false;

    	for(int i = 0; i < collidedHitboxes.Count; i++)
    	{
    		bool success = DoDamage(collidedHitboxes[i]);

    		if (success)
    		{
	    		isStopped = true;
    		}
    	}

    	if (isStopped) Stop();
    }
}
