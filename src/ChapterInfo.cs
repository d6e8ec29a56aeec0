/*
 * Asset that holds one chapter's display data, star counts and stage list, which its two Load
 * methods refresh from saved data.
 */
using UnityEngine;

public class ChapterInfo : ScriptableObject
{
    public int chapterNumber;
    public string chapterName = "HIDEOUT";
    public Sprite bgImage;

    public int requiredStarsFromPrevStage = 10;
    public int currentStars = 0;
    public int maxStars = 30;
    public bool unlocked;

    public StageInfo[] stages;

    /// <summary>
    /// Replaces each stage entry with the StageInfo that the saved StageData builds from it, keyed
    /// by that entry's own chapter and stage numbers.
    /// </summary>
    public void LoadStagesData()
    {
        for (int i = 0; i < stages.Length; i++)
        {
            StageData stageData = DataManager.GetStageData(stages[i].chapterNumber, stages[i].stageNumber);
            stages[i] = stageData.ToStageInfo(stages[i]); 
        }   
    }

    public void LoadChapterInfo()
    {
        unlocked = IsUnlocked();
        currentStars = DataManager.GetStars(chapterNumber);
    }

    bool IsUnlocked()
    {
        // Chapter 1 counts as unlocked without checking saved data.
        if (chapterNumber == 1) {return true;}
        return DataManager.IsChapterUnlocked(chapterNumber);
    }
}
