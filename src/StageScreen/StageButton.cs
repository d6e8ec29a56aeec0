/*
 * Draws one stage tile: its "chapter-stage" label, whether it can be pressed, three difficulty
 * stars, the auto-loot button and cooldown, and the icon of the next reward. Auto-loot shows only
 * when AutoLootManager's feature is unlocked and hard is completed. Its cooldown end is read from
 * DataManager under the "chapter-stage" key, and while that time is in the future, Update redraws
 * a radial fill every frame. Each SetAutoLoot call also rolls a new random auto-loot reward into
 * stageInfo; InitializeDisplay runs it before SetRewardDisplay so the icon shows the fresh roll.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace StageScreen
{
    public class StageButton : MonoBehaviour
    {
        public StageInfo stageInfo;
        public Text nameText;
        public Image[] stars;

        public Image rewardItemIcon;

        [TabGroup("AUTOLOOT")]
        public Button autoLootButton;
        [TabGroup("AUTOLOOT")]
        public Image cooldownImage;

        DateTime autoLootCD;
        bool isAutoLootOnCD = false;

        void Update()
        {
            // The flag is cleared by UpdateAutoLootCD once the time runs out, which stops these
            // per-frame updates.
            if (isAutoLootOnCD)
            {
                UpdateAutoLootCD();
            }
        }

        public void OnClick()
        {
            StageScreenMenu.instance.SelectStage(stageInfo);
        }

        public void InitializeDisplay()
        {
            nameText.text = string.Format("{0}-{1}", stageInfo.chapterNumber, stageInfo.stageNumber);
            SetInteractive();
            SetStars();
            SetOptions();
            SetAutoLoot();
            SetRewardDisplay();
        }

        public void AutoLoot()
        {
            // Presses during the cooldown do nothing.
            if (isAutoLootOnCD)
            {
                return;
            }

            // On success, the cooldown is read again, and every stage button is rebuilt through
            // StageButtonsMenu, this one included.
            if (stageInfo.AutoLoot())
            {
                SetAutoLoot();
                StageScreenMenu.instance.stageButtonsMenu.Refresh();
            }
        }

        #region display functionalities
        void SetInteractive()
        {
            var button = GetComponent<Button>();
            button.interactable = stageInfo.unlocked;
        }

        void SetStars()
        {
            DisableStars();
            if (stageInfo.easyLevel.completed)
            {
                // The array needs at least three images, for easy, medium and hard in that order;
                // stars stay black unless that level is completed.
                stars[0].color = Color.white;
            }
            if (stageInfo.mediumLevel.completed)
            {
                stars[1].color = Color.white;
            }
            if (stageInfo.hardLevel.completed)
            {
                stars[2].color = Color.white;
            }
        }

        void DisableStars()
        {
            stars[0].color = Color.black;
            stars[1].color = Color.black;
            stars[2].color = Color.black;
        }

        void SetOptions()
        {
            if (AutoLootManager.instance.featureUnlocked)
            {
                autoLootButton.gameObject.SetActive(stageInfo.hardLevel.completed);
                DataManager.GetQuicklootEndCooldown(stageInfo.stageNumber);
            }
            else
            {
                autoLootButton.gameObject.SetActive(false);
            }
        }

        void SetRewardDisplay()
        {
            // Once hard is cleared, the rolled auto-loot item is shown; otherwise the reward of
            // the first uncompleted level is shown. Example: with easy done and medium not, the
            // medium reward is shown.
            if (stageInfo.hardLevel.completed)
            {
                rewardItemIcon.sprite = stageInfo.autoLootReward.inventoryItem.icon;
            }
            else if (!stageInfo.easyLevel.completed)
            {
                rewardItemIcon.sprite = stageInfo.easyLevel.reward.inventoryItem.icon;
            }
            else if (!stageInfo.mediumLevel.completed)
            {
                rewardItemIcon.sprite = stageInfo.mediumLevel.reward.inventoryItem.icon;
            }
            else if (!stageInfo.hardLevel.completed)
            {
                rewardItemIcon.sprite = stageInfo.hardLevel.reward.inventoryItem.icon;
            }
        }

        void SetAutoLoot()
        {
            // Chapter 2, stage 4 gives the key "2-4".
            string key = string.Concat(stageInfo.chapterNumber, "-", stageInfo.stageNumber);
            autoLootCD = DataManager.GetQuicklootEndCooldown(key);
            isAutoLootOnCD = autoLootCD > DateTime.Now;
            // Called even when there is no cooldown, so the cooldown image is hidden and its fill
            // reset.
            UpdateAutoLootCD();

            // get final autoloot
            InventoryItem item = AutoLootManager.instance.GetRandomAutoloot(
                stageInfo.autolootTypes,
                stageInfo.chapterNumber,
                stageInfo.stageNumber);

            stageInfo.autoLootReward.inventoryItem = item;
            stageInfo.autoLootReward.amount = 1;
        }

        void UpdateAutoLootCD()
        {
            // Truncated to whole seconds, so less than one second left counts as ended.
            int totalSeconds = (int)(autoLootCD - DateTime.Now).TotalSeconds;
            if (totalSeconds > 0)
            {
                cooldownImage.gameObject.SetActive(true);
                // The fill treats 300 seconds as a full cooldown: 150 seconds left gives 0.5.
                float remain = totalSeconds / 300f;
                cooldownImage.fillAmount = remain;
            }
            else
            {
                isAutoLootOnCD = false;
                cooldownImage.gameObject.SetActive(false);
                cooldownImage.fillAmount = 0;
            }
        }
        #endregion
    }
}
