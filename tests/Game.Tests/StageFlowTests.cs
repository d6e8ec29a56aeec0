/*
 * Plays whole battle scenes and checks what happens around the fighting: areas opening in turn
 * inside a section, the fade to the next section, camera limits, stage completion with its rewards
 * and saved progress, game over, the endless spawner and leaving. Small helpers turn each step
 * into input or state: a drag from the lower middle of the screen, draining HP until a body
 * deactivates, or switching off the last area's objectives. Tests then read the scene singletons
 * (Stage, Inventory, DataManager, EndlessSpawner) and the active UI by path. Saved progress
 * written in one step of a test is read back in later steps and in later scenes of that test.
 */
using System.Linq;
using Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The stage flow (layout: BattleScene.cs): areas and sections, the camera, stage complete with
    /// its rewards and saved progress, game over, endless mode, leaving. Battle scenes are played on
    /// their own (their GameManager selects Crizy and Jesterbee) on a save whose first-stage
    /// tutorial is done, unless a test says otherwise.
    /// </summary>
    public class StageFlowTests : GameTest
    {
        /// <summary>
        /// Re-read on each use, so after a death it gives the partner.
        /// </summary>
        static Player Current => PlayerCharacterContainer.instance.currentPlayer;
        static Stage TheStage => Stage.instance;

        /// <summary>
        /// The tutorial variable is saved before Load so the stage finds it while loading; two
        /// frames let the scene start.
        /// </summary>
        void LoadStage(string name = "Stage 1-1")
        {
            DataManager.SaveVariable(new Tutorial.Variable { name = FirstStageTutorial.DoneVariable, value = "done" });
            Load(name);
            EngineHost.Frames(2);
        }

        static void Click(string path)
        {
            // Fails the test with the path when nothing clickable is there.
            Assert.True(EngineHost.Click(path), "nothing to click at " + path);
        }

        static bool Shown(string path)
        {
            // True when an active object exists at path.
            return EngineHost.FindActive(path) != null;
        }

        static string TextAt(string path)
        {
            // If nothing active is at path, FindActive's null makes the GetComponent call throw,
            // so a missing label fails the test here.
            return EngineHost.FindActive(path).GetComponent<Text>().text;
        }

        /// <summary>Drags from the lower middle of the screen by (dx, dy) pixels and holds for that long.</summary>
        static void Walk(float dx, float dy, float seconds)
        {
            // The drag moves after two frames, not after a hold, and is released at the end, so
            // each call is a complete run.
            EngineHost.TouchDown(0, 960f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchMove(0, 960f + dx, 300f + dy);
            EngineHost.Wait(seconds);
            EngineHost.TouchUp(0);
            EngineHost.Frames(2);
        }

        /// <summary>Empties the character's HP (its own death path) and waits until its body is gone.</summary>
        static void Defeat(Character character)
        {
            character.hpVital.Consume(character.hpVital.current);
            // Steps at most 300 frames; a body still active after that fails the assertion below.
            for (int i = 0; i < 300 && character.gameObject.activeSelf; i++)
            {
                EngineHost.Frame();
            }
            Assert.False(character.gameObject.activeSelf);
        }

        static Character Objective(int section, int area, int index = 0)
        {
            // Returns the objective's Character component, which serves for both enemies and the
            // player.
            return TheStage.sections[section].areas[area].objectives[index].GetComponent<Character>();
        }

        /// <summary>Switches off the last section's objectives: the stage counts as complete.</summary>
        static void ClearLastSection()
        {
            // Only the last area of the last section is switched off; the frame afterwards lets
            // the stage react before assertions.
            Section last = TheStage.sections[TheStage.sections.Length - 1];
            last.areas[last.areas.Length - 1].objectives.ForEach(objective => objective.SetActive(false));
            EngineHost.Frame();
        }

        static float FadeAlpha()
        {
            GameObject fade = EngineHost.FindActive("Fade Effect(Clone)/Fade");
            // Reads 0 when no fade is active, so a test can take the maximum over frames.
            return fade == null ? 0f : fade.GetComponent<Image>().color.a;
        }

        [Fact]
        public void AreasOpenInTurnAndTheExitFadesToTheNextSectionsStart()
        {
            LoadStage();
            Section first = TheStage.sections[0];
            SectionArea area1 = first.areas[0], area2 = first.areas[1];
            // Area 2 stays inactive and area 1's bounds are active until area 1's objective falls.
            Assert.False(area2.gameObject.activeSelf);
            Assert.Same(area1.bounds, AreaBounds.GetActiveAreaBounds());

            // Defeating it opens area 2 without the Go signal, which only shows once the section
            // is cleared.
            Defeat(Objective(0, 0));
            EngineHost.Frame();
            Assert.True(area2.gameObject.activeSelf);
            Assert.False(Shown("Stage UI/Go Signal/Go"));

            // Running right for 4 s enters area 2: area 1 deactivates and the active bounds switch
            // to area 2.
            Walk(300f, 0f, 4f);
            Assert.False(area1.gameObject.activeSelf);
            Assert.True(area2.isActive);
            Assert.Same(area2.bounds, AreaBounds.GetActiveAreaBounds());
            // Running back left stops at area 2's min x, so the player cannot return to area 1.
            Walk(-300f, 0f, 3f);
            Assert.True(Current.transform.position.x >= area2.bounds.bounds.bounds.min.x);

            // Clearing area 2 shows Go and activates the section's transitioner.
            Defeat(Objective(0, 1));
            EngineHost.Frame();
            Assert.True(Shown("Stage UI/Go Signal/Go"));
            Assert.True(first.transitioner.gameObject.activeSelf);

            // Holds a right drag for up to 600 frames until the first section deactivates,
            // recording the darkest fade seen. The fade must reach full black, then the player
            // stands at section 1's start point and Go is hidden.
            float darkest = 0f;
            EngineHost.TouchDown(0, 960f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchMove(0, 1260f, 300f);
            for (int i = 0; i < 600 && first.gameObject.activeSelf; i++)
            {
                EngineHost.Frame();
                darkest = Mathf.Max(darkest, FadeAlpha());
            }
            EngineHost.TouchUp(0);
            Assert.Equal(1f, darkest);
            Assert.True(TheStage.sections[1].gameObject.activeSelf);
            Assert.Same(TheStage.sections[1], Section.GetActiveSection());
            Assert.Equal(TheStage.sections[1].playerStartPoint.position, Current.transform.position);
            Assert.False(Shown("Stage UI/Go Signal/Go"));

            // A second later the fade has cleared and the player has control again.
            EngineHost.Wait(1f);
            Assert.Equal(0f, FadeAlpha());
            Assert.True(Current.GetController().enabled);
        }

        [Fact]
        public void APupaLaidInTheExitNeitherBreaksNorStartsTheTransition()
        {
            LoadStage();
            Defeat(Objective(0, 0));
            // Swaps to Jesterbee, the partner, waiting 1 s before the 10 s walk right and down,
            // which must carry the player past the exit's left edge.
            SwapManager.instace.Swap(true);
            EngineHost.Wait(1f);
            Walk(300f, -120f, 10f);
            Collider2D exit = TheStage.sections[0].transitioner.GetComponent<Collider2D>();
            Assert.True(Current.transform.position.x > exit.bounds.min.x);

            Walk(-300f, 0f, 0.8f);

            // HP is drained without waiting, so the Siga is still active when the Pupa is laid and
            // the player steps back.
            Character siga = Objective(0, 1);
            siga.hpVital.Consume(siga.hpVital.current);
            Current.GetComponent<JesterbeeAction>().LayPupa();
            Walk(-300f, 0f, 0.45f);
            Assert.True(siga.gameObject.activeSelf);

            // Once the Siga is gone, Go shows and section 0 is still active, so the Pupa lying in
            // the exit did not start the transition.
            Defeat(siga);
            EngineHost.Frames(60);
            Assert.True(Shown("Stage UI/Go Signal/Go"));
            Assert.True(TheStage.sections[0].gameObject.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsThePlayerInsideTheCameraAreaWithinItsLag()
        {
            LoadStage();
            CameraBoundsController cameraController = CameraBoundsController.instance;
            Transform cam = Camera.main.transform;
            float halfWidth = cameraController.size.x / 2f;
            Bounds area = CameraAreaBounds.GetActiveAreaBounds().bounds.bounds;
            // At the start the camera sits at the left limit, half its width inside the area's min
            // x.
            Assert.Equal(area.min.x + halfWidth, cam.position.x, 3);

            Defeat(Objective(0, 0));
            EngineHost.TouchDown(0, 960f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchMove(0, 1260f, 300f);
            // Each frame, the camera x stays within maxDistanceFromTarget.x of the goal, which is
            // the player's x clamped to the area shrunk by half the camera width. For example, a
            // player left of min.x + halfWidth gives that edge as the goal.
            for (int i = 0; i < 360; i++)
            {
                EngineHost.Frame();
                float goal = Mathf.Clamp(Current.transform.position.x, area.min.x + halfWidth, area.max.x - halfWidth);
                Assert.InRange(cam.position.x, goal - cameraController.maxDistanceFromTarget.x, goal + cameraController.maxDistanceFromTarget.x);
                Assert.InRange(cam.position.x, area.min.x + halfWidth, area.max.x - halfWidth);
            }
            EngineHost.TouchUp(0);
            // Two seconds after release the player is past x 12, and the camera has settled on it
            // to one decimal place.
            EngineHost.Wait(2f);
            Assert.True(Current.transform.position.x > 12f);
            Assert.Equal(Current.transform.position.x, cam.position.x, 1);
        }

        [Fact]
        public void AFirstClearPaysTheLevelShowsTheVictoryAndSavesTheProgress()
        {
            // Unlocks daily quests, so the COMPLETE_STAGE quest can be found below.
            DataManager.UnlockDQFeature();
            LoadStage();
            Inventory inventory = Inventory.instance;
            StageLevelInfo level = TheStage.stageLevelInfo;
            int gems = inventory.gems, coins = inventory.coins, tansan = inventory.GetItemCount(level.reward.inventoryItem);
            DailyQuestProgress clears = DailyQuestManager.instance.currentQuests.First(q => q.quest.questEvent == DailyQuestManager.QuestEvent.COMPLETE_STAGE);

            Defeat(Objective(0, 0));
            // Walking right and back picks up 2 coins, which are added to the inventory at once.
            Walk(300f, 0f, 1.8f);
            Walk(-300f, 0f, 0.8f);
            int picked = VictoryScreen.instance.pickedUpCoins;
            Assert.Equal(2, picked);
            Assert.Equal(coins + picked, inventory.coins);

            // Completion pays everything immediately (quest progress, gems, gold on top of the
            // picked coins, and the level's item reward) and sets First Play, but the Victory
            // Panel waits while the player keeps control.
            ClearLastSection();
            Assert.True(TheStage.isComplete);
            Assert.Equal(1, clears.currentValue);
            Assert.Equal(gems + level.gemReward, inventory.gems);
            Assert.Equal(coins + picked + level.goldReward, inventory.coins);
            Assert.Equal(tansan + level.reward.amount, inventory.GetItemCount(level.reward.inventoryItem));
            Assert.Equal(1, PlayerPrefs.GetInt("First Play"));
            Assert.False(Shown("Victory Panel"));
            Assert.True(Current.enabled);

            // After 3.1 s the panel shows and the player and controller are disabled. Gold starts
            // at "0" and reaches picked + goldReward after 3 s more; only Star 1 is lit.
            EngineHost.Wait(3.1f);
            Assert.False(Current.enabled);
            Assert.False(Current.GetController().enabled);
            Assert.True(Shown("Victory Panel"));
            Assert.Equal("0", TextAt("Victory Panel/Gold"));
            Assert.Equal("Tansan", TextAt("Victory Panel/Reward Name"));
            Assert.Equal(level.reward.amount.ToString(), TextAt("Victory Panel/Reward Amount"));
            Assert.Equal(level.gemReward.ToString(), TextAt("Victory Panel/Gems"));
            Assert.True(Shown("Victory Panel/Star 1"));
            Assert.False(Shown("Victory Panel/Star 2"));
            EngineHost.Wait(3f);
            Assert.Equal((picked + level.goldReward).ToString(), TextAt("Victory Panel/Gold"));

            // Saved progress: Easy completed, Medium unlocked, stage 1-2 unlocked, one star for
            // chapter 1, chapter 2 still locked. Over World then shows 1 star.
            StageData saved = DataManager.GetStageData(1, 1);
            Assert.True(saved.difficultyData[(int)StageInfo.Difficulty.EASY].completed);
            Assert.True(saved.difficultyData[(int)StageInfo.Difficulty.MEDIUM].isUnlocked);
            Assert.True(DataManager.GetStageData(1, 2).unlocked);
            Assert.Equal(1, DataManager.GetStars(1));
            Assert.False(DataManager.IsChapterUnlocked(2));

            Click("Victory Panel/Over World");
            EngineHost.Frames(2);
            Assert.Equal("Over World", SceneManager.GetActiveScene().name);
            Assert.Equal("1", TextAt("Canvas/Menu/Stars"));
        }

        [Fact]
        public void ARepeatClearPaysTheAutoLootAndChangesNoProgress()
        {
            // Writes a save in which Easy is already cleared with its star, then starts the stage
            // from the Title screen so GameManager holds the selected stage info.
            StageData cleared = DataManager.GetStageData(1, 1);
            cleared.difficultyData[(int)StageInfo.Difficulty.EASY].completed = true;
            cleared.UnlockNextDifficulty((int)StageInfo.Difficulty.EASY);
            DataManager.SaveStage(cleared, 1, 1);
            DataManager.SaveStar(1, 1);
            PlayerPrefs.SetInt("First Play", 1);
            DataManager.SaveVariable(new Tutorial.Variable { name = FirstStageTutorial.DoneVariable, value = "done" });
            Load("Title");
            EngineHost.Wait(3f);
            Click("Chapter1/Pin1-1");
            Click("Tabs/TabEasy");
            Click("InfoPanel/InfoPlay");
            EngineHost.Frames(4);
            Assert.Equal("Stage 1-1", SceneManager.GetActiveScene().name);

            Inventory inventory = Inventory.instance;
            StageInfo stage = GameManager.GetSelectedStageInfo();
            int gems = inventory.gems, coins = inventory.coins, loot = inventory.GetItemCount(stage.autoLootReward.inventoryItem);
            // A repeat clear pays no gems, only autoLootGold and the autoLootReward item.
            ClearLastSection();
            Assert.Equal(gems, inventory.gems);
            Assert.Equal(coins + stage.autoLootGold, inventory.coins);
            Assert.Equal(loot + stage.autoLootReward.amount, inventory.GetItemCount(stage.autoLootReward.inventoryItem));

            // The panel shows 0 gems, the auto-loot gold and item name, and an empty amount; the
            // star count stays 1 and Medium is not marked completed.
            EngineHost.Wait(6f);
            Assert.Equal("0", TextAt("Victory Panel/Gems"));
            Assert.Equal(stage.autoLootGold.ToString(), TextAt("Victory Panel/Gold"));
            Assert.Equal(stage.autoLootReward.inventoryItem.name, TextAt("Victory Panel/Reward Name"));
            Assert.Equal("", TextAt("Victory Panel/Reward Amount"));
            Assert.Equal(1, DataManager.GetStars(1));
            Assert.False(DataManager.GetStageData(1, 1).difficultyData[(int)StageInfo.Difficulty.MEDIUM].completed);
        }

        [Fact]
        public void ClearingAChaptersLastStageUnlocksTheNextChapter()
        {
            // Clearing stage 1-2 alone completes its Easy level, gives chapter 1 one star and
            // unlocks chapter 2.
            LoadStage("Stage 1-2");
            ClearLastSection();
            EngineHost.Wait(3.1f);
            Assert.True(DataManager.GetStageData(1, 2).difficultyData[(int)StageInfo.Difficulty.EASY].completed);
            Assert.Equal(1, DataManager.GetStars(1));
            Assert.True(DataManager.IsChapterUnlocked(2));
        }

        [Fact]
        public void TheLastCharacterDyingShowsGameOverWithItsCountdownAndHomeGoesToTheOverworld()
        {
            LoadStage();
            AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
            Player first = Current;
            // The first death swaps in the partner, and no Game Over panel appears.
            Defeat(first);
            EngineHost.Wait(1f);
            Assert.NotSame(first, Current);
            Assert.False(Shown("Game Over Panel"));

            // The second death shows the panel one frame later without a kill count, since this is
            // not endless mode. The countdown starts at "6", is "5" a second later, and the music
            // volume has dropped.
            Current.hpVital.Consume(Current.hpVital.current);
            EngineHost.Frame();
            Assert.True(Shown("Game Over Panel"));
            Assert.False(Shown("Game Over Panel/Kill Count"));
            Assert.Equal("6", TextAt("Game Over Panel/Countdown"));
            EngineHost.Wait(1f);
            Assert.Equal("5", TextAt("Game Over Panel/Countdown"));
            Assert.True(music.volume < 1f);
            // At 5.6 s the countdown reads "0" and stays there a second later.
            EngineHost.Wait(4.6f);
            Assert.Equal("0", TextAt("Game Over Panel/Countdown"));
            EngineHost.Wait(1f);
            Assert.Equal("0", TextAt("Game Over Panel/Countdown"));

            Click("Game Over Panel/Home");
            EngineHost.Frames(2);
            Assert.Equal("Over World", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GameOverAskedForBeforeItsSceneIsLoadedShowsOnceItIs()
        {
            Load("Clean Scene");
            // Show is called right after a plain scene loads; two frames later the panel is up
            // with its countdown at "6".
            GameOverMenu.Show();
            EngineHost.Frames(2);
            Assert.True(Shown("Game Over Panel"));
            Assert.Equal("6", TextAt("Game Over Panel/Countdown"));
        }

        [Fact]
        public void EndlessEnemiesWalkInAndKillsRaiseTheirLevelAndAreCounted()
        {
            Load("Endless");
            EndlessSpawner spawner = EndlessSpawner.instance;
            Bounds area = AreaBounds.GetActiveAreaBounds().bounds.bounds;
            Assert.Single(spawner.spawnedCharacters);
            // -|x| must equal min.x - spawnBorder, so the first enemy stands spawnBorder beyond
            // either side: with min.x -9 and a border of 1, x is -10 or 10.
            Assert.Equal(area.min.x - spawner.spawnBorder, Mathf.Abs(spawner.spawnedCharacters[0].transform.position.x) * -1f, 3);
            EngineHost.Wait(5f);
            // After 5 s there are three enemies, all level 1 and targeting the current player.
            Assert.Equal(3, spawner.spawnedCharacters.Count);
            foreach (Character enemy in spawner.spawnedCharacters)
            {
                Assert.Equal(1, enemy.level);
                Assert.Same(Current, enemy.GetComponent<EnemyController>().targetCharacter);
            }

            Character[] killed = new Character[4];
            // Each kill takes the first listed enemy; after a second, the on-screen count matches
            // the number of kills.
            for (int i = 0; i < killed.Length; i++)
            {
                killed[i] = spawner.spawnedCharacters[0];
                Defeat(killed[i]);
                EngineHost.Wait(1f);
                Assert.Equal((i + 1).ToString(), TextAt("Kill Count/Kills"));
            }
            // Four kills raise spawnLevel to 2. Three seconds later three enemies are alive, the
            // newest at level 2, the killed ones are destroyed (Unity's == null) and no dead ones
            // remain listed.
            Assert.Equal(4, spawner.killCount);
            Assert.Equal(2, spawner.spawnLevel);
            EngineHost.Wait(3f);
            Assert.Equal(3, spawner.spawnedCharacters.Count);
            Assert.Equal(2, spawner.spawnedCharacters.Last().level);
            Assert.All(killed, corpse => Assert.True(corpse == null));
            Assert.Empty(spawner.deadCharacters);

            // Both characters are defeated, and the Game Over panel shows the 4 kills.
            Defeat(Current);
            Defeat(Current);
            Assert.Equal("x 4", TextAt("Game Over Panel/Kill Count"));
        }

        [Fact]
        public void LeavingThroughThePauseMenuGoesToTheOverworldWithTheSavedProgress()
        {
            LoadStage();
            ClearLastSection();
            EngineHost.Wait(3.1f);
            // Leaving from the pause menu resets timeScale to 1. Over World shows the saved star,
            // and the 1-1 pin uses its played sprite.
            Click("Pause Button");
            Click("Leave Button");
            EngineHost.Frames(2);
            Assert.Equal("Over World", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("1", TextAt("Canvas/Menu/Stars"));
            Assert.Equal("pin played", EngineHost.FindActive("Pin1-1/Sprite").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void ADialogueEndingAfterTheStageEndDialogueDoesNotPayAgain()
        {
            // Loaded without the tutorial variable, so the first-stage tutorial's dialogues play;
            // each round clicks Next twice.
            Load("Stage 1-1");
            for (int i = 0; i < 3; i++)
            {
                Click("Dialogue Box/Dialogue/Next");
                Click("Dialogue Box/Dialogue/Next");
                EngineHost.Frame();
            }
            ClearLastSection();
            // The stage-end dialogue after the clear; gems are counted after it.
            for (int i = 0; i < 2; i++)
            {
                Click("Dialogue Box/Dialogue/Next");
                Click("Dialogue Box/Dialogue/Next");
                EngineHost.Frame();
            }
            int gems = Inventory.instance.gems;
            EngineHost.Wait(3.1f);

            // Playing the Replay dialogue to its end must pay no gems and add no star.
            DialogueSystem.DialogueBox.Show(GameObject.Find("Tutorial/Dialogues/Replay").GetComponent<DialogueSystem.Dialogue>());
            EngineHost.Frame();
            Click("Dialogue Box/Dialogue/Next");
            Click("Dialogue Box/Dialogue/Next");
            EngineHost.Wait(3.1f);
            Assert.Equal(gems, Inventory.instance.gems);
            Assert.Equal(1, DataManager.GetStars(1));
        }

        [Fact]
        public void DeadEndlessEnemiesAreAllRemovedByOneSweep()
        {
            Load("Endless");
            EndlessSpawner spawner = EndlessSpawner.instance;
            EngineHost.Wait(3f);
            Character a = spawner.spawnedCharacters[0], b = spawner.spawnedCharacters[1];
            a.hpVital.Consume(a.hpVital.current);
            b.hpVital.Consume(b.hpVital.current);
            EngineHost.Wait(1.5f);
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);

            // Cancels the scheduled DeleteDead and runs it at once; one run must destroy both
            // corpses and empty deadCharacters.
            spawner.CancelInvoke("DeleteDead");
            spawner.Invoke("DeleteDead", 0f);
            EngineHost.Frames(2);
            Assert.Empty(spawner.deadCharacters);
            Assert.True(a == null && b == null);
        }

        [Fact]
        public void DeathsAfterAnEndlessSceneIsLeftRunNoneOfItsHandlers()
        {
            Load("Endless");
            EngineHost.Wait(1f);
            Defeat(EndlessSpawner.instance.spawnedCharacters[0]);
            EngineHost.Wait(1.1f);
            // Keeps the first scene's kill label, which must stay at "1" after the scene is loaded
            // again.
            Text oldKills = EngineHost.FindActive("Kill Count/Kills").GetComponent<Text>();
            Assert.Equal("1", oldKills.text);

            Load("Endless");
            EngineHost.Wait(1f);
            Defeat(EndlessSpawner.instance.spawnedCharacters[0]);
            EngineHost.Wait(1.1f);
            // In the reloaded scene both the label and killCount read 1, so the old scene's
            // handlers did not add to them.
            Assert.Equal("1", TextAt("Kill Count/Kills"));
            Assert.Equal("1", oldKills.text);
            Assert.Equal(1, EndlessSpawner.instance.killCount);
        }
    }
}
