using UnityEngine;
using UnityEngine.UI;

public class EndlessKillCountDisplay : MonoBehaviour {
    public UnityEngine.UI.Text textKillCount; //!< The text that displays the kill count

    private void Awake () {
    }

    private void Start () {
        RegisterHandler();
    }

    /// <summary>
    /// Registers the OnCharacterDeath GameEvent
    /// </summary>
    private void RegisterHandler () {
        // Never removed here: GameEventManager drops it when the next scene loads.
        GameEventManager.OnCharacterDeath += OnCharacterDeath;
    }

    /// <summary>
    /// Called when a character dies
    /// </summary>
    /// <param name="character">The character that died</param>
    public void OnCharacterDeath (Character character) {
        int killCount = EndlessSpawner.instance.killCount;
        textKillCount.text = killCount.ToString();
        // The count is read again one second later, in case the spawner updates it after this
        // death event.
        Invoke("Refresh", 1f);
    }

    private void Refresh () {
        int killCount = EndlessSpawner.instance.killCount;
        textKillCount.text = killCount.ToString();
    }
}
