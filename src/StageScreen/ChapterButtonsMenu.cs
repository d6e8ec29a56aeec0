/*
 * Builds the chapter list. It sizes the layout pool to the number of chapters, reads the
 * ChapterButton from each pooled object, and pairs each button with the chapter at the same index
 * before drawing it. Start does this automatically when autoInitializeChapter has entries.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using StageScreen;

namespace StageScreen
{
    public class ChapterButtonsMenu : MonoBehaviour
    {
        public GameObject panel;
        public RectContentLayout rectContentLayout;
        public ChapterInfo[] autoInitializeChapter;

        [FoldoutGroup("For Tutorial only")]
        public int showOnlyIndex = -1;

        void Start()
        {
            if (autoInitializeChapter.Length > 0)
            {
                InitializeDisplay(autoInitializeChapter);
            }
        }

        public void InitializeDisplay(ChapterInfo[] chapters)
        {
            rectContentLayout.CreateRectObjects(chapters.Length);
            // Includes pooled objects hidden by earlier larger lists, so this array can be longer
            // than chapters.
            ChapterButton[] buttons = rectContentLayout.GetObjectsComponent<ChapterButton>();

            SetChapterButtonsInfo(buttons, chapters);
        }

        private void SetChapterButtonsInfo(ChapterButton[] buttons, ChapterInfo[] infos)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                // Stops if there are fewer buttons than chapters, so an index past the buttons is
                // never read.
                if (i >= buttons.Length)
                {
                    break;
                }
                // A pooled object without a ChapterButton gives null from GetComponent and is
                // skipped.
                if (buttons[i] == null)
                {
                    continue;
                }
                buttons[i].chapterInfo = infos[i];
                buttons[i].InitializeDisplay();
            }
        }

        private void ShowOnlySelectedIndex()
        {
            if (showOnlyIndex == -1)
            {
                return;
            }

            for (int i = 0; i < rectContentLayout.objects.Count; i++)
            {
                var show = i == showOnlyIndex;
                rectContentLayout.objects[i].gameObject.SetActive(show);
            }
        }
    }
}
