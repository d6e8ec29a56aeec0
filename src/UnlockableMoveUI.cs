/*
 * Shows a move's locked display while the given character has not unlocked that move.
 */
using UnityEngine;

[System.Serializable]
public class UnlockableMoveUI
{
    public UnlockablePlayerMovesName moveName;
    public GameObject lockedDisplay;
    public GameObject unlockedDisplay;

    public void UpdateDisplay(CharacterSelectData characterData)
    {
        var unlocked = characterData.unlockableMoves.IsMoveUnlocked(moveName);
        lockedDisplay.SetActive(!unlocked);
    }
}
