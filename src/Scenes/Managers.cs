using System.Collections.Generic;
using Cats;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The singletons the scenes share: those of the overworld and battle scenes (Add), and those
    /// kept across scenes from the title on (AddKept; a later copy gives way to the first).
    /// </summary>
    public static class Managers
    {
        public static void Add(GameAssets assets, Transform parent)
        {
            Build.Object("Inventory", parent).AddComponent<Inventory>().itemsList = new List<InventoryItem>(assets.items);
            Build.Object("Cats", parent).AddComponent<CatSystem>().cats = assets.cats;
            Build.Object("Chapters", parent).AddComponent<ChapterManager>().chapters = assets.chapters;
            Build.Object("Energy", parent).AddComponent<EnergyManager>();
            Build.Object("Auto Loot", parent).AddComponent<AutoLootManager>();
        }

        /// <summary>
        /// GameManager and DailyQuestManager, each on a root object of its own (both keep their
        /// whole object across scenes).
        /// </summary>
        public static void AddKept(GameAssets assets)
        {
            GameManager gameManager = Build.Object("Game Manager").AddComponent<GameManager>();
            gameManager.selectedStageInfo = assets.chapters[0].stages[0];
            gameManager.stageDifficulty = StageInfo.Difficulty.EASY;
            gameManager.selectedCharactersData = new[] { assets.characters[0], null };

            AddDailyQuests(assets);
        }

        public static void AddDailyQuests(GameAssets assets)
        {
            DailyQuestManager quests = Build.Object("Daily Quests").AddComponent<DailyQuestManager>();
            quests.availableQuests = assets.dailyQuests;
            quests.questRosters = assets.questRoster;
            quests.bonusQuest = assets.bonusQuest;
        }
    }
}
