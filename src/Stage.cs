/*
 * Runs one stage. InitializeStage enables the first section and builds the player packages. It
 * then places the current player at the active section's start, makes the camera follow that
 * player and gives control. Until the stage is done, each frame checks whether the last section is
 * complete. When it is, a daily-quest event is recorded and OnStageComplete runs, either at once
 * or after the end-of-stage dialogue ends. Completion grants rewards and fires onStageComplete.
 * After a delay the player plays the victory pose, the victory screen opens, and progress is
 * saved.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public static Stage instance;
    public StageLevelInfo stageLevelInfo;
    public delegate void StageEvent();
    public Section[] sections;
    public StageEvent onStageComplete;
    public bool isComplete;

    void Awake() 
    {
        instance = this;
    }

    void Start()
    {
        // Adds a handler that records the first play in PlayerPrefs when the stage completes.
        onStageComplete += () => {PlayerPrefs.SetInt("First Play", 1);};
    }

    void Update() 
    {
        // isComplete stops the completion flow from starting again on later frames.
        if (isComplete) {return;}
        if (IsStageComplete())
        {
            Debug.Log("Complete!");
            isComplete = true;
            DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.COMPLETE_STAGE, 1);
            if (DialogueSystem.DialogueManager.instance != null && DialogueSystem.DialogueManager.instance.TryStageEndDialogues())
            {
                // OnStageComplete unsubscribes itself, so it runs once after the dialogue ends.
                DialogueSystem.DialogueManager.instance.OnDialogueEndEvent += OnStageComplete;
            }
            else
            {
                OnStageComplete();
            }
        }
    }

    public void InitializeStage()
    {
        // Order matters: the section must be active before SetPlayerPosition looks it up, and the
        // packages must exist before currentPlayer is used.
        EnableSection(0);
        InstantiatePlayerPackage();
        SetPlayerPosition();
        PlayerCharacterContainer.instance.currentPlayer.EnableController();
    }

    void EnableSection(int index)
    {
        sections[index].gameObject.SetActive(true);
    }

    void InstantiatePlayerPackage()
    {
        PlayerCharacterContainer.InstantiatePackages();
    }

    public void SetPlayerPosition()
    {
        Section section = Section.GetActiveSection();
        if (section == null) {return;}
        Vector3 position = section.playerStartPoint.position;
        PlayerCharacterContainer.instance.currentPlayer.SetNewPosition(position);
        InitializeCameraController();
    }

    void InitializeCameraController()
    {
        CameraBoundsController.instance.targetCharacter = PlayerCharacterContainer.instance.currentPlayer;
        CameraBoundsController.instance.InitializeCamera();
    }

    bool IsStageComplete()
    {
        int index = sections.Length - 1;
        Section lastSection = sections[index];
        if (lastSection.IsSectionComplete())
        {
            return true;
        }
        return false;
    }

    void OnStageComplete()
    {
        Debug.Log("ON STAGE COMPLETE");
        if (DialogueSystem.DialogueManager.instance != null) {DialogueSystem.DialogueManager.instance.OnDialogueEndEvent -= OnStageComplete;}
        Award();
        if (onStageComplete != null)
        {
            onStageComplete();
        }
        // EndStage is called by name after GlobalConstants.VICTORY_DELAY seconds.
        Invoke("EndStage", GlobalConstants.VICTORY_DELAY);
    }

    public void EndStage()
    {
        PlayerCharacterContainer.instance.currentPlayer.DisableController();
        PlayerCharacterContainer.instance.currentPlayer.movement.Idle();
        PlayerCharacterContainer.instance.currentPlayer.playerAction.Victory();
        VictoryScreen.instance.Initialize();
        UpdateStageData();
    }

    void Award()
    {
        // First clears give the level rewards; repeat clears give the stage's auto-loot rewards.
        // The saved completion is what the selected stage's level carries.
        if (!GameManager.GetSelectedStageInfo().GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty).completed)
        {
            Inventory.instance.AddGem(stageLevelInfo.gemReward);
            Inventory.instance.AddCoins(stageLevelInfo.goldReward);
            Inventory.instance.AddItem(stageLevelInfo.reward.inventoryItem, stageLevelInfo.reward.amount);
        }
        else
        {
            StageInfo stageInfo = GameManager.instance.selectedStageInfo;
            Inventory.instance.AddCoins(stageInfo.autoLootGold);
            Inventory.instance.AddItem(stageInfo.autoLootReward.inventoryItem, stageInfo.autoLootReward.amount);
        }
    }

    void UpdateStageData()
    {
        Debug.Log("COMPLETE!");
        StageInfo stageInfo = GameManager.GetSelectedStageInfo();
        StageData stageData = DataManager.GetStageData(stageInfo.chapterNumber, stageInfo.stageNumber);

        // The enum value indexes difficultyData: EASY is 0, MEDIUM is 1 and HARD is 2.
        int diffIndex = (int)GameManager.instance.stageDifficulty;

        // A difficulty that is already completed adds no new star and unlocks nothing.
        if (stageData.difficultyData[diffIndex].completed) {return;}
        
        stageData.difficultyData[diffIndex].completed = true;
        stageData.UnlockNextDifficulty(diffIndex);

        AddStar();

        DataManager.SaveStage(stageData, stageInfo.chapterNumber, stageInfo.stageNumber);

        UnlockNextStage(stageInfo.chapterNumber, stageInfo.stageNumber);
    }

    void UnlockNextStage(int currentChapter, int currentStageNumber)
    {
        // Marks the next stage in the same chapter as unlocked and saves it under stage number +
        // 1.
        StageData stageData = DataManager.GetStageData(currentChapter, currentStageNumber + 1);
        stageData.unlocked = true;
        DataManager.SaveStage(stageData, currentChapter, currentStageNumber + 1);

        if (IsLastStage(currentChapter, currentStageNumber))
        {
            DataManager.UnlockChapter(currentChapter + 1);
        }
    }

    bool IsLastStage(int chapter, int stage)
    {
        if (ChapterManager.instance == null) {return false;}
        // Chapters are numbered from 1, so chapter n sits at index n - 1. A stage number at or
        // beyond the chapter's stage count marks the last stage, for example stage 5 of a 5-stage
        // chapter. Without a ChapterManager this reports false, so no chapter unlocks.
        int index = chapter - 1;
        ChapterInfo chapterInfo = ChapterManager.instance.chapters[index];
        if (stage >= chapterInfo.stages.Length) {return true;}
        return false;
    }

    void AddStar()
    {
        StageInfo stageInfo = GameManager.GetSelectedStageInfo();
        // Stars are stored per chapter, and each first clear of a difficulty adds one.
        int currentStars = DataManager.GetStars(stageInfo.chapterNumber);
        currentStars += 1;
        DataManager.SaveStar(stageInfo.chapterNumber, currentStars);
    }
}
