/*
 * Asset that describes one stage: its chapter and stage numbers, one level per difficulty with
 * rewards and a scene name, and the auto-loot rewards. Helpers pick a difficulty from unlock or
 * completion flags. AutoLoot spends energy to grant the auto-loot item and gold, lists them on the
 * reward menu, and saves a cooldown end time keyed by chapter and stage. StageLevelInfo is a
 * struct, so the levels returned here are copies.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class StageInfo : ScriptableObject
{ 
    public enum Difficulty
    {
        EASY,
        MEDIUM,
        HARD
    }
    public int chapterNumber;
    public int stageNumber;
    public bool unlocked;
    public WeaknessTriangle.Element recommendedType;

    [TabGroup("EASY")]
    public StageLevelInfo easyLevel;
    [TabGroup("MEDIUM")]
    public StageLevelInfo mediumLevel;
    [TabGroup("HARD")]
    public StageLevelInfo hardLevel;

    [TabGroup("AUTOLOOT")]
    public InventoryItem.CurrencyType[] autolootTypes;
    [TabGroup("AUTOLOOT")]
    public ItemAmountPair autoLootReward;
    [TabGroup("AUTOLOOT")]
    public int autoLootGold;

    /// <summary>
    /// Checks the highest tier first, so HARD wins when both HARD and MEDIUM are unlocked.
    /// </summary>
    public Difficulty GetMaxDifficultyAvailable()
    {
        if (hardLevel.isUnlocked)
            return Difficulty.HARD;
        if (mediumLevel.isUnlocked)
            return Difficulty.MEDIUM;
        return Difficulty.EASY;
    }

    public StageLevelInfo GetLevelInfoOfDifficulty(Difficulty difficulty)
    {
        if (difficulty == Difficulty.EASY)
            return easyLevel;
        if (difficulty == Difficulty.MEDIUM)
            return mediumLevel;
        if (difficulty == Difficulty.HARD)
            return hardLevel;
        // Only a value outside the enum reaches this line, and it returns a level with every field
        // at its default.
        return new StageLevelInfo();
    }

    public Difficulty GetLastAvailableDifficulty()
    {
        // Offers the tier after the highest completed one: a completed MEDIUM gives HARD, and a
        // completed EASY alone gives MEDIUM.
        if (mediumLevel.completed)
            return Difficulty.HARD;
        if (easyLevel.completed)
            return Difficulty.MEDIUM;
        return Difficulty.EASY;
    }

    public bool AutoLoot()
    {
        // Returns false without changing anything when energy is below the cost. Otherwise the
        // energy is consumed before the rewards are added.
        if (EnergyManager.instance.energy < GlobalConstants.AUTO_LOOT_ENERGY_COST) {return false;}

        EnergyManager.instance.ConsumeEnergy(GlobalConstants.AUTO_LOOT_ENERGY_COST);
        ItemAmountPair pair = autoLootReward;
        Inventory.instance.AddItem(pair.inventoryItem, pair.amount);
        RewardMenu.AddItem(pair);

        pair = new ItemAmountPair();
        // The autoLootGold amount is added as the item at index 1 of itemsList.
        pair.inventoryItem = Inventory.instance.itemsList[1];
        pair.amount = autoLootGold;
        Inventory.instance.AddItem(pair.inventoryItem, pair.amount);
        RewardMenu.AddItem(pair);

        SaveAutoLootCD();

        return true;
    }

    void SaveAutoLootCD()
    {
        // Example key: chapter 2, stage 3 gives "2-3". The cooldown ends at local time plus
        // QUICK_LOOT_COOLDOWN_SEC seconds.
        string uniqueKey = chapterNumber + "-" + stageNumber;
        double interval = GlobalConstants.QUICK_LOOT_COOLDOWN_SEC;
        System.DateTime finishTime = System.DateTime.Now.AddSeconds(interval);

        DataManager.SaveQuicklootEndCooldown(finishTime, uniqueKey);
    }
}

[System.Serializable]
public struct StageLevelInfo
{
    public int level;
    public bool isUnlocked;
    public string stageSceneName;
    public ItemAmountPair reward;
    public int goldReward;
    public bool completed;
    public int gemReward;

    /// <summary>
    /// Loads the scene named for this difficulty level.
    /// </summary>
    public void Play()
    {
        SceneLoaderMain.LoadScene(stageSceneName);
    }
}
