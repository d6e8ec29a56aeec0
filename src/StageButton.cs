/*
 * One stage map button: UpdateStageButton shows stars only for unlocked stages, with stars 0, 1
 * and 2 lit per easy, medium and hard completion, and switches the sprite once easy is completed;
 * OnClick selects the stage at its highest available difficulty and opens the stage screen.
 */
using UnityEngine;

public class StageButton : MonoBehaviour
{
    public SpriteRenderer buttonSprite;
    public StageInfo stageInfo;
    public SpriteRenderer[] stars;
    public GameObject starsHolder;

    public Sprite unplayedStage;
    public Sprite playedStage;

    public void UpdateStageButton()
    {
        bool isUnlocked = stageInfo.unlocked;
        starsHolder.SetActive(isUnlocked);

        if (isUnlocked)
        {
            SetStarColor(0, stageInfo.easyLevel.completed);
            SetStarColor(1, stageInfo.mediumLevel.completed);
            SetStarColor(2, stageInfo.hardLevel.completed);
        }

        if (stageInfo.easyLevel.completed)
        {
            buttonSprite.sprite = playedStage;
        }
        else
        {
            buttonSprite.sprite = unplayedStage;
        }
    }

    void SetStarColor(int index, bool isComplete)
    {
        if (isComplete)
        {
            stars[index].color = Color.white;
        }
        else
        {
            // Incomplete stars stay white but at 30% opacity.
            stars[index].color = new Color(1, 1, 1, 0.3f);
        }
    }

    public void OnClick()
    {
        // Clicks on locked stages do nothing.
        if (stageInfo.unlocked)
        {
            GameManager.SetSelectedStageInfo(stageInfo, stageInfo.GetMaxDifficultyAvailable());
            PanelsManager.ShowStageScreen();
        }
    }

    public void ShowPopUp()
    {
    }

    public void HidePopUp()
    {
    }
}
