/*
 * Shows one daily quest card with its description, progress bar and reward. A claim button appears
 * once progress reaches the target, and a cover appears once the quest is claimed. Claiming marks
 * and saves the progress, grants the reward, then calls the quest menu's show so the list is
 * sorted again.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    public RectTransform rectTransform;

    public Image rewardIcon;
    public Text rewardQuantityText;

    public Text progressText;
    public Text infoText;

    public GameObject claimButton;
    public GameObject claimedCover;

    public Image fillImage;

    public DailyQuest quest;
    public DailyQuestProgress questProgress;

    /// <summary>
    /// Nothing happens without progress. Otherwise the progress is marked and saved before any
    /// reward is granted.
    /// </summary>
    public void Claim()
    {
        if(questProgress == null)
        {
            return;
        }

        questProgress.claimed = true;
        questProgress.SaveData();

        ReceiveRewards();

        DailyQuestMenu.ShowMenu();
    }

    void ReceiveRewards()
    {
        InventoryItem reward = quest.reward.item;
        int quantity = quest.reward.quantity;

        Inventory.instance.AddItem(reward,quantity);
        RewardMenu.AddItem(new ItemAmountPair{
            inventoryItem = reward,
            amount = quantity
        });
    }

    public void UpdateDisplay()
    {
        if(questProgress == null)
        {
            return;
        }
        SetInfotext(quest.infoFormat, quest.requiredValue.ToString());
        SetProgress();
        SetReward();

        claimedCover.SetActive(questProgress.claimed);
    }

    void SetInfotext(string format, string value) {
        infoText.text = string.Format(format, value);
    }

    /// <summary>
    /// E.g. a progress of 3 out of 5 shows "3 / 5", fills the bar to 0.6 and keeps the claim button
    /// hidden.
    /// </summary>
    void SetProgress() {
        progressText.text = string.Format("{0} / {1}", questProgress.currentValue, quest.requiredValue);

        float value = (float) questProgress.currentValue / quest.requiredValue;
        fillImage.fillAmount = value;

        bool requiredMetq = questProgress.currentValue >= quest.requiredValue;

        claimButton.SetActive(requiredMetq);
    }
    void SetReward() {
        rewardIcon.sprite = quest.reward.item.icon;
        rewardQuantityText.text = quest.reward.quantity.ToString();
    }

    public DailyQuestProgress GetProgress() {
        return (DailyQuestManager.instance.GetQuestProgress(quest));
    }

}
