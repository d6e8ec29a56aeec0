/*
 * Launches a coin with a random force on a separate FakeForce object and copies that object's
 * horizontal position each frame. The coin only becomes collectible once that object's local
 * height drops below 0.2. On player contact it plays a sound and adds the item to the inventory.
 * It also counts the pickup on the victory screen if one exists, then destroys its parent object.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// A coin that is floating/bouncing and can be picked up by the player to add to their inventory
/// </summary>
public class Coin : MonoBehaviour
{
    public ClipVolumeData onTouchSound;
    public ItemAmountPair item;
    public FakeForce coinObject;
    public Vector2 minCoinDirection;
    public Vector2 maxCoinDirection;
    private Collider2D myCollider;
    // Start is called before the first frame update
    void Start()
    {
        myCollider = GetComponent<Collider2D>();
        // The collider starts off so the coin can't be picked up mid-launch; CheckHeight later
        // enables it.
        myCollider.enabled = false;
        // Each axis is drawn separately between the min and max vectors, e.g. min (-1, 2) and max
        // (1, 4) could give (0.3, 3.1).
        float x = Random.Range(minCoinDirection.x, maxCoinDirection.x);
        float y = Random.Range(minCoinDirection.y, maxCoinDirection.y);
        coinObject.AddForce(new Vector2(x, y));
    }

    // Update is called once per frame
    void Update()
    {
        FollowObject();
        CheckHeight();
    }

    public void FollowObject()
    {
        // Only x is taken from coinObject; this transform keeps its own y and z.
        transform.position = new Vector3(coinObject.transform.position.x, transform.position.y, transform.position.z);
    }

    void CheckHeight()
    {
        if (coinObject.transform.localPosition.y < 0.2f)
        {
            myCollider.enabled = true;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Character playerChar = other.GetComponentInParent<Character>();

            if (playerChar != null)
            {
                PlayOnTouchSound(playerChar);
                Inventory.instance.AddItem(item.inventoryItem, item.amount);
                if (VictoryScreen.instance != null)
                {
                    VictoryScreen.instance.pickedUpCoins++;
                }
                // The parent is destroyed rather than only this object, removing it together with
                // all of its children.
                Destroy(transform.parent.gameObject);
            }
        }
    }

    void PlayOnTouchSound(Character playerChar)
    {
        if (onTouchSound == null || onTouchSound.audioClip == null)
        {
            return;
        }
        AudioSource audioSource = playerChar.GetComponentInChildren<AudioSource>();
        if (audioSource != null)
        {
            audioSource.PlayOneShot(onTouchSound.audioClip, onTouchSound.volume);
        }
    }
}
