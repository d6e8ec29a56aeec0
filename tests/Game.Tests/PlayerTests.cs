/*
 * Exercises player control on Stage 1-1 entirely through simulated touches and button clicks sent
 * via EngineHost, then checks both object state and the lines of the described screen. Tests cover
 * running, tap combos, charge attacks, flicks, specials, swapping, death and pause. Every gesture
 * starts at screen point (500, 300), so a helper's dx and dy are offsets from that press. Each
 * test calls LoadStage before reading Current or Siga, because both read scene singletons that
 * exist only once a stage is loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stage 1-1 (a replay: the first-stage tutorial is done) played by touch. Crizy starts
    /// at world (-5, -2) = screen (460, 340) facing right, Jesterbee is the partner, a Siga (60 HP)
    /// waits at (0, -2); one world unit is 100 px. Random is seeded (the Siga's moves, crits) and crits
    /// are off where damage is counted.
    /// </summary>
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// Indices into CharacterManager.instance.characters that LoadStage uses to pick
        /// characters; -1 in the second slot means no partner. The tests also use Crizy as index 0
        /// into selectedCharactersData, which is the first slot and holds Crizy only under
        /// LoadStage's defaults.
        /// </summary>
        const int Crizy = 0, Jesterbee = 1, Luwan = 2, Mayor = 3;

        /// <summary>
        /// Looked up again on every read, so after a swap, a death or a reload it returns the new
        /// player; tests compare it with a reference captured earlier.
        /// </summary>
        static Player Current { get { return PlayerCharacterContainer.instance.currentPlayer; } }
        /// <summary>
        /// The first objective of the first area of the first section, found again on each call so
        /// that a reloaded stage yields its own Siga.
        /// </summary>
        static Enemy Siga { get { return Stage.instance.sections[0].areas[0].objectives[0].GetComponent<Enemy>(); } }

        /// <summary>Stage 1-1 with the given characters chosen (slot 1 may be -1 for none).</summary>
        void LoadStage(int first = Crizy, int second = Jesterbee)
        {
            // Seeding happens inside LoadStage, so a second call within one test restarts the same
            // random sequence.
            Random.InitState(5);
            // Saved before Load so the loading stage already finds the variable.
            DataManager.SaveVariable(new Tutorial.Variable { name = Scenes.FirstStageTutorial.DoneVariable, value = "done" });
            Load("Stage 1-1");
            // The default pair loads Stage 1-1 directly. Any other pair goes through Over World to
            // write the selection and then reloads the stage; LoadStage(Luwan, -1) stores {
            // characters[2], null }, which leaves no partner.
            if (first != Crizy || second != Jesterbee)
            {
                // CharacterManager.instance is read only after Over World has loaded.
                Load("Over World");
                CharacterSelectData[] all = CharacterManager.instance.characters;
                GameManager.instance.selectedCharactersData = new[] { all[first], second < 0 ? null : all[second] };
                Load("Stage 1-1");
            }
            // Two frames let the scene start before any input arrives.
            EngineHost.Frames(2);
        }

        /// <summary>
        /// Down and up within two frames, far shorter than the 0.25 s hold Drag uses to pass
        /// minChargeStart, so the touch counts as a tap.
        /// </summary>
        static void Tap()
        {
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        /// <summary>A press held past minChargeStart, then dragged by (dx, dy) px and held; not released.</summary>
        static void Drag(float dx, float dy, float seconds)
        {
            // Holding still first starts a charge; moving afterwards turns the press into a run,
            // the same path that cancels a charge in the charge-cancel test.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.25f);
            EngineHost.TouchMove(0, 500f + dx, 300f + dy);
            EngineHost.Wait(seconds);
        }

        /// <summary>A drag released within maxSwipeSpeed.</summary>
        static void Flick(float dx, float dy)
        {
            // Three frames, then a move, then two more frames before release, which keeps the
            // whole gesture inside maxSwipeSpeed.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(3);
            EngineHost.TouchMove(0, 500f + dx, 300f + dy);
            EngineHost.Frames(2);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        /// <summary>Runs right from the start to about x -2.6, within reach of the Siga.</summary>
        static void WalkUpToSiga()
        {
            // 0.25 s still plus 0.6 s dragged 200 px right carries Crizy from x -5 to about -2.6.
            // The two frames after release let the run stop.
            Drag(200f, 0f, 0.6f);
            EngineHost.TouchUp(0);
            EngineHost.Frames(2);
        }

        /// <summary>
        /// Keeps only the described lines that start with path, so a hidden HUD part gives "". For
        /// example, Shown("Battle Screen/HUD/Combo") holds a line ending in Count: Text "1" after
        /// one hit.
        /// </summary>
        static string Shown(string path)
        {
            return string.Join("\n", EngineHost.DescribeScreen().Split('\n').Where(l => l.StartsWith(path)));
        }

        [Fact]
        public void EveryLoadOfTheStageGivesControlToItsOwnCurrentPlayer()
        {
            LoadStage();
            Player first = Current;
            Assert.Same(first, Player.instance);

            // A plain reload of the scene without LoadStage. The new load must hand both
            // Player.instance and the controller to its own player, not the destroyed one.
            Load("Stage 1-1");
            EngineHost.Frames(2);

            Player player = Current;
            Assert.NotSame(first, player);
            Assert.Same(player, Player.instance);
            Assert.True(player.enabled && player.GetController().enabled);
            // Input reaches the new player only if it moves off its start at x -5.
            Drag(200f, 0f, 0.5f);
            Assert.True(player.transform.position.x > -4.5f);
        }

        [Fact]
        public void DragRunsThatWayInsideTheAreaAndReleaseIdles()
        {
            LoadStage();
            Player player = Current;

            // A 200 px drag to the right runs right from x -5 and keeps Crizy facing right
            // (isFlipped false), with the direction arrow shown while the drag is held.
            Drag(200f, 0f, 0.5f);
            Assert.True(player.transform.position.x > -4f);
            Assert.False(player.isFlipped);
            Assert.Contains("Crizy(Clone)/Direction Arrow/Arrow", EngineHost.DescribeScreen());

            // Moving the touch to (300, 500) makes the drag 200 px left and 200 px up from the
            // press. Held for 3 s, the run pins Crizy in the area's top-left corner, 0.4 inside
            // min.x and 0.3 below max.y.
            EngineHost.TouchMove(0, 300f, 500f);
            EngineHost.Wait(3f);
            Bounds area = AreaBounds.GetActiveAreaBounds().bounds.bounds;
            Assert.True(player.isFlipped);
            Assert.Equal(area.min.x + 0.4f, player.transform.position.x, 3);
            Assert.Equal(area.max.y - 0.3f, player.transform.position.y, 3);

            // Once released, the position captured one frame later must still hold after 0.5 s,
            // and the arrow is gone.
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Vector3 stopped = player.transform.position;
            EngineHost.Wait(0.5f);
            Assert.Equal(stopped, player.transform.position);
            Assert.DoesNotContain("Direction Arrow/Arrow", EngineHost.DescribeScreen());
        }

        [Fact]
        public void TapsHitTheSigaAndCountInTheComboUntilItsWindowEnds()
        {
            LoadStage();
            // With crits off, each tap deals a fixed 30, so the Siga's 60 HP reads 30 after one
            // hit and 0 after two.
            Current.playerAction.critRate = 0f;
            WalkUpToSiga();
            Enemy siga = Siga;

            // The first hit makes the Siga flinch, starts the combo at 1 and shows it on the HUD,
            // and leaves Crizy's energy at 10.
            Tap();
            EngineHost.Wait(0.1f);
            Assert.Equal(30, siga.hpVital.current);
            Assert.True(siga.action.isFlinching);
            Assert.Equal(1, ComboManager.instance.currentCombo);
            Assert.Contains("Combo Count/Count: Text \"1\"", Shown("Battle Screen/HUD/Combo"));
            Assert.Equal(10, Current.energyVital.current);

            // A 0.3 s gap keeps the second tap inside the combo window, so the count goes to 2
            // rather than restarting at 1.
            EngineHost.Wait(0.3f);
            Tap();
            EngineHost.Wait(0.1f);
            Assert.Equal(0, siga.hpVital.current);
            Assert.Equal(2, ComboManager.instance.currentCombo);
            Assert.Contains("Combo Count/Count: Text \"2\"", Shown("Battle Screen/HUD/Combo"));

            // Waiting 0.6 s past comboWindow resets the count to 0 and removes every described
            // line under the combo HUD.
            EngineHost.Wait(ComboManager.instance.comboWindow + 0.6f);
            Assert.Equal(0, ComboManager.instance.currentCombo);
            Assert.Equal("", Shown("Battle Screen/HUD/Combo"));
        }

        [Fact]
        public void TheTapComboAdvancesWrapsAndBreaksAfterComboMaxTime()
        {
            LoadStage();
            PlayerAction action = Current.playerAction;

            // Four taps 0.35 s apart read attackCounter as 1, 2, 0, 1. The third step returns the
            // counter to 0, so the combo has three steps and then wraps.
            int[] counters = new int[4];
            for (int i = 0; i < counters.Length; i++)
            {
                Tap();
                counters[i] = action.attackCounter;
                EngineHost.Wait(0.35f);
            }
            Assert.Equal(new[] { 1, 2, 0, 1 }, counters);

            // With no further tap for comboMaxTime, the counter falls back to 0.
            EngineHost.Wait(GlobalSettings.comboMaxTime);
            Assert.Equal(0, action.attackCounter);
        }

        [Fact]
        public void AStillHoldChargesAndItsReleaseThrowsTheFanTheWayCrizyFaces()
        {
            LoadStage();
            Player player = Current;
            PlayerAction action = player.playerAction;
            // A short left drag and release turns Crizy to face left before the charge starts, so
            // the direction of the throw can be checked.
            Drag(-100f, 0f, 0.1f);
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.2f);
            Assert.True(player.isFlipped);

            // A still press is charging but not ready at 0.3 s and ready at 0.8 s, with a Charge
            // Ready object under Crizy; readiness falls between these two hold times.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.3f);
            Assert.True(action.isCharging);
            Assert.False(action.isChargeReady);
            EngineHost.Wait(0.5f);
            Assert.True(action.isChargeReady);
            Assert.Contains("Crizy(Clone)/Player/Charge Ready", EngineHost.DescribeScreen());

            // Releasing a ready charge spends stamina and leaves exactly one CrizyFanAccelerated.
            // Its scale.x of -1 mirrors it to the left, and its x drops over the next 0.2 s.
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.3f);
            Assert.False(action.isCharging);
            Assert.True(action.isAttacking);
            Assert.True(player.staminaVital.current < player.staminaVital.total);
            CrizyFanAccelerated fan = Object.FindObjectsOfType<CrizyFanAccelerated>().Single();
            Assert.Equal(-1f, fan.transform.localScale.x);
            float x = fan.transform.position.x;
            EngineHost.Wait(0.2f);
            Assert.True(fan.transform.position.x < x);
        }

        [Fact]
        public void LuwansChargeAttackThrowsHerSmokeAtTheSiga()
        {
            // Luwan leads with Crizy as partner; an 0.8 s still hold, the same time that makes
            // Crizy's charge ready, triggers her charge attack within reach of the Siga.
            LoadStage(Luwan, Crizy);
            WalkUpToSiga();
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.8f);
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.2f);
            Assert.Contains("Luwan(Clone)/Second Hand Smoke", EngineHost.DescribeScreen());
            EngineHost.Wait(0.5f);
            Assert.True(Siga.hpVital.current < 60);
        }

        [Fact]
        public void AnEnemyCrizysFanThrownLeftFacesLeft()
        {
            LoadStage();
            // An enemy Crizy is placed at x -1, to the right of the player at x -5.
            Enemy crizyEnemy = Object.Instantiate(new Scenes.GameAssets().prefabs.crizyEnemy, Stage.instance.sections[0].areas[0].transform);
            crizyEnemy.transform.position = new Vector3(-1f, -2f, 0f);

            CrizyFanHoming fan = null;
            // Polls in 0.1 s steps for at most 10 s; if no homing fan appears, fan stays null and
            // the assertion below throws.
            for (int i = 0; i < 100 && fan == null; i++)
            {
                EngineHost.Wait(0.1f);
                fan = Object.FindObjectOfType<CrizyFanHoming>();
            }
            Assert.True(fan.direction.x < 0f);
            Assert.Equal(-1f, fan.transform.localScale.x);
        }

        [Fact]
        public void AReleaseBeforeTheChargeIsReadyAttacksAndAHoldThenDragCancelsIt()
        {
            LoadStage();
            PlayerAction action = Current.playerAction;

            // Released at 0.3 s, while charging but not ready, the press plays the first combo
            // step (attackCounter 1) instead of a charge attack. The 0.5 s wait lets that attack
            // end.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.3f);
            Assert.True(action.isCharging);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Assert.False(action.isCharging);
            Assert.True(action.isAttacking);
            Assert.Equal(1, action.attackCounter);
            EngineHost.Wait(0.5f);

            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.3f);
            Assert.True(action.isCharging);
            // Moving the touch 200 px after charging has begun cancels the charge: after release
            // Crizy is neither charging nor attacking.
            EngineHost.TouchMove(0, 500f, 100f);
            EngineHost.Wait(0.2f);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Assert.False(action.isCharging);
            Assert.False(action.isAttacking);

            // A fresh press charges again, showing the cancel left no state behind.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.3f);
            Assert.True(action.isCharging);
        }

        [Fact]
        public void ADashAttackThatTheCharactersDataListsWaitsForItsUnlock()
        {
            // The dash attack is not unlocked here, so a tap during the left flick's roll does not
            // raise OnDashAttackHandler.
            LoadStage();
            bool dashAttacked = false;
            Current.playerAction.OnDashAttackHandler += () => dashAttacked = true;
            Flick(-200f, 0f);
            EngineHost.Frames(4);
            Tap();
            Assert.False(dashAttacked);
        }

        [Fact]
        public void FlicksJumpAttackJumpAndRollAndATapWhileRollingDashAttacks()
        {
            LoadStage();
            // Unlocks the first unlockable move of slot 0, the dash attack the later tap expects.
            GameManager.instance.selectedCharactersData[Crizy].unlockableMoves.moves[0].Unlock();
            Player player = Current;
            PlayerAction action = player.playerAction;
            bool jumpAttacked = false, dashAttacked = false;
            action.OnJumpAttackHandler += () => jumpAttacked = true;
            action.OnDashAttackHandler += () => dashAttacked = true;

            // A 200 px upward flick is a jump attack; stamina reads 85 right after it.
            Flick(0f, 200f);
            Assert.True(jumpAttacked);
            Assert.Equal(85, player.staminaVital.current);
            EngineHost.Wait(1f);

            // Consume(current - 5) leaves 5 stamina, below jumpAttackCost, so the same flick only
            // jumps. It is airborne at once and lands within 1 s.
            player.staminaVital.Consume(player.staminaVital.current - 5);
            Flick(0f, 200f);
            Assert.True(player.movement.isAirborne);
            Assert.True(player.staminaVital.current < player.jumpAttackCost);
            EngineHost.Wait(1f);
            Assert.False(player.movement.isAirborne);

            // With stamina restored, a left flick rolls and turns Crizy left; four frames later it
            // is past x -5, and a tap then fires the dash attack and ends the dash state.
            player.staminaVital.Add(100);
            Flick(-200f, 0f);
            Assert.True(player.movement.isDodgeRolling);
            Assert.True(player.isFlipped);
            EngineHost.Frames(4);
            Assert.True(player.transform.position.x < -5f);
            Tap();
            Assert.True(dashAttacked);
            Assert.True(action.isAttacking);
            Assert.False(player.movement.isDashing);
        }

        [Fact]
        public void TheDirectionArrowLiesAlongTheDragWhenThePlayerFacesLeft()
        {
            LoadStage();
            // Dragging 150 px left flips the player, and the arrow must lie left of it, along the
            // drag.
            Drag(-150f, 0f, 0.3f);
            Assert.True(Current.isFlipped);
            Assert.True(Object.FindObjectOfType<DirectionArrow>().arrowTransform.position.x < Current.transform.position.x);
        }

        [Fact]
        public void ATouchIsATapAPressADragOrAFlickByItsTimeAndDistance()
        {
            LoadStage();
            Player player = Current;
            PlayerAction action = player.playerAction;

            // Moved less than pressError and held: still a press (a charge), not a drag.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(2);
            // Moves the touch 5 px less than pressError, so it still counts as a still press:
            // charging begins and x stays at -5.
            EngineHost.TouchMove(0, 500f + GlobalSettings.pressError - 5f, 300f);
            EngineHost.Wait(GlobalSettings.minChargeStart + 0.1f);
            Assert.True(action.isCharging);
            Assert.Equal(-5f, player.transform.position.x);
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.5f);

            // Dragged but released before minChargeStart: a flick only, no run.
            Flick(200f, 0f);
            // The right flick gives a dodge roll and keeps Crizy facing right.
            Assert.True(player.movement.isDodgeRolling);
            Assert.False(player.isFlipped);
            EngineHost.Wait(1f);

            // Dragged and held past maxSwipeSpeed: a run, and its release is no flick.
            int stamina = player.staminaVital.current;
            Drag(-200f, 0f, GlobalSettings.maxSwipeSpeed);
            Assert.True(player.isFlipped);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Assert.False(player.movement.isDashing);
            Assert.True(player.staminaVital.current >= stamina);
        }

        [Fact]
        public void MovesThatCannotBePaidForAreRefusedAndCostNothing()
        {
            LoadStage();
            Player player = Current;
            PlayerAction action = player.playerAction;

            // Empties stamina and stops regeneration so it stays at 0 for the rest of the test.
            player.staminaVital.Consume(player.staminaVital.total);
            player.staminaRegenPerSecond = 0f;
            // The flick is refused outright: no dash, no turn to the left, and stamina still 0.
            Flick(-200f, 0f);
            Assert.False(player.movement.isDashing);
            Assert.False(player.isFlipped);
            Assert.Equal(0, player.staminaVital.current);

            // A ready charge without the stamina for the charge attack plays the combo's last step.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.8f);
            Assert.True(action.isChargeReady);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Assert.True(action.isAttacking);
            // The counter reads 0 after that last step, and no fan was thrown.
            Assert.Equal(0, action.attackCounter);
            Assert.Empty(Object.FindObjectsOfType<CrizyFanAccelerated>());
        }

        [Fact]
        public void TheSpecialButtonShowsAtFullEnergyAndSpendsItOnCrizysTwister()
        {
            LoadStage();
            Player player = Current;
            // One point short of full energy, Click finds no Special Button to press.
            player.energyVital.Add(player.energyVital.total - 1);
            EngineHost.Frame();
            Assert.False(EngineHost.Click("Special Button"));

            // The last point fills energy, so the button works and energy drops to 0; ten frames
            // later the button is hidden.
            player.energyVital.Add(1);
            EngineHost.Frame();
            Assert.True(EngineHost.Click("Special Button"));
            Assert.Equal(0, player.energyVital.current);
            EngineHost.Frames(10);
            Assert.DoesNotContain("Special Button", EngineHost.DescribeScreen());
            // Crizy faces right at the start, so the single twister appears to the right of the
            // player.
            CrizyFanAccelerated twister = Object.FindObjectsOfType<CrizyFanAccelerated>().Single();
            Assert.True(twister.transform.position.x > player.transform.position.x);

            // Within 2 s the twister reaches the Siga at x 0; after its timeToLive none remain.
            EngineHost.Wait(2f);
            Assert.True(Siga.hpVital.current < 60);
            EngineHost.Wait(twister.timeToLive);
            Assert.Empty(Object.FindObjectsOfType<CrizyFanAccelerated>());
        }

        [Theory]
        [InlineData(Jesterbee)]
        [InlineData(Luwan)]
        [InlineData(Mayor)]
        public void TheOtherSpecialsHitTheSiga(int character)
        {
            // Runs once for each other character as leader, with Crizy as partner. The speed is
            // stored first so the end of any boost can be checked.
            LoadStage(character, Crizy);
            Player player = Current;
            float speed = player.movement.runningSpeed;
            WalkUpToSiga();
            player.energyVital.Add(player.energyVital.total);
            EngineHost.Frame();
            Assert.True(EngineHost.Click("Special Button"));
            EngineHost.Wait(0.5f);
            // Half a second after use, energy is below half of its total.
            Assert.True(player.energyVital.current < player.energyVital.total / 2);

            if (character == Jesterbee)
            {
                // Jesterbee's special makes it invulnerable and faster, and 0.3 s later leaves a
                // single Pupa.
                Assert.True(player.action.isInvulnerable);
                Assert.True(player.movement.runningSpeed > speed);
                EngineHost.Wait(0.3f);
                Assert.Single(Object.FindObjectsOfType<Pupa>());
            }
            else if (character == Luwan)
            {
                Assert.Contains("Luwan(Clone)/Player/Blood Burst/Beam", EngineHost.DescribeScreen());
            }
            else
            {
                Assert.Contains("Mayor Left Punch(Clone)", EngineHost.DescribeScreen());
            }
            // Polls in 0.1 s steps for up to 6 s for the Pupa explosion. Only Jesterbee should
            // produce it, and for Jesterbee the Siga's HP is not checked, because the ||
            // short-circuits.
            bool exploded = false;
            for (int i = 0; i < 60 && !exploded; i++)
            {
                EngineHost.Wait(0.1f);
                exploded = EngineHost.DescribeScreen().Contains("Jesterbee Pupa(Clone)/Explosion");
            }
            Assert.Equal(character == Jesterbee, exploded);
            Assert.True(character == Jesterbee || Siga.hpVital.current < 60);
            // By the end, running speed is back to the stored value, so Jesterbee's boost has
            // ended.
            Assert.Equal(speed, player.movement.runningSpeed);
        }

        [Fact]
        public void SwapBringsThePartnerInAndTradesTheVitalsBars()
        {
            LoadStage();
            Player crizy = Current;
            // The swap HUD is hidden at the start; 60 energy is enough to swap.
            Assert.Equal("", Shown("Battle Screen/HUD/Swap"));
            crizy.energyVital.Add(60);
            EngineHost.Frame();

            // The swap leaves Crizy 10 of its 60 energy, a cost of 50. The incoming player is the
            // one under Jesterbee(Clone); it gets the controller and the camera target, while
            // Crizy's controller is off.
            Assert.True(EngineHost.Click("Swap Button"));
            EngineHost.Frames(2);
            Player jesterbee = Current;
            Assert.Equal("Jesterbee(Clone)", jesterbee.transform.parent.name);
            Assert.Same(jesterbee, Player.instance);
            Assert.True(jesterbee.GetController().enabled);
            Assert.False(crizy.GetController().enabled);
            Assert.Same(jesterbee, CameraBoundsController.instance.targetCharacter);
            Assert.Equal(10, crizy.energyVital.current);
            // The cooldown rate reads above 0.9 right after the swap.
            Assert.True(SwapManager.instace.GetSwapCooldownRate() > 0.9f);
            Transform vitals = GameObject.Find("Battle Screen/HUD/Vitals").transform;

            // A second later Crizy's character root is inactive, and the active character's bar,
            // Vitals 2, sits above and larger than Vitals 1.
            EngineHost.Wait(1f);
            Assert.False(crizy.transform.parent.gameObject.activeSelf);
            RectTransform top = (RectTransform)vitals.Find("Vitals 2"), bottom = (RectTransform)vitals.Find("Vitals 1");
            Assert.True(top.anchoredPosition.y > bottom.anchoredPosition.y);
            Assert.True(top.localScale.x > bottom.localScale.x);
            Drag(200f, 0f, 0.5f);
            Assert.True(jesterbee.transform.position.x > -4.5f);
        }

        [Fact]
        public void LuwanSwapsInFromTheCameraEdgeThenDashAttacks()
        {
            // Crizy leads with Luwan as partner; 50 energy is exactly the swap cost seen in the
            // swap test.
            LoadStage(Crizy, Luwan);
            Current.energyVital.Add(50);
            EngineHost.Frame();
            Assert.True(EngineHost.Click("Swap Button"));
            EngineHost.Frames(2);

            Player luwan = Current;
            // Left edge of the camera view: its centre x minus half its width.
            float left = CameraBoundsController.instance.transform.position.x - CameraBoundsController.instance.GetSize().x / 2f;
            // Luwan enters between the camera's left edge and x -5.5, without control and
            // invulnerable while entering.
            Assert.InRange(luwan.transform.position.x, left, -5.5f);
            Assert.False(luwan.GetController().enabled);
            Assert.True(luwan.action.isInvulnerable);

            // After 0.6 s Luwan has reached Crizy's spot at x -5 and is attacking, with the
            // controller on and the camera following.
            EngineHost.Wait(0.6f);
            Assert.Equal(-5f, luwan.transform.position.x, 3);
            Assert.True(luwan.action.isAttacking);
            Assert.True(luwan.GetController().enabled);
            Assert.Same(luwan, CameraBoundsController.instance.targetCharacter);
        }

        [Fact]
        public void SwapIsRefusedOnCooldownAndWithoutALivingPartner()
        {
            LoadStage();
            Player crizy = Current;
            crizy.energyVital.Add(100);
            EngineHost.Frame();
            EngineHost.Click("Swap Button");
            EngineHost.Wait(0.5f);
            Player jesterbee = Current;
            jesterbee.energyVital.Add(100);
            EngineHost.Frame();

            // During the cooldown the button can still be clicked, but the swap is refused:
            // Current is unchanged and Jesterbee's 100 energy is untouched.
            Assert.True(EngineHost.Click("Swap Button"));
            EngineHost.Frame();
            Assert.Same(jesterbee, Current);
            Assert.Equal(100, jesterbee.energyVital.current);

            // Once swapCooldown has passed, the same click swaps back to Crizy.
            EngineHost.Wait(SwapManager.instace.swapCooldown);
            Assert.True(EngineHost.Click("Swap Button"));
            EngineHost.Frames(2);
            Assert.Same(crizy, Current);

            // Luwan with no partner: even at 100 energy the swap HUD stays hidden and CanSwap is
            // false.
            LoadStage(Luwan, -1);
            Current.energyVital.Add(100);
            EngineHost.Frame();
            Assert.Equal("", Shown("Battle Screen/HUD/Swap"));
            Assert.False(SwapManager.instace.CanSwap());
        }

        [Fact]
        public void EnemyHitsLowerTheHpBarAndDeathSwapsThenEndsTheGame()
        {
            LoadStage();
            Player crizy = Current;
            // Walks toward the Siga and stands for 2.5 s so that it hits Crizy; the HP bar fill
            // then reads 0.9.
            Drag(150f, 0f, 0.5f);
            EngineHost.TouchUp(0);
            EngineHost.Wait(2.5f);
            Assert.True(crizy.hpVital.current < crizy.hpVital.total);
            Assert.Contains("Vitals 1/HP: Image hp bar fill 0.9", Shown("Battle Screen/HUD/Vitals"));

            // Draining Crizy's HP marks it dead, and three frames later Current is already the
            // partner. Within 2 s the partner has control and Crizy's object is inactive.
            crizy.hpVital.Consume(crizy.hpVital.current);
            EngineHost.Frames(3);
            Assert.True(crizy.playerAction.isDead);
            Player jesterbee = Current;
            Assert.NotSame(crizy, jesterbee);
            EngineHost.Wait(2f);
            Assert.Same(jesterbee, Player.instance);
            Assert.True(jesterbee.GetController().enabled);
            Assert.False(crizy.gameObject.activeInHierarchy);

            // With no living partner left, the second death shows the Game Over panel and Current
            // stays Jesterbee.
            jesterbee.hpVital.Consume(jesterbee.hpVital.current);
            EngineHost.Wait(1f);
            Assert.Contains("Game Over/Game Over Panel/Title: Text \"GAME OVER\"", EngineHost.DescribeScreen());
            Assert.Same(jesterbee, Current);
        }

        [Fact]
        public void AChargeAttackKnocksTheSigaUpAlongItsCurveAndItLandsDown()
        {
            // Jesterbee leads. jumpTransform is the Siga's body, drawn above its ground position
            // while it is airborne.
            LoadStage(Jesterbee, Crizy);
            Current.playerAction.critRate = 0f;
            WalkUpToSiga();
            Enemy siga = Siga;
            Transform body = siga.movement.jumpTransform;

            // A 0.8 s charge released near the Siga damages it and launches it. After a further
            // 0.3 s the body is more than 1 unit above the ground point, and the ground point has
            // moved right, away from the player.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Wait(0.8f);
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.3f);
            Assert.True(siga.hpVital.current < 60);
            Assert.True(siga.movement.isAirborne);
            float startX = siga.transform.position.x;
            EngineHost.Wait(0.3f);
            Assert.True(body.position.y > siga.transform.position.y + 1f);
            Assert.True(siga.transform.position.x > startX);

            // After 0.6 s more the Siga has landed: the body is level with the ground point and
            // the Siga is down.
            EngineHost.Wait(0.6f);
            Assert.False(siga.movement.isAirborne);
            Assert.Equal(siga.transform.position.y, body.position.y, 3);
            Assert.True(siga.action.isDown);
        }

        [Fact]
        public void PauseStopsTimeAndInputUntilResumed()
        {
            LoadStage();
            Player player = Current;
            // Pausing sets isPaused and timeScale 0 and shows the Paused text.
            Assert.True(EngineHost.Click("Pause Button"));
            Assert.True(PauseButton.isPaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("Pause Panel/Paused: Text \"PAUSED\"", EngineHost.DescribeScreen());

            // A drag while paused must leave the player exactly at its start (-5, -2, 0).
            Drag(300f, 0f, 0.5f);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
            Assert.Equal(new Vector3(-5f, -2f, 0f), player.transform.position);

            // Resuming restores timeScale 1, and the same drag moves the player again.
            Assert.True(EngineHost.Click("Resume Button"));
            Assert.False(PauseButton.isPaused);
            Assert.Equal(1f, Time.timeScale);
            Drag(300f, 0f, 0.5f);
            Assert.True(player.transform.position.x > -4.5f);
        }
    }
}
