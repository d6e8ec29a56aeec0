/*
 * Runs a daily quest system. A persistent singleton draws three quests from the available pool
 * each calendar day, adds a fixed bonus quest as the fourth slot, and saves the chosen indexes,
 * start time and per-slot progress through DataManager. On Start it first appends roster quests
 * that saved data marks as unlocked, then either reloads today's quests and progress or, on a new
 * day, clears progress and draws a new set. Game code reports activity through the static
 * RegisterEvent, which advances every current slot whose quest listens to that event. Each
 * DailyQuestProgress then saves itself under its own slot index.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class DailyQuest: ScriptableObject
{
    public DailyQuestManager.QuestEvent questEvent;
    [TextArea] public string infoFormat = "DO QUEST FOR <color=#ffa500ff>{0}</color> TIMES.";

    public Reward reward;
    public int requiredValue = 10;

    /// <summary>
    /// Creates fresh, unclaimed progress at zero that refers back to this quest asset.
    /// </summary>
    public DailyQuestProgress ToProgress()
    {
        return new DailyQuestProgress
        {
            quest = this,
            currentValue = 0
        };
    }
}
[System.Serializable]
public class DailyQuestProgress
{
    public DailyQuest quest;

    public int currentValue = 0;
    public bool claimed = false;

    /// <summary>
    /// Adds the value and clamps the result to requiredValue so that IsComplete's equality test can
    /// match. For example, with a target of 10, a value of 8 plus 5 becomes 10. Nothing clamps the
    /// result from below.
    /// </summary>
    public void Increment(int value)
    {
        currentValue += value;
        if(currentValue > quest.requiredValue)
        {
            currentValue = quest.requiredValue;
        }
        SaveData();
    }
    /// <summary>
    /// Sets an absolute value, clamped the same way as Increment.
    /// </summary>
    public void Replace(int value)
    {
        currentValue = value;
        if (currentValue > quest.requiredValue)
        {
            currentValue = quest.requiredValue;
        }
        SaveData();
    }

    /// <summary>
    /// Saves only while this object sits in currentQuests, because the slot index is the save key.
    /// </summary>
    public void SaveData()
    {
        int currentIndex = GetCurrentQuestIndex();
        if(currentIndex != -1)
        {
            DataManager.SaveDailyQuestProgress(currentIndex, ToData());
        }
    }

    public bool IsComplete()
    {
        return currentValue == quest.requiredValue;
    }

    /// <summary>
    /// Compares by reference and returns -1 when this object is not in the current slots.
    /// </summary>
    public int GetCurrentQuestIndex()
    {
        int currentIndex = -1;
        for (int i = 0; i < DailyQuestManager.instance.currentQuests.Length; i++)
        {
            if(DailyQuestManager.instance.currentQuests[i] == this)
            {
                currentIndex = i;
                break;
            }
        }
        return currentIndex;
    }

    public DailyQuestProgressData ToData()
    {
        return new DailyQuestProgressData
        {
            currentValue = currentValue,
            claimed = claimed
        };
    }
}
public class DailyQuestManager: MonoBehaviour
{

    public static DailyQuestManager instance;

    /// <summary>
    /// Saved unlock indexes are positions in this array.
    /// </summary>
    public DailyQuest[] questRosters;
    /// <summary>
    /// Holds the base pool, which LoadAvailableDQs extends with unlocked roster quests. The saved
    /// daily indexes are positions in the resulting array.
    /// </summary>
    public DailyQuest[] availableQuests;
    public DailyQuest bonusQuest;

    public System.DateTime dailyQuestStart;
    /// <summary>
    /// Holds three daily slots at indexes 0 to 2 and the bonus quest at index 3.
    /// </summary>
    public DailyQuestProgress[] currentQuests;

    public bool featureUnlocked;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            featureUnlocked = DataManager.IsDQFeatureUnlocked();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        // Must run before the quests are loaded or reset, because both index into availableQuests.
        LoadAvailableDQs();
        dailyQuestStart = DataManager.GetDailyQuestStart();

        if (IsSameDay())
        {
            LoadDailyQuests();
            LoadDailyQuestProgress();
        }
        else
        {
                ResetDailyQuests();
        }
        if (DailyQuestMenu.instance != null)
        {
            DailyQuestMenu.instance.Initialize();
        }
    }

    private void LoadAvailableDQs()
    {
        List<int> unlockedDQsIndexes = DataManager.GetUnlockedDQIndexes();
        // With no saved unlocks the pool is left as configured. Indexes past the end of
        // questRosters are skipped.
        if(unlockedDQsIndexes.Count > 0)
        {

            List<DailyQuest> unlockedDQ = new();

            for (int i = 0; i < availableQuests.Length; i++)
            {
                unlockedDQ.Add(availableQuests[i]);
            }

            for (int i = 0; i < unlockedDQsIndexes.Count; i++)
            {
                int currentQuestIndex = unlockedDQsIndexes[i];
                if (currentQuestIndex < questRosters.Length)
                {
                    unlockedDQ.Add(questRosters[currentQuestIndex]);
                }
            }
            availableQuests = unlockedDQ.ToArray();
        }
    }

    /// <summary>
    /// Only records the roster index in saved data. availableQuests does not change until
    /// LoadAvailableDQs runs again on a later Start. Quests already available, quests not in the
    /// roster and indexes already saved are all ignored.
    /// </summary>
    public void TryUnlockDQ(DailyQuest dailyQuest)
    {
        if(System.Array.IndexOf(availableQuests, dailyQuest) == -1)
        {
            int dqIndex = System.Array.IndexOf(questRosters, dailyQuest);
            if(dqIndex == -1)
            {
                return;
            }

            List<int> unlockedDQIndexes = DataManager.GetUnlockedDQIndexes();
            if (unlockedDQIndexes.Contains(dqIndex)) { return; }
            unlockedDQIndexes.Add(dqIndex);

            DataManager.SaveUnlockedDQIndexes(unlockedDQIndexes);
        }


    }

    /// <summary>
    /// Compares local calendar dates. The comparison only happens in Start, so a new set is drawn
    /// on the first Start after midnight.
    /// </summary>
    private bool IsSameDay()
    {
        if(dailyQuestStart.Date == System.DateTime.Now.Date)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Deletes the old progress before saving the new start time and indexes, so stale progress
    /// cannot load against the new quests.
    /// </summary>
    public void ResetDailyQuests()
    {
        DataManager.DeleteDailyQuestProgress();

        dailyQuestStart = System.DateTime.Now;
        DataManager.SaveDailyQuestStart(dailyQuestStart);

        int[] randomDQIndexes = Misc.GetRandomIndexesNoRepeat(availableQuests.Length, 3);

        DataManager.SaveDailyQuestIndexes(randomDQIndexes);

        SetCurrentQuestByIndex(randomDQIndexes);
    }
    public void LoadDailyQuests()
    {
        int[] dailyQuestIndexes = DataManager.GetDailyQuestIndexes();
        SetCurrentQuestByIndex(dailyQuestIndexes);
    }

    /// <summary>
    /// Saved progress replaces the fresh progress slot by slot, including the bonus slot. Slots
    /// with no saved data keep zero progress.
    /// </summary>
    public void LoadDailyQuestProgress()
    {
        for (int i = 0; i < currentQuests.Length; i++)
        {
            DailyQuestProgressData progressData = DataManager.GetDailyQuestProgress(i);
            if (progressData != null)
            {
                currentQuests[i] = progressData.ToProgress(currentQuests[i]);
            }
        }
    }

    /// <summary>
    /// Always builds four slots. A daily slot whose index is missing or out of range is left null.
    /// </summary>
    private void SetCurrentQuestByIndex(int[] indexes)
    {
        currentQuests = new DailyQuestProgress[4];

        //4 = 3daily quests + 1 bonus
        for (int i = 0; i < currentQuests.Length - 1; i++)
        {
            if (i < indexes.Length)//to making sure not exceeding array index
            {
                int currentIndex = indexes[i];

                if (currentIndex < availableQuests.Length)
                {
                    currentQuests[i] = availableQuests[currentIndex].ToProgress();
                }
            }
        }
        currentQuests[3] = bonusQuest.ToProgress();
    }

    #region Bonus Quest
    /// <summary>
    /// Writes the count of completed daily slots directly, without clamping or saving. For example,
    /// two finished daily quests give the bonus a value of 2.
    /// </summary>
    public void UpdateBonusQuestProgress()
    {
        if(currentQuests.Length >= 4)
        {
            currentQuests[3].currentValue = instance.GetCompletedDailyQuestCount();
        }
    }
    /// <summary>
    /// Counts only the three daily slots.
    /// </summary>
    public int GetCompletedDailyQuestCount()
    {
        int currentValue = 0;
        for (int i = 0; i < 3; i++)
        {
            if (currentQuests[i].IsComplete())
            {
                currentValue++;
            }
        }
        return currentValue;
    }
    #endregion

    #region Static
    /// <summary>
    /// Odin's Button attribute exposes this method as a button in the inspector.
    /// </summary>
    [Button]
    public void UnlockFeature()
    {
        DataManager.UnlockDQFeature();
        featureUnlocked = true;
    }
    /// <summary>
    /// Does nothing without a manager or while the feature is locked. Every slot whose quest
    /// matches the event is updated, the bonus slot included. Normally the value is added. With
    /// replacement it acts as a new best that applies only when it is higher, so 15 over a stored
    /// 12 sets 15, capped to the target, while 9 changes nothing.
    /// </summary>
    public static void RegisterEvent(QuestEvent questEvent, int value, bool replacement = false)
    {
        if(instance == null)
        {
            return;
        }
        if(!instance.featureUnlocked)
        {
            return;
        }

        for (int i = 0; i < instance.currentQuests.Length; i++)
        {
            if(instance.currentQuests[i].quest.questEvent == questEvent)
            {
                if(replacement)
                {
                    if (instance.currentQuests[i].currentValue < value)
                    {
                        instance.currentQuests[i].Replace(value);
                    }
                }
                else
                {
                    instance.currentQuests[i].Increment(value);
                }
            }
        }
    }
    /// <summary>
    /// Returns the first slot holding this quest asset, or null if there is none.
    /// </summary>
    public DailyQuestProgress GetQuestProgress(DailyQuest quest)
    {
        for (int i = 0; i < currentQuests.Length; i++)
        {
            if(currentQuests[i].quest == quest)
            {
                return currentQuests[i];
            }
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Unity serializes enum fields in assets as integers, so inserting or reordering members
    /// shifts the events that existing quest assets refer to.
    /// </summary>
    public enum QuestEvent
    {
        //stage
        COMPLETE_STAGE,

        //level
        LEVEL_UP_CHARACTER,

        //currency
        SPEND_COIN,
        SPEND_ENERGY,

        //Shop
        PURCHASE_ITEM,

        //Cat
        FEED_CAT,


        //ads
        WATCH_AD,

        //Character related
        PICK_UP_ITEM,
        THROW_ENEMY,
        DO_CHARGE_ATTACK,
        DO_DASH_ATTACK,
        DO_JUMP_ATTACK,
        DO_SPECIAL_ATTACK,
        KO_ENEMY_W_JUMP_ATTACK,
        KO_ENEMY_W_CHARGE_ATTACK,
        KO_ENEMY_W_DASH_ATTACK,
        KO_ENEMY_W_WEAPON,
        KO_ENEMY_W_GRAB_ATTACK,
        USE_ENERGY,

        COMBO_COUNT,
        DAMAGE_DEALT,
        KO_ENEMY_POWER_TYPE,
        KO_ENEMY_SPEED_TYPE,
        KO_ENEMY_TECH_TYPE,
        USE_POWER_CHARACTER,
        USE_SPEED_CHARACTER,
        USE_TECH_CHARACTER,

        //bonus
        COMPLETE_DAILY_QUEST,

    }
}
