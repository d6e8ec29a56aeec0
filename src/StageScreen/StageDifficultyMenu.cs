/*
 * Detail panel for a chosen stage. Show sets the recommended-type icon, redraws the chapter and
 * stage headers, and enables difficulty buttons up to the stage's last available difficulty,
 * preselecting it. It then puts the character preview on the loadout saved for this stage and
 * opens the panel. Difficulty buttons change selectedDifficulty and move highlightRect onto the
 * chosen button, and Play hands that choice to StageScreenMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using CharacterScreen;
using StageScreen;

namespace StageScreen
{
    public class StageDifficultyMenu : MonoBehaviour
    {
        public GameObject panel;
        public ChapterButton selectedChapterButton;
        public StageButton selectedStageButton;
        public StageInfo.Difficulty selectedDifficulty;
        public RectTransform highlightRect;

        [FoldoutGroup("Difficulty Buttons")]
        public Button easyButton;
        [FoldoutGroup("Difficulty Buttons")]
        public Button mediumButton;
        [FoldoutGroup("Difficulty Buttons")]
        public Button hardButton;
        public CharacterSelectionMenu characterSelectionMenu;
        public Image recommendedTypeImage;

        public void Show(StageInfo selectedStage, ChapterInfo selectedChapter)
        {
            recommendedTypeImage.sprite = WeaknessTriangle.GetIcon(selectedStage.recommendedType);
            SetChapterButton(selectedChapter);
            SetSelectedStageButton(selectedStage);
            SetDifficultyButtons(selectedStage);
            // Init has to run first, so the preview array exists before ShowCharacter builds and
            // shows a character.
            characterSelectionMenu.Init();
            // The saved loadout for this chapter and stage is used as the character index, and
            // ShowCharacter wraps it within the list.
            characterSelectionMenu.ShowCharacter(DataManager.GetLoadOut(selectedStage.chapterNumber, selectedStage.stageNumber));
            panel.SetActive(true);
        }

        void SetChapterButton(ChapterInfo chapterInfo)
        {
            selectedChapterButton.chapterInfo = chapterInfo;
            selectedChapterButton.InitializeDisplay();
        }

        void SetDifficultyButtons(StageInfo selectedStage)
        {
            var lastAvailableDifficulty = selectedStage.GetLastAvailableDifficulty();
            easyButton.interactable = selectedStage.unlocked;
            // Relies on the enum's numeric order. Example: if the last available difficulty is
            // MEDIUM, medium is enabled and hard is not.
            mediumButton.interactable = StageInfo.Difficulty.MEDIUM <= lastAvailableDifficulty;
            hardButton.interactable = StageInfo.Difficulty.HARD <= lastAvailableDifficulty;

            // Preselects the highest difficulty the stage allows, and the highlight follows it.
            selectedDifficulty = lastAvailableDifficulty;
            SetHighlightTarget();
        }

        public void SetSelectedDifficultyButton(StageInfo.Difficulty difficulty)
        {
            selectedDifficulty = difficulty;
            SetHighlightTarget();
        }

        void SetHighlightTarget()
        {
            // Stays at the zero vector if selectedDifficulty matches none of the three values.
            var newHighlightPos = new Vector2();
            if (selectedDifficulty == StageInfo.Difficulty.EASY)
            {
                newHighlightPos = easyButton.GetComponent<RectTransform>().anchoredPosition;
            }
            if (selectedDifficulty == StageInfo.Difficulty.MEDIUM)
            {
                newHighlightPos = mediumButton.GetComponent<RectTransform>().anchoredPosition;
            }
            if (selectedDifficulty == StageInfo.Difficulty.HARD)
            {
                newHighlightPos = hardButton.GetComponent<RectTransform>().anchoredPosition;
            }
            highlightRect.anchoredPosition = newHighlightPos;
        }

        void SetSelectedStageButton(StageInfo selectedStage)
        {
            selectedStageButton.stageInfo = selectedStage;
            selectedStageButton.InitializeDisplay();
        }

        public void Play()
        {
            // Sends whichever difficulty is selected at click time, either the preselected one or
            // the last one picked with a difficulty button.
            StageScreenMenu.instance.Play(selectedDifficulty);
        }
    }
}
