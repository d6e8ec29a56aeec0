/*
 * Draws one chapter tile. Start loads the chapter's stage data. InitializeDisplay refreshes the
 * ChapterInfo and draws the name, the background, either the star progress or an unlock hint, the
 * lock tint and whether the button can be pressed. Clicking an unlocked chapter passes it to
 * StageScreenMenu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StageScreen
{
    public class ChapterButton : MonoBehaviour
    {
        public RectTransform rectT;
        public Text chapterName;
        public Image chapterBG;
        public Text chapterStarsInfo;

        public GameObject lockTint;
        public ChapterInfo chapterInfo;
        Button button;

        void Start()
        {
            chapterInfo.LoadStagesData();
        }

        public void OnClick()
        {
            if (chapterInfo.unlocked)
            {
                StageScreenMenu.instance.SelectChapter(chapterInfo);
            }
            else
            {

            }
        }

        public void InitializeDisplay()
        {
            chapterInfo.LoadChapterInfo();
            chapterName.text = chapterInfo.chapterName;
            chapterBG.sprite = chapterInfo.bgImage;
            if (chapterInfo.unlocked)
            {
                chapterStarsInfo.text = string.Format("{0} of {1}", chapterInfo.currentStars, chapterInfo.maxStars);
            }
            else
            {
                // enable text info for completion of last stage
                int targetChapter = chapterInfo.chapterNumber - 1;
                // chapterNumber counts from 1 while the chapters array counts from 0. Example:
                // locked chapter 3 gives targetChapter 2, read from chapters[1]; if that chapter
                // has 5 stages, the text is "Clear stage 2-5 to unlock."
                int targetStageCount = ChapterManager.instance.chapters[targetChapter - 1].stages.Length;
                chapterStarsInfo.text = string.Format("Clear stage {0}-{1} to unlock.", targetChapter, targetStageCount);
            }

            lockTint.SetActive(!chapterInfo.unlocked);

            // The Button is looked up here rather than in Start, so it works even when display is
            // set up before Start runs.
            button = GetComponent<Button>();
            button.interactable = chapterInfo.unlocked;
        }
    }
}
