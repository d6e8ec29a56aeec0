/*
 * Plays Stage 1-1 on a fresh save and drives its dialogue box and tutorial through clicks, taps,
 * position changes and frame advances. It then checks what the box shows, who holds control, the
 * time scale, tutorial variables and saved unlocks. Helpers find dialogues under the scene's
 * Tutorial object by name, click named UI paths and advance lines. LoadAndPlayIntro brings a test
 * to the attack prompt, and ClearStage brings it to the stage-end dialogue. Several tests write
 * tutorial variables before loading, so that a different start dialogue plays or some tutorial
 * event does not fire.
 */
using DialogueSystem;
using Scenes;
using Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stage 1-1's dialogues and tutorial on a fresh save (layout: FirstStageTutorial.cs and
    /// BattleScene.cs): the intro, the prompts, the area 2 zone and the outro before the rewards.
    /// </summary>
    public class DialogueTests : GameTest
    {
        /// <summary>
        /// UI paths passed to EngineHost.Click; the skip button's path is also searched for in the
        /// screen description to tell whether the button is shown.
        /// </summary>
        const string Next = "Dialogue Box/Dialogue/Next";
        const string SkipButton = "Dialogue Box/Dialogue/Frame/Skip";

        static DialogueBox Box => DialogueBox.instance;
        static Player CurrentPlayer => PlayerCharacterContainer.instance.currentPlayer;

        /// <summary>
        /// GameObject.Find returns null for a name not found under Tutorial/Dialogues, and the
        /// GetComponent call on it then throws.
        /// </summary>
        static Dialogue Line(string name)
        {
            return GameObject.Find("Tutorial/Dialogues/" + name).GetComponent<Dialogue>();
        }

        static void Click(string path)
        {
            // Asserting that the click found a target turns a missing or hidden button into a
            // failure with the path in its message, not a silent no-op.
            Assert.True(EngineHost.Click(path), "nothing to click at " + path);
        }

        /// <summary>Finishes the shown line's typing, then clicks it away.</summary>
        static void NextLine()
        {
            // The frame after the second click lets the next dialogue begin before the caller
            // inspects the box.
            Click(Next);
            Click(Next);
            EngineHost.Frame();
        }

        static void Tap()
        {
            // A single finger goes down and up at a fixed screen point, with a frame after each so
            // the input is read; the tutorial tests count this as the player's basic attack.
            EngineHost.TouchDown(0, 960f, 700f);
            EngineHost.Frame();
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        void LoadAndPlayIntro()
        {
            // The intro is three lines long. After them and a short wait the player has control
            // and the attack prompt is showing, which is where most later tests begin.
            Load("Stage 1-1");
            NextLine();
            NextLine();
            NextLine();
            EngineHost.Wait(0.2f);
        }

        static void ClearStage()
        {
            // Deactivating every objective of every area is what completes the stage in these
            // tests. The following frame lets the stage react and start the outro dialogue.
            foreach (Section section in Stage.instance.sections)
            {
                foreach (SectionArea area in section.areas)
                {
                    area.objectives.ForEach(objective => objective.SetActive(false));
                }
            }
            EngineHost.Frame();
        }

        static string Shown()
        {
            // Returns null while the dialogue object is inactive in the hierarchy, so tests can
            // tell a hidden box from one showing empty text.
            return Box.dialogueObject.gameObject.activeInHierarchy ? Box.dialogueText.text : null;
        }

        [Fact]
        public void ALineTypesOutWithItsLookAndClicksGoOnRunningTheEndEvent()
        {
            Load("Stage 1-1");
            Dialogue intro1 = Line("Intro 1");
            string full = intro1.data.dialogue;
            Assert.Same(intro1, Box.currentDialogue);
            Assert.Equal("Crizy", Box.speakerText.text);
            Assert.Same(intro1.data.sprite, Box.pictureBox.sprite);
            Assert.Equal(18, Box.dialogueText.fontSize);
            Assert.Equal(0f, Box.rectTransform.pivot.y);
            Assert.Equal(0f, Box.dialogueObject.color.a);
            // Counts frames until the typed text equals the full line, capped at 600 frames so a
            // stuck animation fails instead of hanging. Each intermediate text must be a prefix of
            // the full line.
            int frames = 0;
            for (; Box.dialogueText.text != full && frames < 600; frames++)
            {
                Assert.StartsWith(Box.dialogueText.text, full);
                EngineHost.Frame();
            }
            // Spaces are left out of the count, so typing should take about one animationSpeed per
            // non-space letter, allowing two letters early and one late. For example, 20 letters
            // at 0.05 must take between 0.9 and 1.05 seconds, with frames counted at 60 per
            // second.
            float letters = full.Replace(" ", "").Length;
            Assert.InRange(frames / 60f, (letters - 2) * Box.animationSpeed, (letters + 1) * Box.animationSpeed);
            EngineHost.Wait(0.1f);

            Click(Next);
            Dialogue intro2 = Line("Intro 2");
            Assert.Same(intro2, Box.currentDialogue);
            Assert.Equal("Mayor", Box.speakerText.text);
            // The second speaker differs in font size, pivot and tint, so the box must apply the
            // style again for each line rather than keep the first one's.
            Assert.Equal(22, Box.dialogueText.fontSize);
            Assert.Equal(1f, Box.rectTransform.pivot.y);
            Assert.Equal(Box.tintColor, Box.dialogueObject.color);
            // For 150 frames, partly typed text may contain a tag only if the full color tag is
            // present, so a rich-text tag never shows half written.
            for (int i = 0; i < 150; i++)
            {
                string text = Box.dialogueText.text;
                Assert.True(!text.Contains("<") || text.Contains("<color=#ffa500ff>"), text);
                EngineHost.Frame();
            }
            Assert.Equal(intro2.data.dialogue, Box.dialogueText.text);

            // Clicking on, waiting two seconds and clicking again ends the intro chain; control
            // comes back and the attack prompt follows.
            Click(Next);
            EngineHost.Wait(2f);
            Click(Next);
            EngineHost.Wait(0.2f);
            Assert.True(CurrentPlayer.GetController().hasControl);
            Assert.Same(Line("Attack Prompt"), Box.currentDialogue);
        }

        [Fact]
        public void AClickWhileTypingOnlyCompletesTheLine()
        {
            Load("Stage 1-1");
            // A click during typing completes Intro 1 at once without moving on. The one-second
            // wait checks that the completed line stays shown.
            Click(Next);
            Assert.Same(Line("Intro 1"), Box.currentDialogue);
            Assert.Equal(Line("Intro 1").data.dialogue, Box.dialogueText.text);
            EngineHost.Wait(1f);
            Assert.Equal(Line("Intro 1").data.dialogue, Shown());
        }

        [Fact]
        public void SkipJumpsToTheSkipLine()
        {
            Load("Stage 1-1");
            // The screen description lists the skip button as interactable before the click and
            // omits it once the skip line is showing.
            Assert.Contains(SkipButton + ": Button interactable", EngineHost.DescribeScreen());
            Click(SkipButton);
            Assert.Same(Line("Intro 3"), Box.currentDialogue);
            Assert.DoesNotContain(SkipButton, EngineHost.DescribeScreen());
            NextLine();
            EngineHost.Wait(0.2f);
            Assert.True(CurrentPlayer.GetController().hasControl);
        }

        [Fact]
        public void SkipWithoutASkipLineEndsTheChain()
        {
            LoadAndPlayIntro();
            // Counting OnDialogueEndEvent shows that skipping Outro 1, which has no skip line,
            // closes the box and ends the chain exactly once.
            int ends = 0;
            DialogueManager.instance.OnDialogueEndEvent += () => ends++;
            ClearStage();
            Assert.Same(Line("Outro 1"), Box.currentDialogue);
            Click(SkipButton);
            Assert.Null(Box.currentDialogue);
            Assert.Null(Shown());
            Assert.Equal(1, ends);
        }

        [Fact]
        public void TheFirstStartDialogueWhoseConditionHoldsPlays()
        {
            Load("Stage 1-1");
            Assert.Same(Line("Intro 1"), DialogueManager.instance.currentDialogue);

            // With the done variable set, the Replay dialogue's condition holds on the reload and
            // it plays instead of Intro 1, being the first start dialogue whose condition passes.
            VariableManager.ApplyVariableChange(new VariableChange { name = FirstStageTutorial.DoneVariable, value = "done" });
            Load("Stage 1-1");
            Assert.Same(Line("Replay"), DialogueManager.instance.currentDialogue);
            Assert.Same(Line("Replay"), Box.currentDialogue);
        }

        [Fact]
        public void TheStageRewardsWaitForTheStageEndDialogue()
        {
            LoadAndPlayIntro();
            // Gems are read before the clear so the test can show the reward is held back while
            // the stage-end line shows, and paid only after the outro is clicked through.
            int gems = Inventory.instance.gems;
            ClearStage();
            EngineHost.Wait(2f);
            Assert.True(Stage.instance.isComplete);
            Assert.Equal("The hideout is clear. Well done!", Shown());
            Assert.Equal(gems, Inventory.instance.gems);

            // One click leaves the fully typed stage-end line and NextLine finishes and closes the
            // next one; only then does the gem count rise, by exactly the stage's gemReward.
            Click(Next);
            NextLine();
            Assert.Equal(gems + Stage.instance.stageLevelInfo.gemReward, Inventory.instance.gems);
        }

        [Fact]
        public void TheStartActivatorFreezesAndTheIntrosLastLineGivesControlBack()
        {
            Load("Stage 1-1");
            // 0.2 seconds after the load, the start activator has frozen both the player and the
            // first area's enemy. The end of the third intro line gives both control back.
            EngineHost.Wait(0.2f);
            EnemyController siga = Stage.instance.sections[0].areas[0].objectives[0].GetComponent<EnemyController>();
            Assert.False(CurrentPlayer.GetController().hasControl);
            Assert.False(siga.hasControl);

            NextLine();
            NextLine();
            NextLine();
            EngineHost.Wait(0.2f);
            Assert.True(CurrentPlayer.GetController().hasControl);
            Assert.True(siga.hasControl);
        }

        [Fact]
        public void TheTriggerZoneFiresOnThePlayerAndGoesWhenItLeaves()
        {
            LoadAndPlayIntro();
            // The zone is fetched now because it is destroyed later, and Find could no longer
            // return it for the final check.
            GameObject zone = GameObject.Find("Tutorial/Area 2 Zone");
            // With the first area's objective gone, time still runs at scale 1 before the player
            // reaches the zone.
            Stage.instance.sections[0].areas[0].objectives[0].SetActive(false);
            EngineHost.Frame();
            Assert.Equal(1f, Time.timeScale);

            // Placing the player at x 10.5 enters the zone: time scale halves, the Moves line
            // shows and jumping is enabled. Moving on to x 13 removes the zone, and finishing the
            // line brings time scale back to 1.
            CurrentPlayer.SetNewPosition(new Vector3(10.5f, -2f, 0f));
            EngineHost.Wait(0.1f);
            Assert.Equal(0.5f, Time.timeScale);
            Assert.Same(Line("Moves"), Box.currentDialogue);
            Assert.True(CurrentPlayer.GetController().jumpEnabled);

            CurrentPlayer.SetNewPosition(new Vector3(13f, -2f, 0f));
            EngineHost.Wait(0.1f);
            // Unity's overloaded equality makes a destroyed object compare equal to null, which
            // Assert.Null on the reference would not detect.
            Assert.True(zone == null);
            NextLine();
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheFirstTapFadesAndHidesTheTapHint()
        {
            LoadAndPlayIntro();
            GameObject hint = GameObject.Find("Tutorial/Tap Hint");

            // Just after the tap the hint is still active while it fades; 0.6 seconds later it is
            // hidden.
            Tap();
            Assert.True(hint.activeSelf);
            EngineHost.Wait(0.6f);
            Assert.False(hint.activeSelf);
        }

        [Fact]
        public void TheFirstBasicAttackHidesThePromptAndCountsOnce()
        {
            LoadAndPlayIntro();
            Assert.Same(Line("Attack Prompt"), Box.currentDialogue);
            Assert.NotNull(Shown());

            // The prompt remains while the first tap is handled and is gone within 0.6 seconds. A
            // second tap leaves the attack count at 1, so only the first attack is counted.
            Tap();
            Assert.NotNull(Shown());
            EngineHost.Wait(0.6f);
            Assert.Null(Shown());
            Tap();
            EngineHost.Wait(0.6f);
            Assert.Equal("1", VariableManager.GetVariable(FirstStageTutorial.AttackCountVariable).value);
        }

        [Fact]
        public void TheIntroWalksThePlayerInAndHidesTheHudWhileTheMayorTalks()
        {
            Load("Stage 1-1");
            EngineHost.Wait(0.2f);
            Player player = CurrentPlayer;
            // The HUD is taken as the first child of the object tagged Battle Screen.
            GameObject hud = GameObject.FindWithTag("Battle Screen").transform.GetChild(0).gameObject;
            NextLine();
            // During the second intro line the HUD is hidden and the player has a movement
            // destination, having walked right past x -5.
            EngineHost.Wait(0.1f);
            Assert.False(hud.activeSelf);
            Assert.NotNull(player.movement.targetMovementDestination);
            Assert.True(player.transform.position.x > -5f);

            NextLine();
            NextLine();
            // After the intro the player has stopped: its x stays the same over 0.3 seconds and is
            // left of -3.5. At this point only moving and attacking are enabled.
            float x = player.transform.position.x;
            EngineHost.Wait(0.3f);
            Assert.Equal(x, player.transform.position.x);
            Assert.True(x < -3.5f);
            Assert.True(hud.activeSelf);
            PlayerController controller = player.GetController();
            Assert.True(controller.moveEnabled && controller.attackEnabled);
            Assert.False(controller.jumpEnabled || controller.chargeEnabled || controller.dashEnabled);
        }

        [Fact]
        public void AFailingConditionBlocksItsEvents()
        {
            // The value differs from done only in case and a trailing space, which EQUAL
            // conditions ignore, as the later checks show. So the stage starts as a replay:
            // control is given at once, and the area 2 zone neither slows time nor shows a line.
            VariableManager.ApplyVariableChange(new VariableChange { name = FirstStageTutorial.DoneVariable, value = "Done " });
            Load("Stage 1-1");
            EngineHost.Wait(0.2f);
            Assert.True(CurrentPlayer.GetController().hasControl);
            NextLine();

            Stage.instance.sections[0].areas[0].objectives[0].SetActive(false);
            CurrentPlayer.SetNewPosition(new Vector3(10.5f, -2f, 0f));
            EngineHost.Wait(0.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Shown());
        }

        [Fact]
        public void ClearingTheStageUnlocksAndSavesAndTheOverworldShowsIt()
        {
            LoadAndPlayIntro();
            ClearStage();
            NextLine();
            NextLine();
            Assert.False(CurrentPlayer.movement.enabled);
            Assert.True(DataManager.IsMoveUnlocked("Crizy Dash Attack"));
            Assert.True(DataManager.IsCharacterUnlocked("Jesterbee"));
            Assert.True(DataManager.IsDQFeatureUnlocked());
            Assert.Contains(0, DataManager.GetUnlockedDQIndexes());
            Assert.True(DataManager.IsAutoLootUnlocked());
            Assert.Contains(Inventory.instance.itemsList.IndexOf(Inventory.instance.itemsList.Find(i => i.name == "Tansan")), DataManager.GetLootableItemIndexes());

            Restart();
            Load("Over World");
            EngineHost.Frame();
            Assert.True(DailyQuestManager.instance.featureUnlocked);
            Assert.DoesNotContain("Canvas/Menu/Quests/Lock", EngineHost.DescribeScreen());
        }

        [Fact]
        public void VariableEventsSetAndAddAndConditionsCompareThem()
        {
            Load("Stage 1-1");
            // Each TryActivate of the Count Attack event adds one to the attack count, so two
            // calls give "2".
            VariableChangeEvent count = GameObject.Find("Tutorial/Events/Count Attack").GetComponent<VariableChangeEvent>();
            Assert.True(count.TryActivate());
            Assert.True(count.TryActivate());
            Assert.Equal("2", VariableManager.GetVariable(FirstStageTutorial.AttackCountVariable).value);
            // A GREATER condition with value 3 holds while the count is 2 and fails once the count
            // reaches 3. It is therefore satisfied when its own value exceeds the stored one.
            Tutorial.Condition threeIsMore = new Tutorial.Condition { variable = new Variable { name = FirstStageTutorial.AttackCountVariable, value = "3" }, conditionType = Tutorial.Condition.ConditionType.GREATER };
            Assert.True(threeIsMore.IsSatisfied());
            count.TryActivate();
            Assert.False(threeIsMore.IsSatisfied());

            // EQUAL ignores case and surrounding spaces: " TEN" matches a stored "ten".
            VariableManager.ApplyVariableChange(new VariableChange { name = FirstStageTutorial.AttackCountVariable, value = "ten" });
            Tutorial.Condition isTen = new Tutorial.Condition { variable = new Variable { name = FirstStageTutorial.AttackCountVariable, value = " TEN" }, conditionType = Tutorial.Condition.ConditionType.EQUAL };
            Assert.True(isTen.IsSatisfied());
        }

        [Fact]
        public void ASavedVariableSurvivesARestartAndAnUnsavedOneDoesNot()
        {
            LoadAndPlayIntro();
            // One tap makes the attack count 1; then the stage is cleared and its outro clicked
            // through, which saves the done variable.
            Tap();
            ClearStage();
            NextLine();
            NextLine();
            Assert.Equal("1", VariableManager.GetVariable(FirstStageTutorial.AttackCountVariable).value);

            // After Restart only the saved done variable comes back; the attack count reads as an
            // empty string because it was never saved.
            Restart();
            Assert.Equal("done", VariableManager.GetVariable(FirstStageTutorial.DoneVariable).value);
            Assert.Equal("", VariableManager.GetVariable(FirstStageTutorial.AttackCountVariable).value);
            // notDone holds because " DONE" is EQUAL to the restored "done".
            Tutorial.Condition notDone = new Tutorial.Condition { variable = new Variable { name = FirstStageTutorial.DoneVariable, value = " DONE" }, conditionType = Tutorial.Condition.ConditionType.EQUAL };
            Assert.True(notDone.IsSatisfied());
        }

        [Fact]
        public void TheAttackActivatorLeavesThePlayersHandlerAfterItsFirstAttack()
        {
            LoadAndPlayIntro();
            PlayerAction action = CurrentPlayer.playerAction;
            // The tutorial's attack activator sits on OnBasicAttackHandler and clears it after the
            // first tap, so later attacks no longer reach the tutorial.
            Assert.NotNull(action.OnBasicAttackHandler);
            Tap();
            Assert.Null(action.OnBasicAttackHandler);
        }

        [Fact]
        public void SkipWhileTypingStopsTheTypingSoLaterLinesStillShow()
        {
            LoadAndPlayIntro();
            ClearStage();
            // Right after the clear, Outro 1 is still typing, so the skip lands in the middle of
            // typing.
            Assert.NotEqual(Line("Outro 1").data.dialogue, Box.dialogueText.text);
            Click(SkipButton);
            EngineHost.Wait(0.5f);
            Assert.Null(Shown());
            // The skip must cut the typing off without logging any engine error.
            Assert.Equal(0, EngineHost.ErrorCount);

            // A later line must still type out in full within two seconds, showing that the
            // skipped typing no longer writes into the box.
            DialogueBox.Show(Line("Replay"));
            EngineHost.Wait(2f);
            Assert.Equal("Back to the hideout!", Shown());
        }
    }
}
