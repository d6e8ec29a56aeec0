/// <summary>
/// The saved progress of one difficulty of a stage (an entry of StageData.difficultyData).
/// </summary>
[System.Serializable]
public class StageDifficultyData
{
    public bool completed;
    public bool isUnlocked;
}
