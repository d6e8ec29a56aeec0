/*
 * Drives the stage info panel for the stage chosen in GameManager: ShowMenu sets the difficulty
 * tabs and fills either the normal reward panel or, for a completed hard level, the auto-loot
 * panel. AutoLoot grants either the stage's auto-loot item or its gold, spends energy and starts a
 * per-stage cooldown that Update ticks while isQuicklootOnCD is set. The menu lives in the "Stage
 * Screen" scene, which is loaded additively when no instance exists yet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; 
using System;
public class StageInfoMenu : MonoBehaviour
{
	public static StageInfoMenu instance;
	public GameObject panel;

	public TabButtonGroup tabGroup;
	public StageDifficultyButton easyButton;
	public StageDifficultyButton mediumButton;
	public StageDifficultyButton hardButton;

	public GameObject rewardPanel;
	public Image rewardIcon;
	public Text rewardAmount;
	public Text rewardGoldAmount;

	public GameObject playButton;
	public GameObject teamButton;

	public GameObject autoLootPanel;
	public Image autoRewardIcon;
	public Text autoRewardAmount;
	public Text autoRewardGoldAmount;

	public Image cooldownImage;
	public Text cooldownText;
	public CharacterSelectData otherCharacter;
	/// <summary>
	/// End time of the current stage's quickloot cooldown, loaded from DataManager when the
	/// auto-loot panel is shown.
	/// </summary>
	DateTime quicklootEndCooldown;

	public bool isQuicklootOnCD;

	void Awake()
	{
		SetInstanceDestroyExtra();
	}

	void Start()
	{
		SetButtons();
		// The panel starts hidden until ShowMenu is called.
		CloseMenu();
	}

	void Update()
	{
		if(isQuicklootOnCD)
		{
			UpdateQuickLootCooldown();
		}
	}

	void SetButtons()
	{
		bool isUnlocked = !otherCharacter.isLocked;
		// The play button shows only while otherCharacter is locked, and the team button only once
		// it is unlocked.
		playButton.SetActive(!isUnlocked);
		teamButton.SetActive(isUnlocked);
	}

	void SetInstanceDestroyExtra()
    {
        // The first menu keeps the instance; any later copy destroys its own object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }


    static bool HasInstance()
    {
        // With no instance, the stage scene is loaded and false returned, so ShowMenu skips that
        // call.
        if (instance == null)
        {
			CreateStageInfoMenuInstace();
			return false;
        }
		else
		{
			return true;
		}
    }

	public static void CreateStageInfoMenuInstace()
    {
		SceneManager.LoadScene("Stage Screen", LoadSceneMode.Additive);
		instance = GameObject.FindObjectOfType<StageInfoMenu>();
    }

    public static void ShowMenu()
	{
		if(!HasInstance())
			return;
		instance.SetDifficultyButtons();
		instance.SetStageInfo();
		instance.panel.SetActive(true);
	}

	public static void CloseMenu()
	{
		instance.panel.SetActive(false);
	}


	void SetDifficultyButtons()
	{
		StageInfo stageInfo = GameManager.GetSelectedStageInfo();
		
		// The tab chosen is the stage's highest available difficulty, looked up by its integer
		// value.
		SetSelectedTab(stageInfo.GetMaxDifficultyAvailable());

		easyButton.SetUnlock(stageInfo.easyLevel.isUnlocked);
		mediumButton.SetUnlock(stageInfo.mediumLevel.isUnlocked);
		hardButton.SetUnlock(stageInfo.hardLevel.isUnlocked);
	}

	void SetSelectedTab(StageInfo.Difficulty difficulty)
	{
		TabButton tab = tabGroup.tabs[(int)difficulty];
		tabGroup.SelectTab(tab);
	}

	void SetStageInfo()
	{
		StageInfo stageInfo = GameManager.GetSelectedStageInfo();
		StageLevelInfo levelInfo = stageInfo.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty);

		// Only a completed hard level offers auto-loot; every other case shows the normal reward.
		if (GameManager.instance.stageDifficulty == StageInfo.Difficulty.HARD && levelInfo.completed)
		{
			SetAutoLootPanel(levelInfo);
		}
		else
		{
			SetRewardPanel(levelInfo);
		}
	}

	void SetAutoLootPanel(StageLevelInfo stageLevelInfo)
	{
		autoLootPanel.SetActive(true);
		rewardPanel.SetActive(false);

		StageInfo stageInfo = GameManager.GetSelectedStageInfo();
		ItemAmountPair itemRewards = stageInfo.autoLootReward;

		autoRewardIcon.sprite = itemRewards.inventoryItem.icon;
		// With autoLootGold 50 this reads "/ 50".
		autoRewardGoldAmount.text = "/ " + stageInfo.autoLootGold.ToString();
		
		if (itemRewards.amount > 1)
		{
			autoRewardAmount.text = "x" + itemRewards.amount.ToString();
		}
		else
		{
			autoRewardAmount.text = string.Empty;
		}

		LoadQuicklootCooldown();
	}

	void LoadQuicklootCooldown()
	{
		StageInfo stageInfo = GameManager.GetSelectedStageInfo();

		// Same key format AutoLoot saves under, so each stage reads its own cooldown.
		quicklootEndCooldown = DataManager.GetQuicklootEndCooldown(stageInfo.chapterNumber + "-" + stageInfo.stageNumber);
		if(quicklootEndCooldown > DateTime.Now)
		{
			isQuicklootOnCD = true;
		}
		else
		{
			isQuicklootOnCD = false;
		}

		UpdateQuickLootCooldown();
	}

	void UpdateQuickLootCooldown()
	{
		// Example: 3725 seconds left gives h 1, m 2, s 5, shown as "1:02:05"; the fill is the
		// fraction of the full cooldown still left.
		int secondsLeft = (int)(quicklootEndCooldown - DateTime.Now).TotalSeconds;
		if (secondsLeft > 0)
		{
			cooldownImage.gameObject.SetActive(true);

			float timeRatio = 1f * secondsLeft / GlobalConstants.QUICK_LOOT_COOLDOWN_SEC;
			cooldownImage.fillAmount = timeRatio;

			int h = secondsLeft / 3600;
			int m = ((secondsLeft % 3600) / 60);
			int s = ((secondsLeft % 3600) % 60);
			cooldownText.text = $"{h}:{m:00}:{s:00}";
		}
		else
		{
			// Once time runs out the flag is cleared, so Update stops calling this.
			cooldownImage.gameObject.SetActive(false);
			isQuicklootOnCD = false;
			cooldownImage.fillAmount = 0;
			cooldownText.text = string.Empty;
		}
	}

	void SetRewardPanel(StageLevelInfo stageLevelInfo)
	{
		autoLootPanel.SetActive(false);
		rewardPanel.SetActive(true);

		ItemAmountPair itemRewards = stageLevelInfo.reward;
		rewardIcon.sprite = itemRewards.inventoryItem.icon;
		rewardGoldAmount.text = "+" + stageLevelInfo.goldReward;
		// The item count is always blank here, unlike the auto-loot panel.
		rewardAmount.text = string.Empty;
	}

    public static void StageDifficultyChanged()
	{
		instance.SetStageInfo();
	}

	public void ShowTeamSelect()
    {
		PanelsManager.ShowTeamSelectScreen();
    }

    public void AutoLoot()
	{
		if(!HasEnergyForAutoLoot())
			return;

		if(isQuicklootOnCD)
			return;

		StageInfo stageInfo = GameManager.GetSelectedStageInfo();
		StageLevelInfo levelInfo = stageInfo.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty);
		ItemAmountPair itemAmount = stageInfo.autoLootReward;

		// Random.Range with integer bounds excludes the max, so this is 0 or 1, an even chance of
		// gold instead of the item.
		bool isGettingGold = UnityEngine.Random.Range(0, 2) == 1;
		if(isGettingGold)
		{
			itemAmount = new ItemAmountPair();
			// Gold is taken as the item at index 1 of the inventory list, with the amount
			// autoLootGold.
			itemAmount.inventoryItem = Inventory.instance.itemsList[1];
			itemAmount.amount = stageInfo.autoLootGold;
		}

		RewardMenu.AddItem(itemAmount);
		double quicklootCDSeconds = GlobalConstants.QUICK_LOOT_COOLDOWN_SEC;
		DateTime endCooldown = DateTime.Now.AddSeconds(quicklootCDSeconds);

		// The cooldown is stored per chapter and stage, like "2-5", so each stage has its own timer.
		DataManager.SaveQuicklootEndCooldown(endCooldown, stageInfo.chapterNumber + "-" + stageInfo.stageNumber);

		EnergyManager.instance.ConsumeEnergy(GlobalConstants.AUTO_LOOT_ENERGY_COST);
		Inventory.instance.AddItem(itemAmount.inventoryItem, itemAmount.amount);
		CloseMenu();
	}

	bool HasEnergyForAutoLoot()
    {
		bool hasEnergy = false;
		if(EnergyManager.instance.energy >= GlobalConstants.AUTO_LOOT_ENERGY_COST)
        {
			hasEnergy = true;
        }

		return hasEnergy;
    }

	public void Play()
	{
		// Playing costs a fixed 2 energy; with less, nothing happens.
		if (EnergyManager.instance.energy >= 2)
		{
			EnergyManager.instance.ConsumeEnergy(2);
			StageInfo stageInfo = GameManager.GetSelectedStageInfo();
			StageLevelInfo levelInfo = stageInfo.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty);
			levelInfo.Play();
		}
	}
}
