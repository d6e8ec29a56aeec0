/*
 * Shows the stages of one chapter. Show redraws the chapter header button, sizes the layout pool
 * to the stage count, binds each pooled StageButton to the stage at the same index, optionally
 * keeps only one of them visible, and opens the panel. Refresh binds again using the chapter
 * stored on selectedChapterButton, so it depends on Show, or the inspector, having set that
 * chapter.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using StageScreen;

namespace StageScreen
{
    public class StageButtonsMenu : MonoBehaviour
    {
        public GameObject panel;
        public RectContentLayout rectContentLayout;
        public ChapterButton selectedChapterButton;
        public bool autoShowSelectedChapter = false;

        [FoldoutGroup("For Tutorial only")]
        public int showOnlyIndex = -1;

        private void Start()
        {
            if (autoShowSelectedChapter)
            {
                // Uses the chapterInfo already assigned to the header button in the inspector.
                Show(selectedChapterButton.chapterInfo);
            }
        }

        public void Show(ChapterInfo selectedChapter)
        {
            SetSelectedChapter(selectedChapter);
            rectContentLayout.CreateRectObjects(selectedChapter.stages.Length);
            StageButton[] buttons = rectContentLayout.GetObjectsComponent<StageButton>();

            SetStageButtonsInfo(buttons, selectedChapter.stages);
            ShowOnlySelectedIndex();
            panel.SetActive(true);
        }

        public void Refresh()
        {
            StageButton[] buttons = rectContentLayout.GetObjectsComponent<StageButton>();
            // Does not resize the pool; it only redraws the buttons for the current chapter's
            // stages.
            SetStageButtonsInfo(buttons, selectedChapterButton.chapterInfo.stages);
        }

        private void ShowOnlySelectedIndex()
        {
            if (showOnlyIndex == -1)
            {
                // -1 leaves every stage visible.
                return;
            }

            // Loops over the whole pool, so any other index is deactivated, hidden pool objects
            // included. Example: showOnlyIndex 0 leaves only the first stage visible.
            for (int i = 0; i < rectContentLayout.objects.Count; i++)
            {
                var show = i == showOnlyIndex;
                rectContentLayout.objects[i].gameObject.SetActive(show);
            }
        }

        private void SetSelectedChapter(ChapterInfo selectedChapter)
        {
            selectedChapterButton.chapterInfo = selectedChapter;
            selectedChapterButton.InitializeDisplay();
        }

        private void SetStageButtonsInfo(StageButton[] buttons, StageInfo[] infos)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                // Stops if there are fewer buttons than stages.
                if (i >= buttons.Length)
                {
                    break;
                }
                // Skips a pooled object that has no StageButton.
                if (buttons[i] == null)
                {
                    continue;
                }
                buttons[i].stageInfo = infos[i];
                buttons[i].InitializeDisplay();
            }
        }
    }
}
