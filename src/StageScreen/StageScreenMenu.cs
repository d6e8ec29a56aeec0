/*
 * Drives the stage screen flow: chapter buttons lead to SelectChapter, stage buttons to
 * SelectStage, and the difficulty menu to Play, each step storing its choice on this object. Play
 * then reads the stored stage, so SelectStage must be called before it. Play checks and spends
 * energy, hands the stage, difficulty and chosen character to GameManager, reports the character's
 * element as a daily quest event, saves the loadout, and starts the level after a short Invoke
 * delay.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using StageScreen;

namespace StageScreen
{
    public class StageScreenMenu : MonoBehaviour
    {
        /// <summary>
        /// Energy spent per Play and the threshold for the play button colour; static, so the value
        /// is shared by every instance.
        /// </summary>
        public static int energyPerPlayCost = 2;

        /// <summary>
        /// Set in Awake, so the last StageScreenMenu to wake is the one other code reaches.
        /// </summary>
        public static StageScreenMenu instance;   

        [TabGroup("Chapters")]
        public ChapterInfo[] chapters;

        [TabGroup("Menus")]
        public StageButtonsMenu stageButtonsMenu;

        [TabGroup("Menus")]
        public ChapterButtonsMenu chapterButtonsMenu;

        [TabGroup("Menus")]
        public StageDifficultyMenu stageDifficultyMenu;

        public ChapterInfo selectedChapterInfo;
        public StageInfo selectedStageinfo;

        public GameObject chaptersPanel;

        [TabGroup("Play Button")]
        public Button btnPlay;

        [TabGroup("Play Button")]
        public Color noEnergyColor;

        [TabGroup("Play Button")]
        public GameObject noEnergyNotif;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            chapterButtonsMenu.InitializeDisplay(chapters);
            // Called only here in this class, so the colour reflects energy at Start and changes
            // later only if other code calls SetPlayButton.
            SetPlayButton();    // set play button appearance based on energy
        }

        public void SelectChapter(ChapterInfo selectedChapter)
        {
            selectedChapterInfo = selectedChapter;

            // Hides the chapter list so the stage list shown next takes its place.
            chapterButtonsMenu.gameObject.SetActive(false);
            
            stageButtonsMenu.Show(selectedChapter); 
        }

        public void SelectStage(StageInfo selectedStage)
        {
            selectedStageinfo = selectedStage;
            // Passes the chapter stored by SelectChapter, so a stage picked before any chapter
            // passes a null chapter.
            stageDifficultyMenu.Show(selectedStage, selectedChapterInfo);
        }

        public void Play(StageInfo.Difficulty selectedDifficulty)
        {
            // With the cost of 2, energy 1 stops here and shows the notice, while energy 2 goes
            // on.
            if (!HasEnergyForPlay())
            {
                Debug.Log("Not Enough Energy!");
                CreatNotif();
                return;
            }

            // Energy is spent before any setup, so a failure in the steps below leaves it spent.
            EnergyManager.instance.ConsumeEnergy(energyPerPlayCost);

            GameManager.SetSelectedStageInfo(selectedStageinfo, selectedDifficulty);
            // Must run before RegisterUsedCharacterType, which reads the character this puts in
            // slot 0.
            SetSelectedCharacter();
            RegisterUsedCharacterType();
            SaveLoadOut();

            // Invoke finds the method by name as a string, so renaming PlaySelectedStage breaks
            // this call without a compile error.
            Invoke("PlaySelectedStage", 0.005f); // play selected stage after short delay
        }

        void CreatNotif()
        {
            Transform parent = noEnergyNotif.transform.parent;
            // Each call clones the notice template into the same parent, so repeated taps stack
            // several copies.
            Instantiate(noEnergyNotif, parent).SetActive(true);
        }

        public void SetPlayButton()
        {
            if (EnergyManager.instance.energy >= energyPerPlayCost)
            {
                btnPlay.image.color = Color.white;
            }
            else
            {
                btnPlay.image.color = noEnergyColor;
            }
        }

        void PlaySelectedStage()
        {
            // Reads the difficulty back from GameManager.instance.stageDifficulty, not from the
            // argument Play received.
            instance.selectedStageinfo.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty).Play();
        }

        void SaveLoadOut()
        {
            int index = stageDifficultyMenu.characterSelectionMenu.currentIndex;
            // Stores the character index under this stage's chapter and stage numbers.
            DataManager.SaveLoadOut(selectedStageinfo.chapterNumber, selectedStageinfo.stageNumber, index);
        }

        void SetSelectedCharacter()
        {
            GameManager.instance.selectedCharactersData[0] = CharacterManager.instance.characters[stageDifficultyMenu.characterSelectionMenu.currentIndex];
        }

        void RegisterUsedCharacterType()
        {
            // An element other than the three listed registers no quest event.
            switch (GameManager.instance.selectedCharactersData[0].package.player.element)
            {
                case WeaknessTriangle.Element.POWER:
                    DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.USE_POWER_CHARACTER, 1, false);
                    break;
                case WeaknessTriangle.Element.SPEED:
                    DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.USE_SPEED_CHARACTER, 1, false);
                    break;
                case WeaknessTriangle.Element.TECH:
                    DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.USE_TECH_CHARACTER, 1, false);
                    break;
            }
        }

        bool HasEnergyForPlay()
        {
            if (EnergyManager.instance.energy < energyPerPlayCost)
            {
                return false;
            }

            return true;
        }

        public int GetTotalStars()
        {
            int total = 0;
            for (int i = 0; i < chapters.Length; i++)
            {
                // Sums the stars stored per chapter number, so chapters sharing a number count
                // that number twice.
                total += DataManager.GetStars(chapters[i].chapterNumber);
            }
            return total;
        }
    }
}
