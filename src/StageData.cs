/// <summary>
/// The saved progress of one stage (DataManager, stage_data/stage{chapter}-{stage}.data):
/// whether it is unlocked, and per difficulty (EASY, MEDIUM, HARD) whether it is unlocked and
/// completed. EASY is always unlocked.
/// </summary>
[System.Serializable]
public class StageData
{
    public bool unlocked;
    public StageDifficultyData[] difficultyData;

    public StageData()
    {
        difficultyData = new StageDifficultyData[3];
        for (int i = 0; i < difficultyData.Length; i++)
        {
            difficultyData[i] = new StageDifficultyData();
        }
        difficultyData[(int)StageInfo.Difficulty.EASY].isUnlocked = true;
    }

    /// <summary>
    /// Unlocks the difficulty after this one; HARD has none.
    /// </summary>
    public void UnlockNextDifficulty(int difficultyIndex)
    {
        int nextIndex = difficultyIndex + 1;
        if (nextIndex > 0 && nextIndex < difficultyData.Length)
        {
            difficultyData[nextIndex].isUnlocked = true;
        }
    }

    /// <summary>
    /// Copies the saved progress onto the stage asset and returns it.
    /// </summary>
    public StageInfo ToStageInfo(StageInfo stageInfo)
    {
        stageInfo.unlocked = unlocked;

        stageInfo.easyLevel.isUnlocked = true;
        stageInfo.easyLevel.completed = difficultyData[(int)StageInfo.Difficulty.EASY].completed;

        stageInfo.mediumLevel.isUnlocked = difficultyData[(int)StageInfo.Difficulty.MEDIUM].isUnlocked;
        stageInfo.mediumLevel.completed = difficultyData[(int)StageInfo.Difficulty.MEDIUM].completed;

        stageInfo.hardLevel.isUnlocked = difficultyData[(int)StageInfo.Difficulty.HARD].isUnlocked;
        stageInfo.hardLevel.completed = difficultyData[(int)StageInfo.Difficulty.HARD].completed;

        return stageInfo;
    }
}
