/// <summary>
/// The unlockable moves of one character (CharacterSelectData.unlockableMoves).
/// </summary>
[System.Serializable]
public class UnlockablePlayerMoves
{
    public UnlockablePlayerMoveData[] moves;

    /// <summary>
    /// True once the character's move of that name has been unlocked; a move the character does
    /// not list is not unlocked.
    /// </summary>
    public bool IsMoveUnlocked(UnlockablePlayerMovesName moveName)
    {
        if (moves == null)
        {
            return false;
        }

        for (int i = 0; i < moves.Length; i++)
        {
            if (moves[i] != null && moves[i].moveName == moveName)
            {
                return moves[i].IsUnlocked();
            }
        }

        return false;
    }
}
