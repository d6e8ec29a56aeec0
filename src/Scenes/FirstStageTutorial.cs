/*
 * Builds the first stage's tutorial at run time as a tree of plain objects under the stage root.
 * It creates a dialogue box kept across scenes, then the dialogue lines, chained through
 * nextDialogue and skipDialogue, and a DialogueManager that picks the start and end lines.
 * Tutorial events hang off activators: scene start, a tap on the hint, the first normal attack, a
 * trigger zone and stage completion. Nearly every event shares one condition array testing the
 * saved variable against "done", while the events that restore time and remove the zone carry no
 * conditions. The helpers Line, On, Event, Activator and Empty do the repeated object creation and
 * field filling.
 */
using System.Collections.Generic;
using DialogueSystem;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// The first stage's dialogues and tutorial, played while the saved variable "First Stage
    /// Tutorial" is not "done" (set when the stage is first cleared):
    /// - scene start: the player and enemies lose control and the intro plays (line 1 skips to
    ///   line 3); line 2 hides the HUD and walks the player in; the end of line 3 gives control back
    ///   (walk and attack only), shows the HUD, the "tap to attack" prompt and the tap hint;
    /// - the first tap hides the tap hint; the first basic attack hides the prompt and counts
    ///   "Tutorial Attacks";
    /// - entering area 2 (x 10 to 11) slows time, enables every move and shows the moves line, whose
    ///   end restores time; leaving that zone destroys it;
    /// - stage end: the outro plays before the rewards; then the player stops, time is restored, the
    ///   dash attack, Jesterbee, daily quests (and a roster quest), auto-loot (and tansan) unlock and
    ///   the variable is saved.
    /// Replays play one start line and nothing else. The DialogueBox is a root object kept across
    /// scenes: click "Dialogue Box/Dialogue/Next" to go on, "Dialogue Box/Dialogue/Frame/Skip" to skip.
    /// </summary>
    public static class FirstStageTutorial
    {
        /// <summary>
        /// Read by the first-play condition and written with saveChanges by the last stage-complete
        /// event, so both sides use this one name.
        /// </summary>
        public const string DoneVariable = "First Stage Tutorial";
        /// <summary>
        /// Each first-attack trigger adds 1 to this variable through an ADDITIVE change.
        /// </summary>
        public const string AttackCountVariable = "Tutorial Attacks";

        /// <summary>
        /// Indexes assets.characters at 0, 1 and 3, characters[0].unlockableMoves.moves at 0 and
        /// assets.questRoster at 0, so those entries must exist; GameAssets fills all of them.
        /// </summary>
        public static void Build(GameAssets assets, Transform stageRoot)
        {
            Box();
            // The kept box leaves with the stage: the next scene that replaces it hides an open line.
            bool stageLoaded = false;
            // Declared as null first so the lambda below can refer to its own delegate when it
            // unsubscribes.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> leave = null;
            leave = (scene, mode) =>
            {
                // Additive loads, which put scenes on top of the stage, leave the box alone; only
                // a Single load replaces the stage.
                if (mode != LoadSceneMode.Single) { return; }
                // The handler is attached while the stage is being built, so the first Single load
                // it sees is the stage itself and only sets the flag. Example: stage loads, flag
                // becomes true; "Over World" loads next, and the box is hidden.
                if (!stageLoaded) { stageLoaded = true; return; }
                // Removing the handler first makes it act once per Build; without this, handlers
                // from earlier stage visits would pile up and hide the box on every later load.
                SceneManager.sceneLoaded -= leave;
                DialogueBox.Hide();
            };
            SceneManager.sceneLoaded += leave;

            // A runtime instance, not a saved asset. NOT_EQUAL holds while the variable is unset
            // or holds anything other than "done".
            ConditionState firstPlay = ScriptableObject.CreateInstance<ConditionState>();
            firstPlay.name = "First Play";
            firstPlay.conditions = new[] { new Tutorial.Condition { variable = new Variable { name = DoneVariable, value = "done" }, conditionType = Tutorial.Condition.ConditionType.NOT_EQUAL } };
            // All gated events get this same array instance rather than copies.
            Tutorial.Condition[] gate = firstPlay.conditions;

            Transform root = Make.Object("Tutorial", stageRoot).transform;
            Transform lines = Make.Object("Dialogues", root).transform;
            Transform events = Make.Object("Events", root).transform;
            // Index 0 is Crizy and index 3 is Mayor in GameAssets.characters.
            Sprite crizy = assets.characters[0].characterPortrait;
            Sprite mayor = assets.characters[3].characterPortrait;

            Dialogue intro1 = Line("Intro 1", lines, "Crizy", crizy, "Sigas sneaking around the hideout again?");
            Dialogue intro2 = Line("Intro 2", lines, "Mayor", mayor, "Drag to walk and <color=#ffa500ff>tap</color> to attack.");
            Dialogue intro3 = Line("Intro 3", lines, "Mayor", mayor, "Clear the hideout, Crizy!");
            Dialogue prompt = Line("Attack Prompt", lines, "Mayor", mayor, "Tap the screen to attack!");
            Dialogue moves = Line("Moves", lines, "Mayor", mayor, "Flick up to jump, flick sideways to roll, hold to charge!");
            Dialogue replay = Line("Replay", lines, "Crizy", crizy, "Back to the hideout!");
            Dialogue outro1 = Line("Outro 1", lines, "Mayor", mayor, "The hideout is clear. Well done!");
            Dialogue outro2 = Line("Outro 2", lines, "Crizy", crizy, "Jesterbee joins us, and daily quests and auto-loot are open!");
            // intro1 → intro2 → intro3. Skipping intro1 jumps straight to intro3, so intro2's
            // start events (walk in, hide HUD) do not run, but intro3's end events still give
            // control back.
            intro1.nextDialogue = intro2;
            intro2.nextDialogue = intro3;
            intro1.data.skippable = true;
            intro1.skipDialogue = intro3;
            // The chained assignment sets all four anchors to TOP; intro1, replay and both outro
            // lines keep DialogueData's default anchor.
            intro2.data.anchor = intro3.data.anchor = prompt.data.anchor = moves.data.anchor = DialogueData.DialogueAnchor.TOP;
            intro2.data.hasTint = moves.data.hasTint = true;
            intro2.data.fontSize = 22;
            // A tap cannot close the prompt; it stays up until hidePrompt runs after the first
            // normal attack.
            prompt.data.clickable = false;
            outro1.nextDialogue = outro2;
            outro1.data.skippable = true;

            DialogueManager manager = Make.Object("Dialogue Manager", root).AddComponent<DialogueManager>();
            // The intro entry carries the first-play condition and the replay entry carries none.
            manager.sceneStartDialogues = new[] { new ConditionalDialogue { condition = firstPlay, dialogue = intro1 }, new ConditionalDialogue { dialogue = replay } };
            // Only the gated outro is listed, so a replay has no stage-end line.
            manager.stageEndDialogues = new[] { new ConditionalDialogue { condition = firstPlay, dialogue = outro1 } };

            GameObject tapHint = Make.SpriteRenderer("Tap Hint", root).gameObject;
            // The hint sits at world x -3, y 0.5, half a unit left of and 2.5 above the walk-in
            // point set below.
            tapHint.transform.position = new Vector3(-3f, 0.5f, 0f);
            Animator hintAnimator = tapHint.AddComponent<Animator>();
            RuntimeAnimatorController hintController = new RuntimeAnimatorController { name = "Tap Hint" };
            // The entry clip is a one-second pulse, and the "hidden" bool set by fadeHint drives
            // it away.
            hintController.entryClip = Make.Clip("tap hint pulse", 1f);
            hintAnimator.runtimeAnimatorController = hintController;
            // Inactive until showHint, which leaves setActive at its default, turns it on when
            // intro3 is clicked away.
            tapHint.SetActive(false);

            CharacterControllerEvent freeze = Event<CharacterControllerEvent>("Freeze", events, gate);
            freeze.targetAllEnemies = true;
            // Applied to every enemy and, by the summary's account, to the player, since the event
            // runs from the start activator.
            freeze.setHasControl = false;
            Activator start = Activator<Activator>("Tutorial Start", root);
            start.onStartEvents = new Tutorial.Event[] { freeze };

            DestinationSetterEvent walkIn = Event<DestinationSetterEvent>("Walk In", events, gate);
            walkIn.targetPoint = Make.Object("Walk In Point", root, new Vector3(-3.5f, -2f, 0f)).transform;
            SetAbleBattleScreen hideHud = Event<SetAbleBattleScreen>("Hide HUD", events, gate);
            hideHud.setActive = false;
            // true means the walk-in and HUD hide run when intro2 appears, not when it is
            // dismissed.
            On(intro2, true, walkIn, hideHud);

            // Only targetAllEnemies is set; setHasControl keeps its default, the opposite of
            // freeze's explicit false.
            CharacterControllerEvent unfreeze = Event<CharacterControllerEvent>("Unfreeze", events, gate);
            unfreeze.targetAllEnemies = true;
            SetAbleMovementEvent basics = Event<SetAbleMovementEvent>("Basic Moves", events, gate);
            basics.moveEnabled = basics.attackEnabled = true;
            ShowDialogueEvent showPrompt = Event<ShowDialogueEvent>("Show Prompt", events, gate);
            showPrompt.dialogue = prompt;
            SetActiveGameObjectEvent showHint = Event<SetActiveGameObjectEvent>("Show Tap Hint", events, gate);
            showHint.targetObject = tapHint;
            StopMovementEvent stop = Event<StopMovementEvent>("Stop", events, gate);
            stop.usesPlayer = true;
            // Runs when intro3 is clicked away. Stop comes first in the list, ahead of the control
            // and HUD events. "Show HUD" is made inline with setActive at its default, unlike
            // hideHud's false.
            On(intro3, false, stop, unfreeze, Event<SetAbleBattleScreen>("Show HUD", events, gate), basics, showPrompt, showHint);

            SetAnimatorParamEvent fadeHint = Event<SetAnimatorParamEvent>("Fade Tap Hint", events, gate);
            fadeHint.animator = hintAnimator;
            fadeHint.boolParams = new[] { new BoolAnimatorParameter { parameter = "hidden", value = true } };
            SetActiveGameObjectEvent hideHint = Event<SetActiveGameObjectEvent>("Hide Tap Hint", events, gate);
            hideHint.targetObject = tapHint;
            hideHint.setActive = false;
            // The half-second delay leaves time for the fade set by fadeHint before the object is
            // switched off.
            hideHint.delay = 0.5f;
            // The click activator goes on the hint object itself rather than through the Activator
            // helper, so taps on the hint are what fire it. Empty still clears its start and
            // trigger lists.
            Empty(tapHint.AddComponent<ClickEventActivator>()).clickEvents = new Tutorial.Event[] { fadeHint, hideHint };

            OnAttackEventActivator onAttack = Activator<OnAttackEventActivator>("First Attack", root);
            // Only NORMAL attacks trigger this.
            onAttack.type = AttackType.NORMAL;
            HideDialogueEvent hidePrompt = Event<HideDialogueEvent>("Hide Prompt", events, gate);
            // The prompt closes half a second after the attack.
            hidePrompt.delay = 0.5f;
            VariableChangeEvent countAttack = Event<VariableChangeEvent>("Count Attack", events, gate);
            countAttack.changes = new[] { new VariableChange { name = AttackCountVariable, value = "1", changeType = VariableChange.ChangeType.ADDITIVE } };
            onAttack.onEvent = new Tutorial.Event[] { hidePrompt, countAttack };

            TimeControlEvent slowTime = Event<TimeControlEvent>("Slow Time", events, gate);
            slowTime.value = 0.5f;
            // Given an empty condition array instead of gate, so it is not held back by the
            // first-play check. The same instance serves both the moves line's end and stage
            // completion.
            TimeControlEvent restoreTime = Event<TimeControlEvent>("Restore Time", events, new Tutorial.Condition[0]);
            // slowTime keeps the default type with value 0.5, while this one uses
            // STOP_SCALE_DELTA.
            restoreTime.type = TimeControlType.STOP_SCALE_DELTA;
            SetAbleMovementEvent allMoves = Event<SetAbleMovementEvent>("All Moves", events, gate);
            allMoves.moveEnabled = allMoves.attackEnabled = allMoves.jumpEnabled = allMoves.chargeEnabled = true;
            allMoves.dashEnabled = allMoves.dashAttackEnabled = allMoves.resbakEnabled = true;
            ShowDialogueEvent showMoves = Event<ShowDialogueEvent>("Show Moves", events, gate);
            showMoves.dialogue = moves;
            // Time returns to normal only when the moves line is clicked away.
            On(moves, false, restoreTime);

            Activator zone = Activator<Activator>("Area 2 Zone", root);
            // Centre x 10.5 with width 1 makes the trigger span x 10 to 11; height 4.5 around y
            // -2.25 spans y -4.5 to 0.
            zone.transform.position = new Vector3(10.5f, -2.25f, 0f);
            BoxCollider2D zoneBox = zone.gameObject.AddComponent<BoxCollider2D>();
            zoneBox.size = new Vector2(1f, 4.5f);
            zoneBox.isTrigger = true;
            // Ungated, so the zone is removed on leaving even on replays, when the gated enter
            // events do nothing.
            DestroyerEvent destroyZone = Event<DestroyerEvent>("Destroy Zone", events, new Tutorial.Condition[0]);
            destroyZone.targetObject = zone.gameObject;
            // Only objects tagged "Player" trigger the zone. Entering slows time, enables every
            // move and shows the moves line, whose end restores time.
            zone.onTriggerEnter2DEvent = new Tutorial.EventTrigger { triggerTags = new List<string> { "Player" }, events = new Tutorial.Event[] { slowTime, allMoves, showMoves } };
            zone.onTriggerExit2DEvent = new Tutorial.EventTrigger { triggerTags = new List<string> { "Player" }, events = new Tutorial.Event[] { destroyZone } };

            SetAbleCharacterMovement stopPlayer = Event<SetAbleCharacterMovement>("Stop Player", events, gate);
            stopPlayer.usesPlayer = true;
            stopPlayer.setAble = false;
            MoveUnlockEvent unlockMove = Event<MoveUnlockEvent>("Unlock Dash Attack", events, gate);
            // moves[0] is the "Crizy Dash Attack" data that GameAssets creates.
            unlockMove.moveData = assets.characters[0].unlockableMoves.moves[0];
            CharacterUnlocker unlockCharacter = Event<CharacterUnlocker>("Unlock Jesterbee", events, gate);
            // characters[1] is Jesterbee.
            unlockCharacter.unlockedData = assets.characters[1];
            DailyQuestUnlocker unlockQuest = Event<DailyQuestUnlocker>("Unlock Quest", events, gate);
            // questRoster[0] is the "Use Power" quest.
            unlockQuest.dailyQuests = new[] { assets.questRoster[0] };
            AutoLootItemUnlockEvent unlockLoot = Event<AutoLootItemUnlockEvent>("Unlock Tansan Loot", events, gate);
            unlockLoot.items = new InventoryItem[] { assets.tansan };
            VariableChangeEvent done = Event<VariableChangeEvent>("Tutorial Done", events, gate);
            // saveChanges persists "done", which makes the first-play condition fail on later
            // visits.
            done.changes = new[] { new VariableChange { name = DoneVariable, value = "done", saveChanges = true } };
            StageCompleteActivator complete = Activator<StageCompleteActivator>("Stage Complete", root);
            // Runs in list order: stop the player, restore time, then the unlocks, and last the
            // done flag.
            complete.events = new Tutorial.Event[]
            {
                stopPlayer, restoreTime, unlockMove, unlockCharacter, Event<DailyQuestFeatureUnlockEvent>("Unlock Daily Quests", events, gate),
                unlockQuest, Event<AutolootFeatureUnlockEvent>("Unlock Auto Loot", events, gate), unlockLoot, done
            };
        }

        /// <summary>
        /// The box: "Dialogue" (the tint, shown while a line is up) holds the full-screen "Next"
        /// button and the "Frame" moved to the top or bottom edge, with picture, speaker, text, skip.
        /// </summary>
        static DialogueBox Box()
        {
            // A null parent makes the box a root object.
            GameObject root = Make.Ui("Dialogue Box", null);
            root.AddComponent<Canvas>();
            DialogueBox box = root.AddComponent<DialogueBox>();
            box.dialogueObject = Make.Image("Dialogue", root.transform);
            // Covers the whole canvas, so the tint shows behind the frame.
            Stretch(box.dialogueObject.rectTransform, Vector2.zero, Vector2.one);
            Transform dialogue = box.dialogueObject.transform;
            // The full-screen Next button lies under the frame, so a tap anywhere calls
            // box.OnClick.
            Stretch((RectTransform)Make.Button("Next", dialogue, box.OnClick).transform, Vector2.zero, Vector2.one);
            Image frame = Make.Image("Frame", dialogue, Make.Sprite("dialogue frame"));
            box.rectTransform = frame.rectTransform;
            // Anchors (0,0) to (1,0) pin the frame to the bottom edge at full width; the next line
            // then overrides Stretch's zero height with 300.
            Stretch(box.rectTransform, Vector2.zero, Vector2.right);
            box.rectTransform.sizeDelta = new Vector2(0f, 300f);
            box.pictureBox = Make.Image("Picture", frame.transform);
            box.speakerText = Make.Text("Speaker", frame.transform);
            box.dialogueText = Make.Text("Text", frame.transform);
            box.skipButton = Make.Button("Skip", frame.transform, box.Skip).gameObject;
            Make.Text("Skip Text", box.skipButton.transform, "SKIP");
            // Black at 60% opacity.
            box.tintColor = new Color(0f, 0f, 0f, 0.6f);
            box.animationSpeed = 0.05f;
            // Hidden until a line is shown.
            box.dialogueObject.gameObject.SetActive(false);
            return box;
        }

        /// <summary>
        /// With sizeDelta zero the rect exactly fills its anchor box; for anchors (0,0) to (1,1)
        /// that is the whole parent.
        /// </summary>
        static void Stretch(RectTransform rect, Vector2 anchorMin, Vector2 anchorMax)
        {
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Each line gets a runtime DialogueData carrying the same name as its GameObject.
        /// </summary>
        static Dialogue Line(string name, Transform parent, string speaker, Sprite picture, string text)
        {
            DialogueData data = ScriptableObject.CreateInstance<DialogueData>();
            data.name = name;
            data.speakerName = speaker;
            data.sprite = picture;
            data.dialogue = text;
            Dialogue dialogue = Make.Object(name, parent).AddComponent<Dialogue>();
            dialogue.data = data;
            return dialogue;
        }

        /// <summary>The events run when the line shows (atStart) or when it is clicked away.</summary>
        static void On(Dialogue dialogue, bool atStart, params Tutorial.Event[] events)
        {
            // The component goes on the line's own object. A second call for the same line would
            // add another component and repoint dialogueEvent to it.
            ActivatorDialogueEvent dialogueEvent = dialogue.gameObject.AddComponent<ActivatorDialogueEvent>();
            dialogueEvent.isStartDialogueEvent = atStart;
            dialogueEvent.events = events;
            dialogue.dialogueEvent = dialogueEvent;
        }

        static T Event<T>(string name, Transform parent, Tutorial.Condition[] conditions) where T : Tutorial.Event
        {
            // The conditions array is stored by reference, so the events sharing gate share a
            // single array.
            T tutorialEvent = Make.Object(name, parent).AddComponent<T>();
            tutorialEvent.conditions = conditions;
            return tutorialEvent;
        }

        static T Activator<T>(string name, Transform parent) where T : Activator
        {
            return Empty(Make.Object(name, parent).AddComponent<T>());
        }

        /// <summary>
        /// Replaces every event list with an empty array or list instead of null. Callers then
        /// overwrite only the ones they use, as start does with onStartEvents and the zone with
        /// both triggers.
        /// </summary>
        static T Empty<T>(T activator) where T : Activator
        {
            activator.onStartEvents = new Tutorial.Event[0];
            activator.onTriggerEnter2DEvent = new Tutorial.EventTrigger { triggerTags = new List<string>(), events = new Tutorial.Event[0] };
            activator.onTriggerExit2DEvent = new Tutorial.EventTrigger { triggerTags = new List<string>(), events = new Tutorial.Event[0] };
            return activator;
        }
    }
}
