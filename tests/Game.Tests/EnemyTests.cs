/*
 * Drives enemies in the battle scenes through their AI, each variant's special attacks, hit
 * reactions, death and coin drops. Most steps use real touches and frame advances; some call
 * actions or hit boxes directly. Each test loads a stage as a replay. Spawn clones the first enemy
 * with the wanted action type beside the player, optionally with its controller off so only the
 * test starts attacks. WalkTo and Tap move and attack through touch input, Until polls a condition
 * frame by frame under a time limit, and Hit damages an enemy as if the player struck it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Enemies in the battle scenes, played with the first-stage tutorial done: the player starts at
    /// world (-5, -2) facing right. A variant is tested by cloning an enemy placed in a stage that
    /// has it (Stage 1-1: Siga; 1-2: Gunner, Shielded, Crizy enemy; 2-1: Robot, Grenadier, Tanky,
    /// Jesterbee enemy; 2-2: Mayor enemy) beside the player, out of sight of the placed ones.
    /// </summary>
    public class EnemyTests : GameTest
    {
        /// <summary>
        /// The current player is read anew on each use, since it changes when a character dies.
        /// </summary>
        Player player { get { return PlayerCharacterContainer.instance.currentPlayer; } }

        void LoadStage(string scene)
        {
            // Marking the tutorial done keeps the tutorial from freezing controls, and the two
            // frames let the scene start up.
            DataManager.SaveVariable(new Tutorial.Variable { name = Scenes.FirstStageTutorial.DoneVariable, value = "done" });
            Load(scene);
            EngineHost.Frames(2);
        }

        /// <summary>A clone of the first enemy of action T placed in scene, at (x, y).</summary>
        Enemy Spawn<T>(string scene, float x, float y = -2f, bool thinking = true) where T : EnemyAction
        {
            LoadStage(scene);
            // Searches sections, areas and objectives in order and takes the first enemy whose
            // action is a T; First throws if the stage has none.
            Enemy source = Stage.instance.sections.SelectMany(s => s.areas).SelectMany(a => a.objectives)
                .Select(o => o.GetComponent<Enemy>()).First(e => e != null && e.action is T);
            Enemy enemy = Object.Instantiate(source, new Vector3(x, y, 0f), Quaternion.identity);
            // With thinking false the clone's controller makes no decisions, so the test alone
            // starts its attacks.
            enemy.GetComponent<EnemyController>().hasControl = thinking;
            // A frame lets the clone initialise before it is used.
            EngineHost.Frame();
            return enemy;
        }

        static Enemy Placed(int area = 0)
        {
            // Returns the first objective's enemy in the given area of the first section; the
            // death test expects area 1's enemy to become active once area 0's is gone.
            return Stage.instance.sections[0].areas[area].objectives[0].GetComponent<Enemy>();
        }

        static EnemyAction Action(Enemy enemy)
        {
            // The cast is unchecked, so it throws for an action that is not an EnemyAction.
            return (EnemyAction)enemy.action;
        }

        /// <summary>Drags from the screen centre toward target until the player is there.</summary>
        void WalkTo(Vector3 target)
        {
            // Each frame the finger sits 150 pixels from the screen centre in the world direction
            // of the target. This continues for at most 240 frames, or until the player is within
            // 0.15 of the target.
            EngineHost.TouchDown(0, 960f, 540f);
            EngineHost.Frames(2);
            for (int i = 0; i < 240 && Vector2.Distance(player.transform.position, target) > 0.15f; i++)
            {
                Vector2 direction = ((Vector2)(target - player.transform.position)).normalized;
                EngineHost.TouchMove(0, 960f + direction.x * 150f, 540f + direction.y * 150f);
                EngineHost.Frame();
            }
            // Moving the finger back to the centre and holding it for a few frames before lifting
            // it lets the drag come to rest before the touch ends.
            EngineHost.TouchMove(0, 960f, 540f);
            EngineHost.Frames(3);
            EngineHost.TouchUp(0);
            EngineHost.Frames(2);
        }

        void Tap()
        {
            // A short touch away from the screen centre, then 0.35 seconds for the attack it
            // starts.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchUp(0);
            EngineHost.Wait(0.35f);
        }

        /// <summary>Runs frames until done() or seconds pass; true when done.</summary>
        static bool Until(System.Func<bool> done, float seconds)
        {
            // The loop adds Time.deltaTime each frame, so the limit is in game seconds. done is
            // checked once more after the limit, so a condition met on the last frame still
            // counts.
            for (float t = 0f; t < seconds; t += Time.deltaTime)
            {
                if (done()) { return true; }
                EngineHost.Frame();
            }
            return done();
        }

        bool Hit(Enemy enemy, int damage = 1)
        {
            // Damage comes from the current player at its own position. The result tells whether
            // the hit box took the hit, and the tests expect false while the enemy is invulnerable
            // or down.
            return enemy.hitBox.ReceiveDamage(damage, player, player.transform);
        }

        #region AI
        [Fact]
        public void SigaSpotsTheNearingPlayerTakesASlotBesideItAndHitsOnlyThePlayer()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            EnemyController controller = siga.GetComponent<EnemyController>();
            // With the player at x -5, the enemy placed at x 0 stays put for a second with no
            // target.
            EngineHost.Wait(1f);
            Assert.Null(controller.targetCharacter);
            Assert.Equal(new Vector3(0f, -2f, 0f), siga.transform.position);

            // Walking to x -2.5 brings the player into sight. Once engaged, the enemy has moved
            // left past x -0.5 toward the player.
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            Assert.True(Until(() => siga.state == EnemyState.ENGAGED, 6f));
            Assert.Same(player, controller.targetCharacter);
            Assert.True(siga.transform.position.x < -0.5f);

            // The bystander is a frozen Siga clone standing on the player: the Siga's hits must
            // reach the player while leaving the other enemy at full hp.
            Enemy bystander = Object.Instantiate(siga, player.transform.position, Quaternion.identity);
            bystander.GetComponent<EnemyController>().hasControl = false;
            int hp = player.hpVital.current;
            Assert.True(Until(() => player.hpVital.current < hp, 3f));
            Assert.Equal(bystander.hpVital.total, bystander.hpVital.current);
        }

        [Fact]
        public void AnEnemyWalkingIntoABarrelDetoursAroundIt()
        {
            LoadStage("Stage 1-1");
            // The barrel is cloned from the second section, which is inactive at start, so
            // GetComponentInChildren is passed true to include inactive children.
            StageObstacle source = Stage.instance.sections[1].GetComponentInChildren<StageObstacle>(true);
            Object.Instantiate(source, new Vector3(-1.5f, -2f, 0f), Quaternion.identity);
            Enemy siga = Placed();
            // A vision radius of 6 lets the enemy at x 0 notice the player at x -5 without the
            // player moving. It then has to get past the barrel at x -1.5 to reach x -2.
            siga.GetComponent<EnemyController>().visionRadius = 6f;

            Assert.True(Until(() => siga.state == EnemyState.ROAMING, 5f));
            Assert.True(Until(() => siga.transform.position.x < -2f, 10f));
        }

        [Fact]
        public void EnemiesTurnOnThePartnerWhenThePlayerTheyFoughtDies()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            Player crizy = player;
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            Assert.True(Until(() => siga.state == EnemyState.ENGAGED, 6f));

            // Consuming all current hp kills the first character. Two seconds later the container
            // has switched to another player, and the enemy targets that one.
            crizy.hpVital.Consume(crizy.hpVital.current);
            EngineHost.Wait(2f);
            Assert.NotSame(crizy, player);
            Assert.Same(player, siga.GetComponent<EnemyController>().targetCharacter);
        }

        [Fact]
        public void ADeadEnemyStopsThinkingAndAttacking()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            EnemyAction action = Action(siga);
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            Assert.True(Until(() => siga.state == EnemyState.ENGAGED, 6f));

            // A hit of 999 kills the engaged enemy.
            Hit(siga, 999);
            int hp = player.hpVital.current;
            Vector3 position = siga.transform.position;
            // Until its object is deactivated, on every frame the enemy stays ENGAGED yet has no
            // movement destination, and the player takes no more damage.
            while (siga.gameObject.activeSelf)
            {
                EngineHost.Frame();
                Assert.Equal(EnemyState.ENGAGED, siga.state);
                Assert.Null(siga.movement.targetMovementDestination);
            }
            Assert.Equal(hp, player.hpVital.current);
            Assert.False(action.CanAttack());
            Assert.False(action.CanUseSpecialAttack());
        }

        [Fact]
        public void AnEnemyKilledMidAttackLandsNoHit()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            // Waits until an attack is under way, so the kill cuts into a swing that has already
            // started.
            Assert.True(Until(() => Action(siga).isAttacking, 4f));

            int hp = player.hpVital.current;
            Hit(siga, 999);
            EngineHost.Wait(1f);
            Assert.Equal(hp, player.hpVital.current);
        }
        #endregion

        #region variants
        [Fact]
        public void SigaPicksItsAttackClipAtRandom()
        {
            // Spawned at x -4, one unit right of the player, with thinking off. It is flipped so
            // it faces the player on its left, where its hits must land for the final hp check.
            Enemy siga = Spawn<SigaAction>("Stage 1-1", -4f, -2f, false);
            siga.isFlipped = true;
            HashSet<int> clips = new HashSet<int>();
            // Thirty attacks 0.7 seconds apart must use exactly the attackCounter values 0 and 1.
            for (int i = 0; i < 30; i++)
            {
                siga.action.Attack();
                clips.Add(siga.action.attackCounter);
                EngineHost.Wait(0.7f);
            }
            Assert.Equal(new HashSet<int> { 0, 1 }, clips);
            Assert.True(player.hpVital.current < player.hpVital.total);
        }

        [Fact]
        public void CrizyEnemyThrowsTwistersAndAfterAHalfSecondChargeAHomingFan()
        {
            Enemy crizy = Spawn<CrizyEnemyAction>("Stage 1-2", -2.5f);
            EnemyAction action = Action(crizy);
            // Waits for a fan that knocks up, after which specialAttackCount reads 2 and the
            // player is hurt within three seconds.
            Assert.True(Until(() => Object.FindObjectsOfType<CrizyFanHoming>().Any(f => f.knocksUp), 8f));
            Assert.Equal(2, action.specialAttackCount);
            Assert.True(Until(() => player.hpVital.current < player.hpVital.total, 3f));

            // With the controller off and three seconds to settle, Attack starts a charge. No
            // homing fan exists at 0.45 seconds but one does by 0.85 seconds; it is aimed at the
            // player and uses up one more special.
            crizy.GetComponent<EnemyController>().hasControl = false;
            EngineHost.Wait(3f);
            action.Attack();
            Assert.True(action.isCharging);
            EngineHost.Wait(0.45f);
            Assert.DoesNotContain(Object.FindObjectsOfType<CrizyFanHoming>(), f => !f.knocksUp);
            EngineHost.Wait(0.4f);
            CrizyFanHoming fan = Object.FindObjectsOfType<CrizyFanHoming>().Single(f => !f.knocksUp);
            Assert.Same(player.transform, fan.target);
            Assert.Equal(1, action.specialAttackCount);
        }

        [Fact]
        public void AHitOrDeathDuringTheCrizyEnemysChargeCancelsTheFan()
        {
            Enemy crizy = Spawn<CrizyEnemyAction>("Stage 1-2", -3f, -2f, false);
            crizy.GetComponent<EnemyController>().targetCharacter = player;
            EnemyAction action = Action(crizy);

            action.Attack();
            EngineHost.Wait(0.2f);
            // A hit 0.2 seconds into the charge is taken and ends both charging and attacking, and
            // no fan appears in the next 1.5 seconds. A kill at the same point does the same.
            Assert.True(Hit(crizy));
            Assert.False(action.isCharging);
            Assert.False(action.isAttacking);
            EngineHost.Wait(1.5f);
            Assert.Empty(Object.FindObjectsOfType<CrizyFanHoming>());

            action.Attack();
            EngineHost.Wait(0.2f);
            Hit(crizy, 999);
            Assert.False(action.isAttacking);
            EngineHost.Wait(1f);
            Assert.Empty(Object.FindObjectsOfType<CrizyFanHoming>());
        }

        [Fact]
        public void JesterbeeEnemySpinsInvulnerableLaysPupaeThatHatchTankiesAndTakesEveryoneWithIt()
        {
            Enemy jesterbee = Spawn<JesterbeeEnemyAction>("Stage 2-1", -2.5f);
            JesterbeeEnemyAction action = (JesterbeeEnemyAction)jesterbee.action;
            // Waits for the spin that makes the enemy invulnerable; a 10-damage hit is then
            // refused and hp stays full.
            Assert.True(Until(() => action.isInvulnerable, 8f));
            Assert.False(Hit(jesterbee, 10));
            Assert.Equal(jesterbee.hpVital.total, jesterbee.hpVital.current);

            Assert.True(Until(() => Object.FindObjectsOfType<Pupa>().Length > 0, 6f));
            Assert.True(Until(() => Object.FindObjectsOfType<TankyAction>().Length > 0, 5f));

            // Capping tankyLimitCount at the current Tanky count, then resetting the spin timer
            // and special count to force another spin, must lay no new pupa.
            action.tankyLimitCount = Object.FindObjectsOfType<TankyAction>().Length;
            Assert.True(Until(() => !action.isAttacking, 3f));
            Pupa[] pupae = Object.FindObjectsOfType<Pupa>();
            action.lastSpinAttackTimer = 10f;
            action.specialAttackCount = 1;
            Assert.True(Until(() => action.isInvulnerable, 5f));
            Assert.DoesNotContain(Object.FindObjectsOfType<Pupa>(), p => !pupae.Contains(p));

            // Every other enemy present, hatched Tankies included, must be dead on the frame after
            // the Jesterbee enemy is killed outside its spin.
            Enemy[] others = Object.FindObjectsOfType<Enemy>().Where(e => e != jesterbee).ToArray();
            Assert.True(Until(() => !action.isInvulnerable, 3f));
            Assert.True(Hit(jesterbee, 999));
            EngineHost.Frame();
            Assert.All(others, e => Assert.True(e.action.isDead));
        }

        [Fact]
        public void MayorEnemyPunchesWhileInvulnerable()
        {
            Enemy mayor = Spawn<MayorEnemyAction>("Stage 2-2", -2.5f);
            Assert.True(Until(() => mayor.action.isInvulnerable, 8f));
            Assert.False(Hit(mayor, 10));
            int hp = player.hpVital.current;
            // While the Mayor is invulnerable, a SecondHandSmoke cast by the Mayor must still
            // appear and lower the player's hp.
            Assert.True(Until(() => Object.FindObjectsOfType<SecondHandSmoke>().Any(p => p.casterCharacter == mayor), 2f));
            Assert.True(Until(() => player.hpVital.current < hp, 2f));
        }

        [Fact]
        public void RobotSpecialsAreInvulnerableAndRationedUntilTheCountRefills()
        {
            Enemy robot = Spawn<RobotAction>("Stage 2-1", -2.5f);
            EnemyAction action = Action(robot);
            Assert.True(Until(() => action.isInvulnerable, 8f));
            Assert.False(Hit(robot, 10));
            Assert.Equal(robot.hpVital.total, robot.hpVital.current);

            // Once the specials run out the controller is stopped, so no more are started. The
            // count then stays 0 until half a second before specialAttackRegeneration and is back
            // at maxSpecialAttackCount 0.1 seconds after it. With a regeneration of 5, for
            // example, it reads 0 at 4.5 seconds and the full count at 5.1 seconds.
            Assert.True(Until(() => action.specialAttackCount == 0, 8f));
            robot.GetComponent<EnemyController>().hasControl = false;
            Assert.False(action.CanUseSpecialAttack());
            EngineHost.Wait(action.specialAttackRegeneration - 0.5f);
            Assert.Equal(0, action.specialAttackCount);
            EngineHost.Wait(0.6f);
            Assert.Equal(action.maxSpecialAttackCount, action.specialAttackCount);
        }

        [Fact]
        public void TankyStompsSturdilyKnockingUpPlayerAndEnemiesAround()
        {
            // The player at x -5, the Tanky at x -4 and a frozen Siga at x -3 stand in a row, so
            // the stomp reaches both neighbours.
            Enemy tanky = Spawn<TankyAction>("Stage 2-1", -4f, -2f, false);
            Enemy siga = Object.Instantiate(Placed(), new Vector3(-3f, -2f, 0f), Quaternion.identity);
            siga.GetComponent<EnemyController>().hasControl = false;
            EngineHost.Frame();

            // The stomp is started directly. A hit right after it is taken without a flinch, and
            // 0.55 seconds later both the player and the Siga are airborne and hurt.
            tanky.action.StartSpecial();
            Assert.True(Hit(tanky));
            Assert.False(tanky.action.isFlinching);
            EngineHost.Wait(0.55f);
            Assert.True(player.movement.isAirborne);
            Assert.True(siga.movement.isAirborne);
            Assert.True(player.hpVital.current < player.hpVital.total);
            Assert.True(siga.hpVital.current < siga.hpVital.total);
        }

        [Fact]
        public void ShieldedBlocksFrontalHitsUntilItsShieldBreaks()
        {
            Enemy shielded = Spawn<ShieldedAction>("Stage 1-2", -4f, -2f, false);
            ShieldedAction action = (ShieldedAction)shielded.action;
            // Flipped, the enemy faces the player on its left, so these hits land on its front.
            shielded.isFlipped = true;
            int hp = shielded.hpVital.current;

            // A frontal hit of 5 is taken but lowers the shield strength to 4, not hp. The call
            // with false as its last argument reaches hp and leaves the shield at 4.
            Assert.True(Hit(shielded, 5));
            Assert.Equal(hp, shielded.hpVital.current);
            Assert.Equal(4, action.shieldStrength);
            Assert.True(shielded.hitBox.ReceiveDamage(5, player, player.transform, false));
            Assert.True(shielded.hpVital.current < hp);
            Assert.Equal(4, action.shieldStrength);
            hp = shielded.hpVital.current;

            // Facing away, the same hit of 5 lowers hp.
            shielded.isFlipped = false;
            Assert.True(Hit(shielded, 5));
            Assert.True(shielded.hpVital.current < hp);

            shielded.isFlipped = true;
            // Four more frontal hits bring the shield from 4 to broken. The shieldless body is
            // then shown, and frontal hits lower hp.
            for (int i = 0; i < 4; i++)
            {
                Hit(shielded, 5);
            }
            Assert.False(action.hasShield);
            Assert.True(action.characterNoShield.activeSelf);
            hp = shielded.hpVital.current;
            Assert.True(Hit(shielded, 5));
            Assert.True(shielded.hpVital.current < hp);
        }

        [Fact]
        public void APlayersPupaBurstingOverAShieldedBodyDestroyedMeanwhileHurtsNothing()
        {
            Enemy shielded = Spawn<ShieldedAction>("Stage 1-2", -4f, -2f, false);
            // The player's second package lays the pupa at the Shielded enemy's position, and the
            // test waits until the pupa disables itself.
            JesterbeeAction jesterbee = PlayerCharacterContainer.instance.playerPackageInstances[1].player.GetComponent<JesterbeeAction>();
            jesterbee.transform.position = shielded.transform.position;
            jesterbee.LayPupa();
            EngineHost.Frame();
            Pupa pupa = Object.FindObjectsOfType<Pupa>().Single();
            Assert.True(Until(() => !pupa.enabled, 4f));

            shielded.isFlipped = false;
            // Turned away so the hit is not blocked, the enemy is killed and destroyed before the
            // pupa bursts. The explosion must still appear within a second.
            Assert.True(Hit(shielded, 9999));
            Assert.True(shielded.action.isDead);
            Object.Destroy(shielded.gameObject);
            Assert.True(Until(() => pupa.explosion.activeSelf, 1f));
        }

        [Fact]
        public void GrenadierThrowsAnArmedGrenadeForOneChargeAndGetsANewOne()
        {
            Enemy grenadier = Spawn<GrenadeAction>("Stage 2-1", -2.5f);
            EnemyAction action = Action(grenadier);
            // The grenadier holds a Grenade item from the start.
            Grenade grenade = (Grenade)grenadier.item;
            Assert.NotNull(grenade);

            // The throw clears the held item, the grenade object is destroyed within 2.5 seconds
            // and the single charge is spent. A different grenade arrives within
            // specialAttackRegeneration plus half a second, with the charge back at 1.
            Assert.True(Until(() => grenadier.item == null, 8f));
            Assert.True(Until(() => grenade == null, 2.5f));
            Assert.Equal(0, action.specialAttackCount);

            Assert.True(Until(() => grenadier.item != null, action.specialAttackRegeneration + 0.5f));
            Assert.NotSame(grenade, grenadier.item);
            Assert.Equal(1, action.specialAttackCount);
        }
        #endregion

        #region hit reactions
        [Fact]
        public void APlayersHitLowersHpFlinchesAndShowsTheBarForAWhile()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            EnemyHpVisualizer bar = siga.GetComponentInChildren<EnemyHpVisualizer>();
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            Assert.True(Until(() => siga.state == EnemyState.ENGAGED, 6f));
            // After 1.5 seconds engaged with no hits, the enemy's hp bar is hidden.
            EngineHost.Wait(1.5f);
            Assert.False(bar.vitalObject.activeSelf);

            // Flipping the player when the enemy is on its left makes the taps face the enemy.
            player.isFlipped = siga.transform.position.x < player.transform.position.x;
            int hp = siga.hpVital.current;
            // Taps until the enemy's hp drops, for up to four seconds. The hit leaves it flinching
            // with downCounter 2 and shows the bar filled to the hp rate, until visibilityDuration
            // has passed.
            Assert.True(Until(() => { Tap(); return siga.hpVital.current < hp; }, 4f));
            Assert.True(siga.action.isFlinching);
            Assert.Equal(2, siga.action.downCounter);
            Assert.True(bar.vitalObject.activeSelf);
            Assert.Equal(siga.hpVital.GetRate(), bar.imageHPBar.fillAmount);
            EngineHost.Wait(bar.visibilityDuration + 0.1f);
            Assert.False(bar.vitalObject.activeSelf);
        }

        [Fact]
        public void MaxAttackToDownHitsPutTheEnemyDownUntilItGetsUp()
        {
            Enemy robot = Spawn<RobotAction>("Stage 2-1", -4f, -2f, false);
            CharacterAction action = robot.action;
            // A fresh Robot's downCounter is 4: three hits leave it standing, and the fourth puts
            // it down, after which a further hit is refused. It gets up within 1.1 seconds with
            // the counter back at 4.
            Assert.Equal(4, action.downCounter);

            for (int i = 0; i < 3; i++)
            {
                Hit(robot);
            }
            Assert.False(action.isDown);
            Hit(robot);
            Assert.True(action.isDown);
            Assert.False(Hit(robot));

            Assert.True(Until(() => !action.isDown, 1.1f));
            Assert.Equal(4, action.downCounter);
        }

        [Fact]
        public void TheComboFinisherKnocksTheEnemyUpWhereHitsDoNotFlinchThenItLiesDown()
        {
            // At x -4.2, 0.8 right of the player, three taps complete the combo, and its finisher
            // lifts the body above 0.5 within half a second.
            Enemy robot = Spawn<RobotAction>("Stage 2-1", -4.2f, -2f, false);
            Transform body = robot.movement.jumpTransform;
            int hp = robot.hpVital.current;
            for (int i = 0; i < 3; i++)
            {
                Tap();
            }
            Assert.True(robot.hpVital.current < hp);
            Assert.True(Until(() => body.localPosition.y > 0.5f, 0.5f));
            // Past the flinch time the robot is still airborne, and a hit taken in the air causes
            // no flinch.
            EngineHost.Wait(GlobalSettings.enemyFlinchingTime);
            Assert.True(robot.movement.isAirborne);
            Assert.True(Hit(robot));
            Assert.False(robot.action.isFlinching);

            // When the knock-up ends the body is back at height 0 and the robot lies down until it
            // gets up within 1.1 seconds.
            Assert.True(Until(() => !robot.action.knockUpController.isActive, 2f));
            Assert.Equal(0f, body.localPosition.y, 2);
            Assert.True(robot.action.isDown);
            Assert.True(Until(() => !robot.action.isDown, 1.1f));
        }

        [Fact]
        public void AGrabbedEnemyBreaksFreeAfterMaxGrabHitReceivableHits()
        {
            Enemy siga = Spawn<SigaAction>("Stage 1-1", -4f, -2f, false);
            CharacterAction action = siga.action;
            action.OnBeingGrabbed(player);
            // Starting at 1, the loop makes maxGrabHitReceivable - 1 hits that keep the enemy
            // grabbed and flinching, and the next hit frees it. With a maximum of 3, for example,
            // hits 1 and 2 hold it and hit 3 breaks the grab.
            for (int i = 1; i < action.battleStats.maxGrabHitReceivable; i++)
            {
                Hit(siga);
                Assert.True(action.isGrabbed);
                Assert.True(action.isFlinching);
            }
            Hit(siga);
            Assert.False(action.isGrabbed);
        }

        [Fact]
        public void AThrownEnemyIsDownAndCannotAttackUntilItGetsUp()
        {
            Enemy siga = Spawn<SigaAction>("Stage 1-1", -4f, -2f, false);
            EnemyAction action = Action(siga);
            // Thrown right, the enemy ends up flipped and down, unable to attack or be hit. It is
            // still down at 2.9 seconds, and by 3.1 seconds it is up and attacking.
            action.OnThrown(Direction2D.RIGHT);

            Assert.True(siga.isFlipped);
            Assert.True(action.isDown);
            Assert.False(action.CanAttack());
            Assert.False(Hit(siga));
            EngineHost.Wait(2.9f);
            Assert.True(action.isDown);
            EngineHost.Wait(0.2f);
            Assert.False(action.isDown);
            Assert.True(action.isAttacking);
        }
        #endregion

        #region death and coins
        [Fact]
        public void AtZeroHpTheEnemyDropsCoinsFliesOffAndLeavesItsArea()
        {
            LoadStage("Stage 1-1");
            Enemy siga = Placed();
            List<Character> died = new List<Character>();
            // Records each OnCharacterDeath so the test can check that exactly one death, the
            // Siga's, is reported.
            GameEventManager.OnCharacterDeath += died.Add;
            WalkTo(new Vector3(-2.5f, -2f, 0f));
            Assert.True(Until(() => siga.state == EnemyState.ENGAGED, 6f));
            player.isFlipped = siga.transform.position.x < player.transform.position.x;

            Assert.True(Until(() => { Tap(); return siga.action.isDead; }, 6f));
            Assert.Equal(new Character[] { siga }, died);
            // At death the Siga drops two coins, starts a knock-up and turns off its hit box while
            // its object stays active. The object deactivates within 1.5 seconds, and a frame
            // later area 1's enemy is active.
            Assert.Equal(2, Object.FindObjectsOfType<Coin>().Length);
            Assert.True(siga.action.knockUpController.isActive);
            Assert.False(siga.hitBox.gameObject.activeSelf);
            Assert.True(siga.gameObject.activeSelf);

            Assert.True(Until(() => !siga.gameObject.activeSelf, 1.5f));
            EngineHost.Frame();
            Assert.True(Placed(1).gameObject.activeInHierarchy);
        }

        [Fact]
        public void DroppedCoinsFlyOutThenGoToTheInventoryOfThePlayerTouchingThem()
        {
            Enemy siga = Spawn<SigaAction>("Stage 1-1", -3f, -2f, false);
            // A Siga spawned at x -3 is killed outright. Its two coins keep their colliders off
            // during the first frames, so they cannot be picked up yet, and turn them on within
            // three seconds.
            int gold = Inventory.instance.coins;
            Hit(siga, 999);
            Coin[] coins = Object.FindObjectsOfType<Coin>();
            Assert.Equal(2, coins.Length);
            EngineHost.Frames(2);
            Assert.All(coins, c => Assert.False(c.GetComponent<Collider2D>().enabled));
            Assert.True(Until(() => coins.All(c => c.GetComponent<Collider2D>().enabled), 3f));

            foreach (Coin coin in coins)
            {
                // Walking to one coin can already collect another; a destroyed coin compares equal
                // to null under Unity's equality and is skipped.
                if (coin != null)
                {
                    WalkTo(coin.transform.position);
                }
            }
            Assert.Empty(Object.FindObjectsOfType<Coin>());
            // Both coins end up in the inventory, and the victory screen's pickedUpCoins counts 2.
            Assert.Equal(gold + 2, Inventory.instance.coins);
            Assert.Equal(2, VictoryScreen.instance.pickedUpCoins);
        }
        #endregion
    }
}
