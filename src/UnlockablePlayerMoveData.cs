using UnityEngine;

/// <summary>
/// One unlockable move of one character. Its unlock is saved under the asset's name
/// (moves/{name}.dat), so every move asset needs its own name.
/// </summary>
public class UnlockablePlayerMoveData : ScriptableObject
{
    public UnlockablePlayerMovesName moveName;

    public void Unlock()
    {
        DataManager.UnlockMove(name);
    }

    public bool IsUnlocked()
    {
        return DataManager.IsMoveUnlocked(name);
    }
}
