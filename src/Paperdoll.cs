/*
 * Mirrors an animated base sprite onto a second renderer from a matching sprite set. Start makes
 * the base renderer transparent. Each LateUpdate, after animation has set the base sprite, the
 * last character of that sprite's name picks the index into sprites.
 */
using UnityEngine;

public class Paperdoll : MonoBehaviour
{
    public Character character;
    public SpriteRenderer stateBasisRenderer;
    public SpriteRenderer spriteRenderer;

    public Sprite[] sprites;

    public Paperdoll() {
        
    }
        
    void Awake() {
        
    }
    
    void Start()
    {
        stateBasisRenderer.sprite = null;
        stateBasisRenderer.color = new Color(1f, 1f, 1f, 0f);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        int state = GetCurrentBaseState();
        if(state != -1 && state < sprites.Length) {
            spriteRenderer.sprite = sprites[state];
        }
        else {
            spriteRenderer.sprite = null;
        }
    }
    
    /// <summary>
    /// Reads the base sprite only when the character has an item. A name ending in a digit, such as
    /// '3', gives 3. Anything else gives -1, which clears the sprite.
    /// </summary>
    private int GetCurrentBaseState() {
        int state = -1;
        if(character.hasItem) {
            Sprite sp = stateBasisRenderer.sprite;
            if(sp != null) {
                string num = sp.name[sp.name.Length - 1].ToString();
                int parsed;
                if(int.TryParse(num, out parsed)) {
                    return parsed;
                }
            }
        }

        return state;
    }
}
