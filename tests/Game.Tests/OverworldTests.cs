/*
 * Drives the overworld scene through EngineHost and checks what the player sees and what gets
 * saved. Each test seeds save data through DataManager, calls Open, clicks objects by path or taps
 * specific Button instances, steps frames or waits, then asserts on shown objects, texts,
 * inventory counts and manager singletons. Click, Tap and Drag each end with a frame so the scene
 * reacts before the next assert. Tests that call Restart and then Open again check that a change
 * outlasts the session and is read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cats;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class OverworldTests : GameTest
    {
        /// <summary>
        /// Indexes into Inventory.instance.itemsList for Count and into DataManager.SaveItemRecord
        /// for Seed, so one constant names the same item in both. For example, Count(Gold) reads
        /// itemsList[1].
        /// </summary>
        const int Gems = 0, Gold = 1, Tansan = 2, Orbs = 3, Fish = 4, Jar = 5;

        /// <summary>
        /// The overworld as the player gets it: its first frame, then the stage screen it adds.
        /// </summary>
        void Open()
        {
            // The scene name is the same one PlayWithoutEnergyShowsTheNoticeAndTakesNothing
            // expects to still be active after a refused play.
            Load("Over World");
            EngineHost.Frame();
        }

        static void Click(string path)
        {
            // The path doubles as the failure message, so a click that hit nothing reports which
            // object was missing.
            Assert.True(EngineHost.Click(path), path);
            EngineHost.Frame();
        }

        /// <summary>
        /// A click on one of several objects of the same name (entries made from one template).
        /// </summary>
        static void Tap(Button button)
        {
            // The direct OnPointerClick call skips any hit test. This assert is the only check
            // that the button was actually live on screen when it was tapped.
            Assert.True(button.isActiveAndEnabled);
            button.OnPointerClick(new PointerEventData());
            EngineHost.Frame();
        }

        /// <summary>
        /// Shown treats a null result as hidden. Text and Button dereference the result directly,
        /// so on a hidden object they throw instead of failing an assert.
        /// </summary>
        static GameObject Find(string path) => EngineHost.FindActive(path);
        static bool Shown(string path) => Find(path) != null;
        static string Text(string path) => Find(path).GetComponent<Text>().text;
        static Button Button(string path) => Find(path).GetComponent<Button>();
        /// <summary>
        /// Reads the live count from the Inventory singleton, not from the save. It therefore
        /// reflects purchases made in the running scene.
        /// </summary>
        static int Count(int item) => Inventory.instance.GetItemCount(Inventory.instance.itemsList[item]);
        static void Seed(int item, int amount) => DataManager.SaveItemRecord(item, amount);

        /// <summary>
        /// Builds a StageData record for the given chapter and stage. It marks the first
        /// clearedDifficulties entries completed and unlocks the next difficulty after each one.
        /// With 1, EASY is completed and MEDIUM is unlocked, which is why a stage seeded this way
        /// shows Medium as playable but not Hard.
        /// </summary>
        static void SaveStage(int chapter, int stage, int clearedDifficulties)
        {
            // Passing 0 still saves an unlocked stage with nothing cleared, which is how a second
            // stage is made pickable.
            StageData data = new StageData { unlocked = true };
            for (int i = 0; i < clearedDifficulties; i++)
            {
                data.difficultyData[i].completed = true;
                data.UnlockNextDifficulty(i);
            }
            DataManager.SaveStage(data, chapter, stage);
        }

        /// <summary>
        /// The shown "h:m:s" is the time left to local midnight, measured before the frame that drew it.
        /// </summary>
        static void AssertTimeToMidnight(string text, DateTime before)
        {
            // Expects exactly three colon-separated integers. Any other text throws in int.Parse
            // or in the indexing below.
            int[] parts = text.Split(':').Select(int.Parse).ToArray();
            // The time from the moment captured before the click to the next local midnight. For
            // example, a capture at 22:15:10 gives 1:44:50.
            TimeSpan left = DateTime.Today.AddDays(1) - before;
            // The upper bound is the value at capture, since the clock only advances after it. The
            // 30 s margin below allows for frames run between capture and drawing, and for any
            // truncation of seconds.
            Assert.InRange(new TimeSpan(parts[0], parts[1], parts[2]), left - TimeSpan.FromSeconds(30), left);
        }

        [Fact]
        public void HubShowsCurrenciesAndStarsAndOpensOneScreenAtATime()
        {
            // Gold and gem records and one saved star are seeded so the three hub counters can be
            // compared against known values.
            Seed(Gold, 120);
            Seed(Gems, 7);
            DataManager.SaveStar(1, 2);
            Open();
            Assert.Equal("120", Text("Menu/Coins"));
            Assert.Equal("7", Text("Menu/Gems"));
            Assert.Equal("2", Text("Menu/Stars"));

            // Each menu button hides the screen that was open and also hides its own button.
            // Opening Chars brings the Shop button back, and closing Chars returns to the stage
            // panel.
            Click("Menu/Shop");
            Assert.True(Shown("ShopMenu/ShopPanel"));
            Assert.False(Shown("Stages/StagesPanel"));
            Assert.False(Shown("Menu/Shop"));
            Click("Menu/Chars");
            Assert.False(Shown("ShopMenu/ShopPanel"));
            Assert.True(Shown("Menu/Shop"));
            Assert.True(Shown("CharScreen/CharPanel"));
            Click("Menu/CloseChars");
            Assert.False(Shown("CharScreen/CharPanel"));
            Assert.True(Shown("Stages/StagesPanel"));
        }

        [Fact]
        public void DraggingTheMapScrollsItUnlessAMenuIsOpen()
        {
            Open();
            Transform map = Find("Map").transform;
            // A 200-pixel upward touch move at a fixed x.
            Drag(500f, 300f);
            // The expected y is the drag length scaled by 5/540, about -1.852. It is compared to
            // three decimals.
            Assert.Equal(-200f * 5f / 540f, map.position.y, 3);
            // With the Cats menu open, the same drag must leave the map where the first drag put
            // it.
            Click("Menu/Cats");
            Drag(500f, 300f);
            Assert.Equal(-200f * 5f / 540f, map.position.y, 3);
        }

        /// <summary>
        /// Uses touch id 0 at x 960. A frame is run after each of down, move and up, so every phase
        /// lands on its own frame.
        /// </summary>
        static void Drag(float fromY, float toY)
        {
            EngineHost.TouchDown(0, 960f, fromY);
            EngineHost.Frame();
            EngineHost.TouchMove(0, 960f, toY);
            EngineHost.Frame();
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        [Fact]
        public void StageScreenPlaySpendsEnergyRecordsTheChoiceAndLoadsTheStage()
        {
            // Two characters are unlocked. The saved loadout for stage 1-1 is set to index 1, so
            // the stage screen opens on Jesterbee with Next disabled as the last entry.
            DataManager.UnlockCharacter("Jesterbee");
            DataManager.UnlockDQFeature();
            DataManager.SaveLoadOut(1, 1, 1);
            Open();
            Click("Chapters/Chapter1");
            Click("List/Stage1");
            Assert.Equal("Jesterbee", Text("Character/Name"));
            Assert.False(Button("Character/Next").interactable);
            // Stepping back reaches Crizy at index 0, where Prev becomes disabled.
            Click("Character/Prev");
            Assert.Equal("Crizy", Text("Character/Name"));
            Assert.False(Button("Character/Prev").interactable);

            Click("Difficulty/Play");
            // Energy falls to 18 after the play.
            Assert.Equal(18, EnergyManager.instance.energy);
            Assert.Equal("Stage 1-1", GameManager.GetSelectedStageInfo().name);
            Assert.Equal(StageInfo.Difficulty.EASY, GameManager.instance.stageDifficulty);
            Assert.Equal("Crizy", GameManager.instance.selectedCharactersData[0].name);
            // The loadout saved for 1-1 is overwritten with the character that was actually
            // played, index 0.
            Assert.Equal(0, DataManager.GetLoadOut(1, 1));
            // Crizy's run is counted toward the USE_SPEED_CHARACTER quest. That quest exists only
            // because the daily-quest feature was unlocked above.
            Assert.Equal(1, DailyQuestManager.instance.currentQuests.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.USE_SPEED_CHARACTER).currentValue);
            // Two frames are given for the stage scene to become active.
            EngineHost.Frames(2);
            Assert.Equal("Stage 1-1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayWithoutEnergyShowsTheNoticeAndTakesNothing()
        {
            // Energy is 1 and the next regen is four minutes away, so no point can arrive during
            // the test.
            DataManager.SaveEnergy(1);
            DataManager.SaveNextRegenTime(DateTime.Now.AddMinutes(4));
            Open();
            Click("Chapters/Chapter1");
            Click("List/Stage1");
            Click("Difficulty/Play");
            Assert.True(Shown("Stages/NoEnergy(Clone)"));
            Assert.Equal(1, EnergyManager.instance.energy);
            // Even after three more frames the overworld stays active, which proves no stage load
            // was started.
            EngineHost.Frames(3);
            Assert.Equal("Over World", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LockedChaptersStagesAndDifficultiesCannotBePicked()
        {
            // On a fresh save only chapter 1 is open. The chapter 2 pin is hidden, and clicking
            // chapter 2 shows no stage list.
            Open();
            Assert.False(Shown("Map/Chapter2/Pin2-1"));
            Click("Chapters/Chapter2");
            Assert.False(Shown("StagesPanel/StageList"));
            Click("Chapters/Chapter1");
            // Stage 2 is locked, so clicking it opens no difficulty panel. On stage 1 only the
            // first difficulty can be played.
            Click("List/Stage2");
            Assert.False(Shown("StagesPanel/Difficulty"));
            Click("List/Stage1");
            Assert.False(Button("Difficulty/Medium").interactable);
            Assert.False(Button("Difficulty/Hard").interactable);
        }

        [Fact]
        public void StageScreenShowsSavedStarsRewardsAndUnlocks()
        {
            // Chapter 2 is unlocked, stage 1-1 has one clear, and stage 1-2 is unlocked with none.
            DataManager.UnlockChapter(2);
            SaveStage(1, 1, 1);
            SaveStage(1, 2, 0);
            Open();
            Assert.True(Button("Chapters/Chapter2").interactable);
            Assert.True(Shown("Map/Chapter2/Pin2-1"));
            Click("Chapters/Chapter1");
            // One clear lights the first star white and leaves the second black.
            Assert.Equal(Color.white, Find("List/Stage1/Star1").GetComponent<Image>().color);
            Assert.Equal(Color.black, Find("List/Stage1/Star2").GetComponent<Image>().color);
            Assert.Equal("Orbs", Find("List/Stage1/Reward").GetComponent<Image>().sprite.name);
            Assert.True(Button("List/Stage2").interactable);
            Click("List/Stage1");
            Assert.True(Button("Difficulty/Medium").interactable);
            Assert.False(Button("Difficulty/Hard").interactable);
        }

        [Fact]
        public void MapPinShowsSavedProgressAndPlaysTheChosenDifficulty()
        {
            // One clear on 1-1 should switch the pin's sprite and light its first star.
            SaveStage(1, 1, 1);
            Open();
            Assert.Equal("pin played", Find("Pin1-1/Sprite").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(Color.white, Find("Pin1-1/Stars/Star1").GetComponent<SpriteRenderer>().color);

            Click("Chapter1/Pin1-1");
            // Opening the pin preselects Medium, the next difficulty after the cleared one, with
            // its +200 gold reward.
            Assert.True(Shown("Tabs/TabMedium/On"));
            Assert.Equal("+200", Text("RewardPanel/RewardGold"));
            // Hard is still locked, so clicking its tab leaves the selection on MEDIUM.
            Click("Tabs/TabHard");
            Assert.Equal(StageInfo.Difficulty.MEDIUM, GameManager.instance.stageDifficulty);
            Click("Tabs/TabEasy");
            Assert.True(Shown("Tabs/TabEasy/On"));
            Assert.Equal("+100", Text("RewardPanel/RewardGold"));

            Click("InfoPanel/InfoPlay");
            // Playing from the info panel spends energy as the stage screen does, and it uses the
            // difficulty last chosen here.
            Assert.Equal(18, EnergyManager.instance.energy);
            Assert.Equal(StageInfo.Difficulty.EASY, GameManager.instance.stageDifficulty);
            EngineHost.Frames(2);
            Assert.Equal("Stage 1-1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StageInfoOffersTeamSelectOnceASecondCharacterIsUnlocked()
        {
            Open();
            Click("Chapter1/Pin1-1");
            // With only one character there is no team option.
            Assert.False(Shown("InfoPanel/InfoTeam"));

            DataManager.UnlockCharacter("Jesterbee");
            // The second unlock is saved between two openings of the scene. Once it is read back,
            // InfoTeam replaces InfoPlay.
            Restart();
            Open();
            Click("Chapter1/Pin1-1");
            Assert.False(Shown("InfoPanel/InfoPlay"));
            Click("InfoPanel/InfoTeam");
            Assert.True(Shown("Team/TeamPanel"));
        }

        [Fact]
        public void TeamSelectRefusesLockedCharactersSwapsSlotsAndPlaysWithBoth()
        {
            DataManager.UnlockCharacter("Jesterbee");
            Open();
            Click("Chapter1/Pin1-1");
            Click("InfoPanel/InfoTeam");
            Assert.Equal("Crizy portrait", Find("Team1/Portrait").GetComponent<Image>().sprite.name);
            Assert.False(Shown("Team2/Portrait"));

            // Entry 2 is still locked, so clicking it offers no Select button.
            Click("TeamScroll/Content/2");
            EngineHost.Wait(0.5f);
            Assert.False(Shown("Content/2/Select"));
            // Slot 2 takes Jesterbee (entry 1). Selecting the same entry for slot 1 then swaps the
            // two, leaving Jesterbee first and Crizy second.
            Click("TeamPanel/Team2");
            Click("TeamScroll/Content/1");
            EngineHost.Wait(0.5f);
            Click("Content/1/Select");
            Click("TeamPanel/Team1");
            Click("Content/1/Select");
            Assert.Equal("Jesterbee portrait", Find("Team1/Portrait").GetComponent<Image>().sprite.name);
            Assert.Equal("Crizy portrait", Find("Team2/Portrait").GetComponent<Image>().sprite.name);
            Assert.True(Shown("Content/1/Mark1"));

            Click("TeamPanel/TeamPlay");
            // The team is saved as character indexes in slot order, and playing it costs the same
            // energy as a solo play.
            Assert.Equal(new[] { 1, 0 }, DataManager.GetTeamCharacterIndexes());
            Assert.Equal(new[] { "Jesterbee", "Crizy" }, GameManager.instance.selectedCharactersData.Select(d => d.name));
            Assert.Equal(18, EnergyManager.instance.energy);
            EngineHost.Frames(2);
            Assert.Equal("Stage 1-1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CharacterScreenUnlocksLevelsAndCapsAndKeepsThemAfterARestart()
        {
            // Seeded amounts leave room for each purchase below.
            Seed(Gold, 2000);
            Seed(Tansan, 20);
            Seed(Orbs, 10);
            Seed(Gems, 100);
            DataManager.UnlockDQFeature();
            Open();
            Click("Menu/Chars");
            Click("CharPanel/NextChar");
            EngineHost.Wait(0.5f);
            Assert.Equal("Jesterbee", Text("CharPanel/CharName"));
            // Unlocking Jesterbee takes 500 gold (2000 to 1500) and removes the Unlock button.
            Click("CharPanel/Unlock");
            Assert.False(Shown("CharPanel/Unlock"));
            Assert.Equal(1500, Count(Gold));

            Click("CharPanel/PrevChar");
            EngineHost.Wait(0.5f);
            // Levelling Crizy takes 100 gold and 2 Tansan (1500 to 1400, 20 to 18) and counts
            // toward the level-up quest.
            Click("CharPanel/LevelUp");
            Assert.Equal("LVL 2/10", Text("CharPanel/CharLevel"));
            Assert.Equal(1400, Count(Gold));
            Assert.Equal(18, Count(Tansan));
            Assert.Equal(1, DailyQuestManager.instance.currentQuests.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.LEVEL_UP_CHARACTER).currentValue);
            // Raising the cap lifts the maximum from 10 to 11 and takes 38 gems (100 to 62).
            Click("CharPanel/CapUp");
            Assert.Equal("LVL 2/11", Text("CharPanel/CharLevel"));
            Assert.Equal(62, Count(Gems));

            // After the restart the raised cap and Jesterbee's unlock are read back from the save.
            Restart();
            Open();
            Click("Menu/Chars");
            Assert.Equal("LVL 2/11", Text("CharPanel/CharLevel"));
            Assert.False(CharacterManager.instance.characters[1].isLocked);
        }

        [Fact]
        public void CharacterScreenShortfallsShowTheNoticeAndTakeNothing()
        {
            // Gold 50 is below the 100 a level-up takes here, and no Orbs are seeded at all.
            Seed(Tansan, 5);
            Seed(Gold, 50);
            Open();
            Click("Menu/Chars");
            Click("CharPanel/LevelUp");
            Assert.Equal("NOT ENOUGH COINS", Text("Notif/Text"));
            Click("CharPanel/CapUp");
            Assert.Equal("NOT ENOUGH ORBS", Text("Notif/Text"));
            // Neither refused action changed the level or any count.
            Assert.Equal("LVL 1/10", Text("CharPanel/CharLevel"));
            Assert.Equal(5, Count(Tansan));
            Assert.Equal(50, Count(Gold));
            // Clicking the notice dismisses it.
            Click("CharPanel/Notif");
            Assert.False(Shown("CharPanel/Notif/Text"));
        }

        [Fact]
        public void TheNextLevelGainShowsUpToTheLastLevel()
        {
            // At level 29 with cap 30 one level remains, so the HP text must still show a gain.
            DataManager.SaveCharacterLevel("Crizy", new LevelData { currentLevel = 29, currentLevelCap = 30 });
            Open();
            Click("Menu/Chars");
            Assert.Contains("+", Text("CharPanel/Hp"));
        }

        [Fact]
        public void ShopSellsWithinStockRestocksAndKeepsTheDaysDraw()
        {
            Seed(Gold, 5000);
            Seed(Gems, 50);
            Open();
            // The capture is taken just before the click that opens the shop, for the timer bound.
            DateTime before = DateTime.Now;
            Click("Menu/Shop");
            AssertTimeToMidnight(Text("ShopPanel/Timer"), before);
            // Picks the first slot whose item is not a loot jar, so the bought item can be counted
            // as an ordinary inventory item.
            int slot = Array.FindIndex(ShopMenu.instance.entries, e => !(e.itemStock.item.inventoryItem is LootJarItem));
            ShopEntry entry = ShopMenu.instance.entries[slot];
            ShopItemStock stock = entry.itemStock;
            int item = Inventory.instance.itemsList.IndexOf(stock.item.inventoryItem);
            // Three purchases use up the day's stock, after which the buy button is hidden.
            for (int i = 0; i < 3; i++)
            {
                Tap(entry.buyButton);
            }
            Assert.Equal(5000 - 3 * stock.purchaseCost.amount, Count(Gold));
            Assert.Equal(3 * stock.item.amount, Count(item));
            Assert.False(entry.buyButton.gameObject.activeSelf);

            // The restock takes 10 gems (50 to 40) and shows 2 more purchases. One of them brings
            // the total bought to 5.
            Tap(entry.restockButton);
            Assert.Equal(40, Count(Gems));
            Assert.Equal("2/2", entry.purchaseCountText.text);
            Tap(entry.buyButton);
            Assert.Equal(5000 - 5 * stock.purchaseCost.amount, Count(Gold));

            // The entry names are captured so the test can check that the same day's draw is
            // restored after the restart, along with the remaining count of 1 of 2.
            string[] names = ShopMenu.instance.entries.Select(e => e.itemNameText.text).ToArray();
            Restart();
            Open();
            Assert.Equal(names, ShopMenu.instance.entries.Select(e => e.itemNameText.text));
            Assert.Equal("1/2", ShopMenu.instance.entries[slot].purchaseCountText.text);
        }

        [Fact]
        public void ANewDayRefillsTheShop()
        {
            // A shop start of yesterday, a fixed draw and no purchases left in slot 0.
            DataManager.SaveCurrentShopStart(DateTime.Today.AddDays(-1));
            DataManager.SaveShopSaleIndexes(new[] { 0, 1, 2 });
            DataManager.SaveShopAvailablePurchase(0, 0);
            Open();
            // Opening on a new day moves the start to today and refills every entry to 3 of 3.
            Assert.Equal(DateTime.Today, DataManager.GetCurrentShopStart());
            Assert.All(ShopMenu.instance.entries, e => Assert.Equal("3/3", e.purchaseCountText.text));
        }

        [Fact]
        public void ShortfallsInTheShopsRefuseAndTakeNothing()
        {
            // Only 5 gems and no gold are held.
            Seed(Gems, 5);
            Open();
            Click("Menu/Shop");
            // The first entry's purchase is refused and its count stays at 3 of 3. Both pouch
            // trades are also refused, and no currency moves.
            Tap(ShopMenu.instance.entries[0].buyButton);
            Assert.Equal("3/3", ShopMenu.instance.entries[0].purchaseCountText.text);
            Click("Menu/Premium");
            Click("GemPouch/Buy");
            Click("GoldPouch/Buy");
            Assert.Equal(5, Count(Gems));
            Assert.Equal(0, Count(Gold));
        }

        [Fact]
        public void PremiumShopSellsPouchesForTheirCostAndRefusesCashItems()
        {
            Seed(Gold, 1000);
            Open();
            Click("Menu/Premium");
            // The gem pouch trades all 1000 gold for 10 gems, and the gold pouch trades those 10
            // gems back for 1000 gold.
            Click("GemPouch/Buy");
            Assert.Equal(10, Count(Gems));
            Assert.Equal(0, Count(Gold));
            Click("GoldPouch/Buy");
            Assert.Equal(0, Count(Gems));
            Assert.Equal(1000, Count(Gold));
            // The cash-priced pack grants nothing.
            Click("GemPack/Buy");
            Assert.Equal(0, Count(Gems));
        }

        [Fact]
        public void TheFreeJarIsClaimedOncePerDayAndBreaksIntoItsLoot()
        {
            Open();
            Click("Menu/Premium");
            Click("DailyJar/Claim");
            Assert.True(Shown("JarPanel/Jar/Jar(Clone)"));
            // The loot is already in the inventory at claim time. The jar itself is not kept as an
            // item.
            Assert.Equal(0, Count(Jar));
            // Snapshot of the five loot currencies, compared again after a second claim.
            int[] loot = { Count(Gems), Count(Gold), Count(Tansan), Count(Orbs), Count(Fish) };
            Assert.True(loot.Sum() > 0);

            // Three hits with pauses break the jar. The loot panel then lists one entry per kind
            // of item received.
            for (int hit = 0; hit < 3; hit++)
            {
                Click("JarPanel/Hit");
                EngineHost.Wait(0.3f);
            }
            EngineHost.Wait(0.5f);
            Assert.False(Shown("LootJar/JarPanel"));
            Assert.Equal(loot.Count(n => n > 0), Find("LootPanel/Loots").GetComponentsInChildren<LootUi>().Length);

            Click("LootPanel/Ok");
            DateTime before = DateTime.Now;
            // A second claim the same day opens no jar and adds nothing. It shows the countdown to
            // midnight instead.
            Click("DailyJar/Claim");
            Assert.False(Shown("LootJar/JarPanel"));
            Assert.Equal(loot, new[] { Count(Gems), Count(Gold), Count(Tansan), Count(Orbs), Count(Fish) });
            AssertTimeToMidnight(Text("DailyJar/Countdown/Time"), before);
        }

        [Fact]
        public void TheClaimedJarTurnsOverAtMidnight()
        {
            // Marks today's jar as claimed before the scene opens.
            DataManager.SaveFreeLootJarAcceptTime();
            Open();
            Click("Menu/Premium");
            DailyLootJarEntry jar = Object.FindObjectOfType<DailyLootJarEntry>();
            Assert.True(jar.received);

            DateTime yesterday = DateTime.Now.AddDays(-1);
            // Yesterday's time is written both to the claim file, through DataManager.bf, and to
            // the open entry's field. After one frame the entry reports unclaimed and hides its
            // countdown.
            using (FileStream file = File.Create(Path.Combine(dataPath, "premium_shop", "freelootjar.dat")))
            {
                DataManager.bf.Serialize(file, yesterday);
            }
            jar.lastClaimDate = yesterday;
            EngineHost.Frame();
            Assert.False(jar.received);
            Assert.False(Shown("DailyJar/Countdown"));
        }

        [Fact]
        public void DailyQuestsStayLockedUntilTheFeatureIsUnlocked()
        {
            Open();
            // While the feature is locked, the quest button opens no panel and registered events
            // add no progress.
            Click("Menu/Quests");
            Assert.False(Shown("DailyQuests/QuestPanel"));
            DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.COMPLETE_STAGE, 1);
            Assert.All(DailyQuestManager.instance.currentQuests, q => Assert.Equal(0, q.currentValue));

            // Firing the unlock event in the running scene opens the panel at once. After a
            // restart the lock overlay stays hidden.
            new GameObject("Unlock").AddComponent<DailyQuestFeatureUnlockEvent>().Activate();
            Click("Menu/Quests");
            Assert.True(Shown("DailyQuests/QuestPanel"));
            Restart();
            Open();
            Assert.False(Shown("Quests/Lock"));
        }

        [Fact]
        public void QuestsAdvanceWithEventsAndTheClaimIsKept()
        {
            DataManager.UnlockDQFeature();
            Open();
            // The first three current quests must be three different quests.
            Assert.Equal(3, DailyQuestManager.instance.currentQuests.Take(3).Select(q => q.quest).Distinct().Count());
            // Five stage completions against a goal of 2 show as "2 / 2", so progress is capped at
            // the goal.
            DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.COMPLETE_STAGE, 5);
            Click("Menu/Quests");
            QuestUI quest = DailyQuestMenu.instance.questEntries.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.COMPLETE_STAGE);
            Assert.Equal("2 / 2", quest.progressText.text);

            // The claim pays 200 gold, covers the entry, and advances the bonus quest for
            // completing daily quests to 1 of 3.
            Tap(quest.claimButton.GetComponent<Button>());
            Assert.Equal(200, Count(Gold));
            Assert.True(quest.claimedCover.activeSelf);
            QuestUI bonus = DailyQuestMenu.instance.questEntries.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.COMPLETE_DAILY_QUEST);
            Assert.Equal("1 / 3", bonus.progressText.text);

            Restart();
            Open();
            Assert.True(DailyQuestManager.instance.currentQuests.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.COMPLETE_STAGE).claimed);
        }

        [Fact]
        public void ANewDayDrawsNewQuestsButKeepsTheUnlocks()
        {
            DataManager.UnlockDQFeature();
            Open();
            // Unlocking the same roster twice records its index only once.
            DailyQuestManager.instance.TryUnlockDQ(DailyQuestManager.instance.questRosters[0]);
            DailyQuestManager.instance.TryUnlockDQ(DailyQuestManager.instance.questRosters[0]);
            Assert.Equal(new List<int> { 0 }, DataManager.GetUnlockedDQIndexes());
            DailyQuestManager.RegisterEvent(DailyQuestManager.QuestEvent.COMPLETE_STAGE, 1);
            // Moving the quest start to yesterday makes the next opening a new day. It draws 4
            // available quests, resets the start to today and clears all progress, but keeps the
            // feature unlocked.
            DataManager.SaveDailyQuestStart(DateTime.Now.AddDays(-1));

            Restart();
            Open();
            Assert.True(DailyQuestManager.instance.featureUnlocked);
            Assert.Equal(4, DailyQuestManager.instance.availableQuests.Length);
            Assert.Equal(DateTime.Today, DataManager.GetDailyQuestStart().Date);
            Assert.All(DailyQuestManager.instance.currentQuests, q => Assert.Equal(0, q.currentValue));
        }

        [Fact]
        public void EnergyRegeneratesOnePointPerIntervalAndIsSaved()
        {
            DataManager.SaveEnergy(5);
            // The regen was due 301 s ago. One point arrives at the due time and, with a 300 s
            // interval, a second arrives 1 s ago. That gives 7, with about 4:59 left until the
            // next point.
            DataManager.SaveNextRegenTime(DateTime.Now.AddSeconds(-301));
            Open();
            Assert.Equal("7/20", Text("EnergyBar/Energy"));
            Assert.StartsWith("4:5", Text("Regen/Time"));

            Restart();
            Open();
            // The regenerated total is saved and read back after the restart.
            Assert.Equal(7, EnergyManager.instance.energy);
        }

        [Fact]
        public void AtFullEnergyNoCountdownShows()
        {
            DataManager.SaveEnergy(20);
            // A pending regen time is ignored at the 20 cap, and the countdown is hidden.
            DataManager.SaveNextRegenTime(DateTime.Now.AddMinutes(2));
            Open();
            Assert.Equal("20/20", Text("EnergyBar/Energy"));
            Assert.False(Shown("EnergyBar/Regen"));
        }

        [Fact]
        public void AutoLootSharesOneCooldownPerStageBetweenBothScreens()
        {
            DataManager.UnlockAutoLoot();
            // Tansan is the only lootable item, and both stages have all three difficulties
            // cleared.
            DataManager.SaveLootableItemIndexes(new List<int> { Tansan });
            SaveStage(1, 1, 3);
            SaveStage(1, 2, 3);
            Open();
            Click("Chapter1/Pin1-1");
            // An auto-loot from the pin costs 2 energy and yields 50 gold, 1 Tansan, or both.
            Click("AutoLootPanel/AutoLoot");
            Assert.Equal(18, EnergyManager.instance.energy);
            Assert.True(Count(Gold) == 50 || Count(Tansan) == 1);

            Click("Chapters/Chapter1");
            Assert.True(Shown("Stage1/Loot/Cooldown"));
            // Stage 1's cooldown is shared with the pin, so looting it from the list takes no
            // energy. Stage 2 has its own cooldown, so it pays out 50 gold and 1 Tansan for 2
            // energy.
            Click("Stage1/Loot");
            Assert.Equal(18, EnergyManager.instance.energy);
            int gold = Count(Gold), tansan = Count(Tansan);
            Click("Stage2/Loot");
            Assert.Equal(16, EnergyManager.instance.energy);
            Assert.Equal(gold + 50, Count(Gold));
            Assert.Equal(tansan + 1, Count(Tansan));

            // The pin for 1-2 now shows the cooldown started from the list and refuses another
            // loot.
            Click("Chapter1/Pin1-2");
            Assert.NotEqual("", Text("AutoLootPanel/CooldownTime"));
            Click("AutoLootPanel/AutoLoot");
            Assert.Equal(16, EnergyManager.instance.energy);
        }

        [Fact]
        public void AutoLootStaysOffUntilTheFeatureIsUnlocked()
        {
            // Everything but the feature itself is in place, so the loot button stays hidden until
            // the unlock event fires. Reopening the chapter list shows the button.
            DataManager.SaveLootableItemIndexes(new List<int> { Tansan });
            SaveStage(1, 1, 3);
            Open();
            Click("Chapters/Chapter1");
            Assert.False(Shown("Stage1/Loot"));

            new GameObject("Unlock").AddComponent<AutolootFeatureUnlockEvent>().Activate();
            Click("StageList/Back");
            Click("Chapters/Chapter1");
            Assert.True(Shown("Stage1/Loot"));
        }

        [Fact]
        public void CatsUnlockLevelUpEquipAndAreSaved()
        {
            Seed(Gold, 1000);
            Seed(Fish, 20);
            Open();
            Click("Menu/Cats");
            Click("CatList/Cat(Clone)");
            // Unlocking and one level-up together take 200 gold (1000 to 800) and 6 fish (20 to
            // 14).
            Click("CatOptions/Unlock");
            Click("CatOptions/LevelUp");
            Assert.Equal("LV 2", Text("CatOptions/Level"));
            Assert.Equal(800, Count(Gold));
            Assert.Equal(14, Count(Fish));
            // Equipping the cat fills slot 1 and adds 3% to the effect total. After a restart the
            // stat system reports the same 3.
            Click("CatOptions/Equip");
            Assert.Equal("Mochi", Text("Equipped/Slot1/Name"));
            Assert.Contains("3% EFFECT", Text("CatOptions/Total"));

            Restart();
            Open();
            Assert.Equal(3f, CatSystem.instance.GetStatsTotal(ComputationStat.EFCT_UP));
            Click("Menu/Cats");
            Click("Equipped/Slot1");
            // Unequipping empties the slot and saves -1 for all three slots.
            Click("CatOptions/Unequip");
            Assert.False(Shown("Equipped/Slot1"));
            Assert.Equal(new[] { -1, -1, -1 }, DataManager.GetEquipedCatsIndexes());
        }

        [Fact]
        public void ACatIsNotUnlockedWithoutItsCoins()
        {
            // Fish are seeded but gold is not, so the unlock is refused and the fish stay.
            Seed(Fish, 20);
            Open();
            Click("Menu/Cats");
            Click("CatList/Cat(Clone)");
            Click("CatOptions/Unlock");
            Assert.False(CatSystem.instance.cats[0].unlocked);
            Assert.Equal(20, Count(Fish));
        }

        [Fact]
        public void ResetConfirmsThenDeletesEverySaveAndRestartsAtTheTitle()
        {
            // One PlayerPrefs key and several save files are created so the reset has something to
            // delete.
            PlayerPrefs.SetInt("First Play", 1);
            Seed(Gold, 500);
            DataManager.SaveTeamCharacterIndexes(new[] { 0, 1 });
            DataManager.SaveFreeLootJarAcceptTime();
            Open();
            Click("Menu/Reset");
            Click("ResetPanel/Confirm");
            // Two frames are given for the title scene to load.
            EngineHost.Frames(2);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.False(PlayerPrefs.HasKey("First Play"));
            Assert.False(File.Exists(Path.Combine(dataPath, "team_data.dat")));
            Assert.False(File.Exists(Path.Combine(dataPath, "premium_shop", "freelootjar.dat")));
            // The inventory file checked carries the Gold index, 1, which was seeded above.
            Assert.False(File.Exists(Path.Combine(dataPath, "inventory", "1.dat")));
        }
    }
}
