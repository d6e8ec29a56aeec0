/*
 * Exposes the scene's character select data through a static instance. The first one to wake keeps
 * the instance, and any later duplicate destroys its GameObject.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager instance;
    public CharacterSelectData[] characters;
    
    void Awake()
    {
        CheckInstance();
    }
    
    void CheckInstance() {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }
}
