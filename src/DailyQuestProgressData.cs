/// <summary>
/// The saved part of a DailyQuestProgress (DataManager, daily_quest/{slot}_progress.dat).
/// </summary>
[System.Serializable]
public class DailyQuestProgressData
{
    public int currentValue;
    public bool claimed;

    /// <summary>
    /// Puts the saved values back on the slot's progress and returns it.
    /// </summary>
    public DailyQuestProgress ToProgress(DailyQuestProgress progress)
    {
        if (progress == null)
        {
            return null;
        }

        progress.currentValue = currentValue;
        progress.claimed = claimed;
        return progress;
    }
}
