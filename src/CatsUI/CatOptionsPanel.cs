using UnityEngine;
using UnityEngine.UI;
using Cats;

namespace CatsUI {
    public class CatOptionsPanel : MonoBehaviour {
        public Sprite activeSprite; //!< The sprite to use for active state
        public Sprite inactiveSprite; //!< The sprite to use for inactive state

        public Text totalStatsText; //!< The text for the total stats calculated from the catsystem
        public Text nameText; //!< The text for the cat name
        public Text levelText; //!< The text for the cat level
        public Text statsText; //!< The text for the cat stats
        public Image catIcon; //!< The icon image of the cat
        public Image fishIcon; //!< The icon image of the fish
        public Image fishFillImage; //!< The fill image of the fish
        public Text fishAmountText; //!< The text for the fish ammount
        public Text coinsRequiredText; //!< The text for the upgrade requirement

        public Button equipButton; //!< The button used to trigger the equip action
        public Button unequipButton; //!< The button used to trigger the unequip action
        public Button unlockButton; //!< The button used to unlock the cat
        public Button levelUpButton; //!< The button used to level up the cat
        private Cat selectedCatData; //!< The cat data this panel is intended to see
        private bool isEquiped; //!< Bool flag that determines whether the selected cat is equiped or not

        /// <summary>
        /// Initialize the panel to show the provided data
        /// </summary>
        /// <param name="catData"></param>
        public void InitializeDisplay (Cat catData, bool isEquipedSlot) {
            // The flag is kept even when catData is null, so later actions reuse it.
            isEquiped = isEquipedSlot;
            // A null cat hides the panel, and selectedCatData keeps its previous value.
            if (catData == null) {
                gameObject.SetActive(false);
                return;
            }

            selectedCatData = catData;
            SetButtons(isEquipedSlot);
            SetSelectedCatDetails();
            SetFishInfo();
            ShowStats ();
        }

        /// <summary>
        /// Set the setings of all buttons
        /// </summary>
        /// <param name="isEquipedSlot"></param>
        private void SetButtons (bool isEquipedSlot) {
            if (selectedCatData.unlocked == true) {
                unlockButton.gameObject.SetActive (false);
                levelUpButton.gameObject.SetActive (true);
                SetButtonSprite (levelUpButton, selectedCatData.CanLevelUp ());
                // With setActive true, only one of equip or unequip stays visible, matching the
                // slot state.
                SetButtonSprite (equipButton, !isEquipedSlot, true);
                SetButtonSprite (unequipButton, isEquipedSlot, true);
            } else {
                equipButton.gameObject.SetActive (false);
                unequipButton.gameObject.SetActive (false);
                levelUpButton.gameObject.SetActive (false);
                unlockButton.gameObject.SetActive (true);
                // A locked cat shows only the unlock button, greyed out when CanUnlock is false.
                SetButtonSprite (unlockButton, selectedCatData.CanUnlock ());
            }
        }

        /// <summary>
        /// Set the button's sprite and interactable value based on the active value
        /// </summary>
        /// <param name="button"></param>
        /// <param name="isActive"></param>
        private void SetButtonSprite (Button button, bool isActive, bool setActive = false) {
            // Sprite and interactable always change together, so a grey button can never be
            // pressed.
            if (isActive) {
                button.image.sprite = activeSprite;
                
            } else {
                button.image.sprite = inactiveSprite;
            }
            button.interactable = isActive;

            if (setActive) {
                button.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Sets the displayed text and icons with the selected cat's values
        /// </summary>
        private void SetSelectedCatDetails () {
            nameText.text = selectedCatData.name;
            statsText.text = selectedCatData.GetStyledInfo ();
            levelText.text = string.Format ("LV {0}", selectedCatData.level);
            catIcon.sprite = selectedCatData.catIcon;
            coinsRequiredText.text = selectedCatData.GetRequiredCoins().ToString();
            // At level 30 or above the required-coin text is replaced with MAX.
            if (selectedCatData.level >= GlobalConstants.MAX_LEVEL_CAP) coinsRequiredText.text = "MAX";
        }

        /// <summary>
        /// Sets the fish info related details in the select panel
        /// </summary>
        private void SetFishInfo () {
            fishIcon.sprite = selectedCatData.fishUpgrade.fishType.icon;
            int inventoryAmount = Inventory.instance.GetItemCount(selectedCatData.fishUpgrade.fishType);
            int requiredAmount = selectedCatData.GetRequiredFishCount();

            fishAmountText.text = string.Format("{0}\n{1} of {2}", selectedCatData.fishUpgrade.fishType.name, inventoryAmount, requiredAmount);

            // A required count of 0 yields infinity or NaN; Clamp maps infinity to 1 but leaves
            // NaN unchanged.
            float rate = (float)inventoryAmount / requiredAmount;
            rate = Mathf.Clamp(rate, 0, 1);
            fishFillImage.fillAmount = rate;
        }

        public void Equip () {
            // The free slot index is read before equipping, since equipping fills that slot.
            var slotIndex = CatSystem.instance.GetEmptyEquipedCatIndex();
            if (CatSystem.instance.EquipCat(selectedCatData)) {
                Debug.Log("EQUIPED");
                isEquiped = true;
                CatsMenu.instance.RefreshEquipSlot(slotIndex);
                CatsMenu.instance.RefreshCatListSlot(selectedCatData);
                InitializeDisplay(selectedCatData, isEquiped);
            }
        }

        public void Unequip () {
            // The slot index is read before unequipping, since afterwards the cat no longer has a
            // slot.
            var slotIndex = CatSystem.instance.GetEquipedSlotIndex(selectedCatData);
            if (CatSystem.instance.UnequipCat(selectedCatData)) {
                Debug.Log("UNEQUIPED");
                isEquiped = false;
                CatsMenu.instance.RefreshEquipSlot(slotIndex);
                CatsMenu.instance.RefreshCatListSlot(selectedCatData);
                InitializeDisplay(selectedCatData, isEquiped);
            }
        }

        public void LevelUp () {
            // CanLevelUp is checked first; CatSystem.LevelUp may still refuse.
            if (selectedCatData.CanLevelUp()) {
                if (CatSystem.instance.LevelUp(selectedCatData)) {
                    Debug.Log("LEVEL UP!");
                    // The equipped slot is refreshed as well, because the levelled cat may be
                    // equipped and its slot shows the new stats.
                    var slotIndex = CatSystem.instance.GetEquipedSlotIndex(selectedCatData);
                    CatsMenu.instance.RefreshEquipSlot(slotIndex);
                    // All list slots are refreshed, because levelling spends shared resources that
                    // change what other cats can afford.
                    CatsMenu.instance.RefreshCatListSlots();
                    InitializeDisplay(selectedCatData, isEquiped);
                }
            }
        }

        public void Unlock () {
            if (CatSystem.instance.UnlockCat(selectedCatData) == true) {
                // Unlocking spends shared resources too, so every list slot is refreshed.
                CatsMenu.instance.RefreshCatListSlots();
                InitializeDisplay(selectedCatData, isEquiped);
            }
        }

        public void ShowStats () {
            // These are the totals across the cat system, not the selected cat alone.
            var stats = CatSystem.instance.GetCatStatsTotal ();

            totalStatsText.text = string.Empty;

            for (int i = 0; i < stats.Length; i++) {
                string color;
                // Negative totals are red, positive ones green, and zero white.
                if (stats[i].value < 0) {
                    color = "#E45758";
                } else if (stats[i].value > 0) {
                    color = "#C3F478";
                } else {
                    color = "#FFFFFF";
                }

                totalStatsText.text += string.Format ("<color={0}>{1}% {2}</color>\n", color, stats[i].value, Cat.CatStatToString (stats[i].stat));
            }
        }
    }
}
