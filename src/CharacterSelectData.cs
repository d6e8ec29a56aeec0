/*
 * Holds one character's portraits, unlock state and level progression, and checks the costs of
 * levelling up, raising the level cap and unlocking against item counts, coins and gems read from
 * the Inventory singleton. Costs come from curves on CharacterScreenManager, looked up by the
 * current level or cap. The Can methods only check and can show a notification. LevelUp, CapUp and
 * Unlock change state and persist it through DataManager under this object's name, but deduct
 * nothing and do not call the checks themselves. SetLevel restores saved level data.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CharacterSelectData : LoopingContentData
{
    public Sprite characterPortrait;
    public Sprite lockedCharacterPortrait;
    public Sprite teksPortait;
    public InventoryItem tansan;
    public InventoryItem orb;
    public int unlockTansansRequirement;
    public int unlockCoinsRequirement;
    public UnlockablePlayerMoves unlockableMoves;
    public PlayerPackage package;

    public bool isLocked = true;
    /// <summary>
    /// These defaults match the fallback that SetLevel applies when no saved data exists.
    /// </summary>
    public int currentLevelCap = 10;
    public int currentLevel = 1;

    /// <summary>
    /// Checks tansan first, then coins, then the cap. The first failing resource check shows its
    /// notification and returns false. Hitting the cap returns false with no message, so a
    /// character at level 10 with a cap of 10 fails silently even when it can pay.
    /// </summary>
    public bool CanLevelUp(bool showNotif = true)
    {
        bool canLevelUp = true;

        // Both costs are looked up by currentLevel, so going from level n to n+1 costs the curve
        // values at n.
        int levelUpCost = CharacterScreenManager.instance.levelUpCostGrowthCurve.GetLevelValue(currentLevel);
        int tansanCost = CharacterScreenManager.instance.tansanCostCurve.GetLevelValue(currentLevel);
        int currentAmountOfTansan = Inventory.instance.GetItemCount(tansan);

        if (currentAmountOfTansan < tansanCost)
        {
            if(showNotif)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH TANSAN");
            }
            

            return false;
        }

        if (levelUpCost > Inventory.instance.coins)
        {
            if (showNotif)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH COINS");
            }
            return false;
        }

        

        if(currentLevel >= currentLevelCap)
        {
            return false;
        }

        return canLevelUp;
    }
    /// <summary>
    /// Checks orbs, then gems, with both costs looked up by currentLevelCap. Nothing here limits
    /// how high the cap can go.
    /// </summary>
    public bool CanCapUp(bool showNotif = true)
    {
        bool canCapLevelUp = true;

        int capUpCost = CharacterScreenManager.instance.capUpCostGrowthCurve.GetLevelValue(currentLevelCap);
        int orbCost = CharacterScreenManager.instance.orbCostCurve.GetLevelValue(currentLevelCap);
        int currentAmountOfOrb = Inventory.instance.GetItemCount(orb);
        
        if (currentAmountOfOrb < orbCost)
        {
            if (showNotif)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH ORBS");
            }
            return false;
        }

        if (capUpCost > Inventory.instance.gems)
        {
            if (showNotif)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH Gem");
            }
            return false;
        }
        return canCapLevelUp;
    }
    /// <summary>
    /// Also returns false, with no notification, once currentLevel has reached currentLevelCap.
    /// isLocked is not consulted.
    /// </summary>
    public bool CanUnlock(bool showNotif = true)
    {
        bool canUnlock = true;

        int currentAmountOfTansan = Inventory.instance.GetItemCount(tansan);

        if (currentAmountOfTansan < unlockTansansRequirement)
        {
            if (showNotif == true)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH TANSAN");
            }
            return false;
        }

        if (unlockCoinsRequirement > Inventory.instance.coins)
        {
            if (showNotif == true)
            {
                CharacterScreenManager.instance.ShowNotif("NOT ENOUGH COINS");
            }
            return false;
        }

        if(currentLevel >= currentLevelCap)
        {
            canUnlock = false;
        }

        return canUnlock;
    }

    /// <summary>
    /// Increments with no bound check. The save record carries both level and cap, so both are
    /// written, and one LEVEL_UP_CHARACTER daily quest event is reported.
    /// </summary>
    public void LevelUp()
    {
        currentLevel++;

        LevelData data = new LevelData();
        data.currentLevel = currentLevel;
        data.currentLevelCap = currentLevelCap;
        

        DataManager.SaveCharacterLevel(this.name, data);

        DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.LEVEL_UP_CHARACTER, 1);
    }
    /// <summary>
    /// Persists the new cap the same way as LevelUp, but reports no daily quest event.
    /// </summary>
    public void CapUp()
    {
        currentLevelCap++;

        LevelData data = new LevelData();
        data.currentLevel = currentLevel;
        data.currentLevelCap = currentLevelCap;


        DataManager.SaveCharacterLevel(this.name, data);
    }

    public void Unlock()
    {
        DataManager.UnlockCharacter(this.name);
        isLocked = false;
    }
    /// <summary>
    /// A null record means nothing was saved for this character, so level 1 and cap 10 are used.
    /// </summary>
    public void SetLevel(LevelData data)
    {
        if (data != null)
        {
            currentLevel = data.currentLevel;
            currentLevelCap = data.currentLevelCap;
        }
        else
        {
            currentLevel = 1;
            currentLevelCap = 10;
        }
    }

   
}
