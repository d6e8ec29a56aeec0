/*
 * Holds the player packages built from the game's selected characters and tracks which one is in
 * play. InstantiatePackages creates the container if none has awoken yet. It then instantiates one
 * package per non-null selection, sets its level and unlockable moves, and hides each one. Finally
 * it shows package 0 and makes that player current. Swapping and cleanup search the package array
 * for a living or dead player other than the current one, skipping empty slots.
 */
using UnityEngine;

public class PlayerCharacterContainer : MonoBehaviour
{
    public static PlayerCharacterContainer instance;
    public Player currentPlayer;
    public PlayerPackage[] playerPackageInstances; // player package of selected char data
    public int packageUsedIndex;
    float lerpTimer = 0f;

    void Awake() 
    {
        instance = this;
    }

    void Update() 
    {
        
    }

    public static void InstantiatePackages()
    {
        // Awake runs during AddComponent on the new active GameObject, so instance is set before
        // the next line runs.
        if (instance == null)
            CreateInstance();
        int length = GameManager.instance.selectedCharactersData.Length;
        instance.playerPackageInstances = new PlayerPackage[length];
        for (int i = 0; i < length; i++)
        {
            CharacterSelectData data = GameManager.instance.selectedCharactersData[i];
            if (data != null)
            {
                instance.playerPackageInstances[i] = Instantiate(data.package);
                instance.playerPackageInstances[i].player.level = data.currentLevel;
                instance.playerPackageInstances[i].player.playerAction.unlockableMoves = data.unlockableMoves;
                // Slot 0 is shown after the loop, so it needs a non-null selection.
                instance.SetActivePackage(i, false);
            }
        }
        instance.SetActivePackage(0, true);
        instance.SetCurrentPlayer(0);
    }

    public void SetCurrentPlayer(int packageIndex)
    {
        packageUsedIndex = packageIndex;
        currentPlayer = GetPackagePlayer(packageIndex);
    }

    public static void CreateInstance()
    {
        GameObject obj = new GameObject("Player Character Container");
        obj.AddComponent<PlayerCharacterContainer>();
    }

    /// <summary>
    /// Returns the first other slot whose player is alive, or -1 when no swap is possible.
    /// </summary>
    public int GetSwappablePackageIndex()
    {
        int index = -1;
        for (int i = 0; i < playerPackageInstances.Length; i++)
        {
            if (playerPackageInstances[i] == null) {continue;}
            if (i != packageUsedIndex && playerPackageInstances[i].IsPlayerAlive())
            {
                index = i;
                break;
            }
        }
        return index;
    }

    void RemoveCameraTarget()
    {
        CameraBoundsController.instance.targetCharacter = null;
    }

    void SetCameraTarget(Character c)
    {
        CameraBoundsController.instance.targetCharacter = c;
    }

    public Player GetPackagePlayer(int packageIndex)
    {
        Player player = null;
        // An index past the end gives null instead of throwing.
        if (packageIndex < playerPackageInstances.Length)
        {
            player = playerPackageInstances[packageIndex].player;
        }
        return player;
    }

    public void SetActivePackage(int index, bool isActive)
    {
        playerPackageInstances[index].gameObject.SetActive(isActive);
    }

    int GetDeadPlayerIndex()
    {
        // Defaults to the current index, which DisableDeadPlayer reads as meaning that no other
        // dead player was found.
        int index = packageUsedIndex;
        for (int i = 0; i < playerPackageInstances.Length; i++)
        {
            if (playerPackageInstances[i] == null) {continue;}
            if (i != packageUsedIndex && !playerPackageInstances[i].IsPlayerAlive())
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Hides only the first dead package that is not current on each call.
    /// </summary>
    public void DisableDeadPlayer()
    {
        int deadPlayerIndex = GetDeadPlayerIndex();

        if (deadPlayerIndex != packageUsedIndex)
        {
            SetActivePackage(deadPlayerIndex, false);
        }
    }
}
