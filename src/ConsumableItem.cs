using UnityEngine;

/// <summary>
/// An item that can be consumed to provide a effect to the player, such as health, damage, shield
/// </summary>
public class ConsumableItem : Item
{
    public GameObject triggerSFX;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Character playerChar = other.GetComponentInParent<Character>();

            if (playerChar != null)
            {
                Consume(playerChar);
            }
        }
    }

    /// <summary>
    /// Subclasses override this to apply the effect. Calling base keeps the SFX spawn and removal.
    /// </summary>
    protected virtual void Consume(Character character)
    {
        // Instantiate SFX and DestroyObject
        if (triggerSFX != null)
        {
            // The SFX is parented to the character, so it follows them and outlives this item.
            Instantiate(triggerSFX, character.transform);
        }
        Destroy(gameObject);
    }
}
