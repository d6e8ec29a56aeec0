/*
 * Moves a projectile in a straight horizontal line at a fixed speed each physics step, facing left
 * when isFlipped is set. It removes itself after five seconds. When its trigger touches an object
 * whose tag is in hitTags, a projectile that is not a shell deals its source character's damage to
 * that object's HitBox and is then destroyed. Objects without a HitBox are passed through.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class HorizontalProjectile : MonoBehaviour
{
    public Character sourceCharacter;
    public bool isShell;
    [ShowIf("isShell", true)]
    public AttackHitValues shellAttackHitValues;
    public bool isFlipped;
    public bool destroyOnHit = true;
    public float speed = 10f;
    public float xForwardOffset = 0.3f;
    public int power = 100;
    public List<string> hitTags = new List<string>();
    float maxTimeToLive = 5f;

    void Start() 
    {
        // Invokes the Destroy method below by name as the lifetime timeout.
        Invoke("Destroy", maxTimeToLive);

        float scaleX = 1f;
        float offsetX = xForwardOffset;
        // Flipping mirrors the sprite through a negative x scale and moves the starting offset to
        // the left side.
        if (isFlipped) {scaleX = -1f; offsetX = -offsetX;}
        transform.localScale = new Vector3(scaleX, 1f, 1f);
        transform.position += new Vector3(offsetX, 0f);
    }

    void Update() 
    {
        
    }

    void FixedUpdate()
    {
        MoveHorizontally();
    }

    void MoveHorizontally()
    {
        // Distance moved per physics step: a speed of 10 with Unity's default 0.02 s fixed step
        // moves 0.2 units.
        float moveX = speed * Time.fixedDeltaTime;
        if (isFlipped) moveX = -moveX;
        transform.position += new Vector3(moveX, 0f);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (hitTags.IndexOf(collision.gameObject.tag) != -1)
        {
            TryHit(collision.transform);
        }
    }

    void TryHit(Transform collidedTransform)
    {
        Debug.Log("Trying " + collidedTransform.name);
        if (isShell)
        {
            
        }
        else
        {
            HitBox hitBox = collidedTransform.GetComponent<HitBox>();
            if (hitBox == null) // if it doesn't have a hitbox it doesnt count
                return;
            
            OnHit(hitBox); // if hit
        }
        
        Destroy();
    }

    public void OnHit(HitBox hitBox)
    {
        // The source character computes the damage from this projectile's power, and this
        // transform is passed as the source of the hit.
        int damage = sourceCharacter.GetDamage(power);
        hitBox.ReceiveDamage(damage, sourceCharacter, transform, true);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
