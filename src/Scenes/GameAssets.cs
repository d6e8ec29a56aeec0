/*
 * Builds the game's whole data set in the constructor, in dependency order. Prefabs and currency
 * items come first, because the loot jar, shop stock, quests, cats, characters and stages all
 * refer to them. Stock, Cat, Character and Stage are instance methods because they read fields set
 * earlier (gems, fish, tansan, orbs), so moving a block above the fields it reads would store
 * nulls. Every ScriptableObject here is created at run time rather than loaded, and fixed indexes
 * into characters and questRoster are relied on by FirstStageTutorial.
 */
using Cats;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    /// <summary>
    /// The game's data assets: items, shop offers, daily quests, cats, playable characters and
    /// chapters with their stages. One fresh set per GameScenes.Register.
    /// </summary>
    public class GameAssets
    {
        /// <summary>
        /// Created first because Character reads prefabs.crizy and the other packages.
        /// </summary>
        public BattlePrefabs prefabs;

        /// <summary>
        /// Inventory.itemsList, in save order: gems at [0], gold at [1].
        /// </summary>
        public InventoryItem[] items;
        public InventoryItem gems, gold, tansan, orbs;
        public Fish fish;
        public LootJarItem lootJar;

        public ShopItemStock[] shopItems;
        public PremiumShopItem[] gemPouches, goldPouches;
        public PremiumShopItem cashItem, dailyJar;

        public DailyQuest[] dailyQuests, questRoster;
        public DailyQuest bonusQuest;

        public Cat[] cats;

        public CharacterSelectData[] characters;
        public StatsGrowthCurve levelUpCost, capUpCost, tansanCost, orbCost;

        public ChapterInfo[] chapters;

        public GameAssets()
        {
            prefabs = new BattlePrefabs();

            gems = Item<InventoryItem>("Gems", InventoryItem.CurrencyType.GEM);
            gold = Item<InventoryItem>("Gold", InventoryItem.CurrencyType.GOLD);
            tansan = Item<InventoryItem>("Tansan", InventoryItem.CurrencyType.TANSAN);
            orbs = Item<InventoryItem>("Orbs", InventoryItem.CurrencyType.ORB);
            fish = Item<Fish>("Fish", InventoryItem.CurrencyType.FISH);
            lootJar = Item<LootJarItem>("Loot Jar", InventoryItem.CurrencyType.LOOT_JAR);
            // A jar can yield 100 gold, 5 gems, 5 tansan, 2 orbs or 3 fish.
            lootJar.possibleLoots = new[] { Pair(gold, 100), Pair(gems, 5), Pair(tansan, 5), Pair(orbs, 2), Pair(fish, 3) };
            lootJar.jarDisplay = JarDisplay();
            // Fish is at index 4 and the loot jar at 5.
            items = new[] { gems, gold, tansan, orbs, fish, lootJar };

            // Stock reads the gems field for its restock cost, so gems must already exist.
            shopItems = new[]
            {
                Stock(Pair(tansan, 5), Pair(gold, 200)),
                Stock(Pair(orbs, 1), Pair(gold, 300)),
                Stock(Pair(fish, 3), Pair(gold, 100)),
                Stock(Pair(lootJar, 1), Pair(gems, 20))
            };
            // Gem and gold pouches trade 10 gems and 1000 gold against each other in both
            // directions.
            gemPouches = new[] { Offer(Pair(gems, 10), Pair(gold, 1000), false) };
            goldPouches = new[] { Offer(Pair(gold, 1000), Pair(gems, 10), false) };
            // Only cashItem is marked as a cash item; its gold cost and the daily jar's are both
            // 0.
            cashItem = Offer(Pair(gems, 100), Pair(gold, 0), true);
            dailyJar = Offer(Pair(lootJar, 1), Pair(gold, 0), false);

            // Each text's {0} sits beside the quest's requiredValue, for example 2 stages for
            // "Clear Stages".
            dailyQuests = new[]
            {
                Quest("Clear Stages", DailyQuestManager.QuestEvent.COMPLETE_STAGE, 2, "CLEAR <color=#ffa500ff>{0}</color> STAGES.", Reward(gold, 200)),
                Quest("Level Up", DailyQuestManager.QuestEvent.LEVEL_UP_CHARACTER, 1, "LEVEL UP A CHARACTER <color=#ffa500ff>{0}</color> TIME.", Reward(tansan, 5)),
                Quest("Use Speed", DailyQuestManager.QuestEvent.USE_SPEED_CHARACTER, 1, "PLAY <color=#ffa500ff>{0}</color> STAGE WITH A SPEED CHARACTER.", Reward(gems, 5))
            };
            // Kept apart from dailyQuests; FirstStageTutorial unlocks questRoster[0].
            questRoster = new[]
            {
                Quest("Use Power", DailyQuestManager.QuestEvent.USE_POWER_CHARACTER, 1, "PLAY <color=#ffa500ff>{0}</color> STAGE WITH A POWER CHARACTER.", Reward(gems, 5)),
                Quest("Use Tech", DailyQuestManager.QuestEvent.USE_TECH_CHARACTER, 1, "PLAY <color=#ffa500ff>{0}</color> STAGE WITH A TECH CHARACTER.", Reward(gems, 5))
            };
            // Requires 3 completions, the same as the number of entries in dailyQuests.
            bonusQuest = Quest("Bonus", DailyQuestManager.QuestEvent.COMPLETE_DAILY_QUEST, 3, "COMPLETE <color=#ffa500ff>{0}</color> DAILY QUESTS.", Reward(gems, 20));

            cats = new[]
            {
                Cat("Mochi", Stat(ComputationStat.EFCT_UP, 2, 30), Stat(ComputationStat.HP, 1, 15)),
                Cat("Tofu", Stat(ComputationStat.WEAK_DOWN, 2, 30), Stat(ComputationStat.CRIT_RATE, 1, 10))
            };

            levelUpCost = new StatsGrowthCurve { baseValue = 100, maxValue = 3000 };
            capUpCost = new StatsGrowthCurve { baseValue = 10, maxValue = 100 };
            tansanCost = new StatsGrowthCurve { baseValue = 2, maxValue = 30 };
            orbCost = new StatsGrowthCurve { baseValue = 1, maxValue = 10 };
            // Order matters: FirstStageTutorial uses [0] for Crizy, [1] for Jesterbee and [3] for
            // Mayor. Unlock costs rise from 5 tansan and 100 coins to 30 and 2000.
            characters = new[]
            {
                Character("Crizy", prefabs.crizy, 5, 100),
                Character("Jesterbee", prefabs.jesterbee, 10, 500),
                Character("Luwan", prefabs.luwan, 20, 1000),
                Character("Mayor", prefabs.mayor, 30, 2000)
            };
            // Only Crizy starts unlocked.
            characters[0].isLocked = false;
            UnlockablePlayerMoveData dashAttack = ScriptableObject.CreateInstance<UnlockablePlayerMoveData>();
            dashAttack.name = "Crizy Dash Attack";
            dashAttack.moveName = UnlockablePlayerMovesName.DASH_ATTACK;
            // The dash attack is Crizy's only unlockable move, reached as moves[0].
            characters[0].unlockableMoves = new UnlockablePlayerMoves { moves = new[] { dashAttack } };

            chapters = new[]
            {
                Chapter(1, "HIDEOUT", Stage(1, 1, WeaknessTriangle.Element.POWER), Stage(1, 2, WeaknessTriangle.Element.SPEED)),
                Chapter(2, "DOCKS", Stage(2, 1, WeaknessTriangle.Element.TECH), Stage(2, 2, WeaknessTriangle.Element.POWER))
            };
            // Only chapter 1 and its first stage start open.
            chapters[0].unlocked = true;
            chapters[0].stages[0].unlocked = true;
        }

        static T Item<T>(string name, InventoryItem.CurrencyType type) where T : InventoryItem
        {
            T item = ScriptableObject.CreateInstance<T>();
            item.name = name;
            // Each item's icon is the sprite with the same name as the item.
            item.icon = Build.Sprite(name);
            item.currencyType = type;
            return item;
        }

        static ItemAmountPair Pair(InventoryItem item, int amount)
        {
            return new ItemAmountPair { inventoryItem = item, amount = amount };
        }

        static Reward Reward(InventoryItem item, int quantity)
        {
            return new Reward { item = item, quantity = quantity };
        }

        /// <summary>
        /// The jar LootJarUI shows: each tap plays "hit"; the last one plays "break", whose clip
        /// ends with OnBreak.
        /// </summary>
        static BreakableLootJarDisplay JarDisplay()
        {
            // A prefab rather than a scene object, so LootJarUI can make copies of it.
            GameObject jar = EngineHost.CreatePrefab("Jar");
            jar.AddComponent<RectTransform>();
            jar.AddComponent<Image>().sprite = Build.Sprite("loot jar");
            BreakableLootJarDisplay display = jar.AddComponent<BreakableLootJarDisplay>();
            // Three taps: each one plays "hit", and the one that empties the durability plays
            // "break".
            display.maxDurability = 3;
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Jar" };
            controller.AddState("hit", Build.Clip("jar hit", 0.2f));
            // The OnBreak event at 0.5 s falls at the very end of the 0.5 s break clip.
            controller.AddState("break", Build.Clip("jar break", 0.5f, Build.Event(0.5f, "OnBreak")));
            display.animator = jar.AddComponent<Animator>();
            display.animator.runtimeAnimatorController = controller;
            return display;
        }

        /// <summary>
        /// Each offer sells at most 3 times before a restock, which costs 10 gems and doubles the
        /// price. Example: 5 tansan for 200 gold goes to 400 gold after a restock.
        /// </summary>
        ShopItemStock Stock(ItemAmountPair item, ItemAmountPair cost)
        {
            return new ShopItemStock
            {
                item = item,
                maxPurchase = 3,
                forcedRestockPurchase = 2,
                purchaseCost = cost,
                restockCost = Pair(gems, 10),
                restockedPurchaseCost = Pair(cost.inventoryItem, cost.amount * 2)
            };
        }

        static PremiumShopItem Offer(ItemAmountPair item, ItemAmountPair cost, bool isCashItem)
        {
            return new PremiumShopItem { item = item, purchaseCost = cost, isCashItem = isCashItem };
        }

        static DailyQuest Quest(string name, DailyQuestManager.QuestEvent questEvent, int requiredValue, string info, Reward reward)
        {
            DailyQuest quest = ScriptableObject.CreateInstance<DailyQuest>();
            quest.name = name;
            quest.questEvent = questEvent;
            quest.requiredValue = requiredValue;
            quest.infoFormat = info;
            quest.reward = reward;
            return quest;
        }

        static CatStatsGrowth Stat(ComputationStat stat, int baseValue, int maxValue)
        {
            return new CatStatsGrowth { stat = stat, curve = new StatsGrowthCurve { baseValue = baseValue, maxValue = maxValue } };
        }

        /// <summary>
        /// Every cat shares the same level-up curve (100 to 3000) and fish curve (3 to 30), and
        /// starts at level 1.
        /// </summary>
        Cat Cat(string name, params CatStatsGrowth[] stats)
        {
            Cat cat = ScriptableObject.CreateInstance<Cat>();
            cat.name = name;
            cat.catIcon = Build.Sprite(name);
            cat.stats = stats;
            cat.levelUpCostCurve = new StatsGrowthCurve { baseValue = 100, maxValue = 3000 };
            cat.fishUpgrade = new FishUpgrade { fishType = fish, fishAmountRequiredCurve = new StatsGrowthCurve { baseValue = 3, maxValue = 30 } };
            cat.level = 1;
            return cat;
        }

        /// <summary>
        /// Sprite names are derived from the character name, for example "Crizy portrait". Tansan
        /// and orb items come from the fields set earlier.
        /// </summary>
        CharacterSelectData Character(string name, PlayerPackage package, int unlockTansans, int unlockCoins)
        {
            CharacterSelectData data = ScriptableObject.CreateInstance<CharacterSelectData>();
            data.name = name;
            data.characterPortrait = Build.Sprite(name + " portrait");
            data.lockedCharacterPortrait = Build.Sprite(name + " locked");
            data.teksPortait = Build.Sprite(name + " teks");
            data.tansan = tansan;
            data.orb = orbs;
            data.unlockTansansRequirement = unlockTansans;
            data.unlockCoinsRequirement = unlockCoins;
            data.package = package;
            return data;
        }

        StageInfo Stage(int chapter, int stage, WeaknessTriangle.Element recommendedType)
        {
            StageInfo info = ScriptableObject.CreateInstance<StageInfo>();
            // For example chapter 1, stage 2 gives "Stage 1-2". All three levels share this scene
            // name, and GameScenes registers it through easyLevel.
            string sceneName = string.Format("Stage {0}-{1}", chapter, stage);
            info.name = sceneName;
            info.chapterNumber = chapter;
            info.stageNumber = stage;
            info.recommendedType = recommendedType;
            // Easy, medium and hard pay 100, 200 and 300 gold and 5, 10 and 20 gems. Only easy
            // starts unlocked.
            info.easyLevel = Level(1, sceneName, Pair(tansan, 5), 100, 5);
            info.mediumLevel = Level(2, sceneName, Pair(orbs, 2), 200, 10);
            info.hardLevel = Level(3, sceneName, Pair(fish, 5), 300, 20);
            info.easyLevel.isUnlocked = true;
            info.autolootTypes = new[] { InventoryItem.CurrencyType.TANSAN, InventoryItem.CurrencyType.ORB, InventoryItem.CurrencyType.FISH };
            info.autoLootReward = Pair(tansan, 1);
            // 50 gold per chapter number: 50 in chapter 1, 100 in chapter 2.
            info.autoLootGold = 50 * chapter;
            return info;
        }

        static StageLevelInfo Level(int level, string sceneName, ItemAmountPair reward, int goldReward, int gemReward)
        {
            return new StageLevelInfo { level = level, stageSceneName = sceneName, reward = reward, goldReward = goldReward, gemReward = gemReward };
        }

        static ChapterInfo Chapter(int number, string name, params StageInfo[] stages)
        {
            ChapterInfo chapter = ScriptableObject.CreateInstance<ChapterInfo>();
            chapter.name = "Chapter " + number;
            chapter.chapterNumber = number;
            chapter.chapterName = name;
            chapter.bgImage = Build.Sprite(name);
            chapter.stages = stages;
            // Three stars per stage, so 6 for a two-stage chapter.
            chapter.maxStars = stages.Length * 3;
            return chapter;
        }
    }
}
