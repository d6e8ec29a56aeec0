/*
 * Each test starts with LoadStage, which fills the shared player and siga fields; nothing else in
 * the class may run before it. The test then uses Bring to pull props or enemies out of inactive
 * areas into the player's area. It drives the player only through Tap and Walk, which send touches
 * to EngineHost, and moves time forward with Frame, Frames and Wait. Finally it checks component
 * state, and it checks what is drawn through the text DescribeScreen returns. Reseeding in
 * LoadStage keeps enemy timing the same from test to test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Items, thrown objects, projectiles, consumables, breakables and obstacles in the battle
    /// scenes, played by touch on a save whose first-stage tutorial is done. Stage 1-1 (layout in
    /// BattleScene.cs): Crizy at (-5, -2) facing right, a Siga at (0, -2); area 2 (opened by the
    /// first kill) holds a bottle, a jar and a healing item, which tests move into area 1 to reach;
    /// the enemies with projectiles are brought the same way from later areas of other stages.
    /// </summary>
    public class ItemTests : GameTest
    {
        /// <summary>
        /// Set by LoadStage to the current player character; null until LoadStage has run.
        /// </summary>
        Player player;
        /// <summary>
        /// The first objective of the first area, which the tests treat as a Siga in each stage
        /// they load.
        /// </summary>
        Enemy siga;

        void LoadStage(string scene = "Stage 1-1")
        {
            // Written to the save before Load, so the stage loads from a save whose first-stage
            // tutorial is already done.
            DataManager.SaveVariable(new Tutorial.Variable { name = Scenes.FirstStageTutorial.DoneVariable, value = "done" });
            // The enemies' AI draws random slots and waits: a fixed seed plays the same fight each run.
            Random.InitState(1);
            Load(scene);
            // Two more frames after the one Load runs, before the player and the Siga are looked
            // up.
            EngineHost.Frames(2);
            player = PlayerCharacterContainer.instance.currentPlayer;
            siga = Stage.instance.sections[0].areas[0].objectives[0].GetComponent<Enemy>();
        }

        /// <summary>
        /// Brings the first T of an inactive area (area 2 of section 1 by default) into the player's
        /// area, at a world point.
        /// </summary>
        T Bring<T>(float x, float y, int section = 0, int area = 1) where T : Component
        {
            // Passing true includes inactive children, which the tests need because the source
            // area is inactive. The exact type match skips derived types, so Bring<Item> never
            // returns a subclass of Item. First throws if the area holds no such component.
            T prop = Stage.instance.sections[section].areas[area].GetComponentsInChildren<T>(true).First(c => c.GetType() == typeof(T));
            // Re-parenting under the active first area makes the prop active in the hierarchy, so
            // it takes part in the fight.
            prop.transform.SetParent(Stage.instance.sections[0].areas[0].transform);
            prop.transform.position = new Vector3(x, y, 0f);
            return prop;
        }

        /// <summary>Stills the enemies of the first area and puts them at its far right.</summary>
        static void SendAreaEnemiesAway()
        {
            foreach (GameObject enemy in Stage.instance.sections[0].areas[0].objectives)
            {
                // With its controller disabled, an enemy stays wherever it is put. At x = 8 the
                // enemies are out of reach of the props the tests place near x = -4.
                enemy.GetComponent<EnemyController>().enabled = false;
                enemy.transform.position = new Vector3(8f, -1f, 0f);
            }
        }

        /// <summary>Drags from (500, 300) by (dx, dy) pixels for the given time: the player walks.</summary>
        static void Walk(float dx, float dy, float seconds)
        {
            // A positive dx walks right and a negative dx walks left. For example, Walk(200, 0,
            // 0.5) holds a drag 200 px to the right for half a second.
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchMove(0, 500f + dx, 300f + dy);
            EngineHost.Wait(seconds);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        /// <summary>
        /// A touch down and up at one point with no drag. Depending on what is within reach, the
        /// player picks up, throws or strikes.
        /// </summary>
        static void Tap()
        {
            EngineHost.TouchDown(0, 500f, 300f);
            EngineHost.Frames(2);
            EngineHost.TouchUp(0);
            EngineHost.Frame();
        }

        [Fact]
        public void TapPicksUpTheBottleAndTheNextTapThrowsItAtTheSiga()
        {
            LoadStage();
            // One unit in front of Crizy at x = -5, close enough for the first tap to pick the
            // bottle up.
            Item bottle = Bring<Item>(-4f, -2f);
            int sigaHp = siga.hpVital.current;

            Tap();
            Assert.Same(bottle, player.item);
            Assert.False(bottle.gameObject.activeSelf);
            Assert.Same(player.itemHoldPoint, bottle.transform.parent);
            EngineHost.Frame();
            // The bottle itself is hidden; the character's Paperdoll overlay draws it in hand.
            Assert.DoesNotContain("Bottle: Sprite", EngineHost.DescribeScreen());
            Assert.Contains("Player/Body/Held Item: Sprite held item 0", EngineHost.DescribeScreen());

            // Half a second passes between the pickup and the throw.
            EngineHost.Wait(0.5f);
            Tap();
            Assert.Null(player.item);
            Assert.True(bottle.gameObject.activeSelf);
            ThrownItem thrown = bottle.GetComponent<ThrownItem>();
            Assert.Same(player, thrown.throwerCharacter);
            Assert.Equal(Direction2D.RIGHT, thrown.direction);
            EngineHost.Wait(0.6f);

            // Out of the hand it flew right into the Siga, hit it once, lost a durability point and
            // bounced back for at most 0.1 s; then it lies there to be picked up again.
            Assert.True(siga.hpVital.current < sigaHp);
            // The bottle starts with a durability of 3, which AThrowStopsAtAnObstacle sees
            // untouched. One hit brings it to 2.
            Assert.Equal(2f, bottle.durability);
            Assert.Equal(Direction2D.LEFT, thrown.direction);
            Assert.False(thrown.enabled);
            // The Siga stands at x = 0, so a short bounce leaves the bottle between -2.2 and -1.2.
            Assert.InRange(bottle.transform.position.x, -2.2f, -1.2f);
            EngineHost.Wait(0.5f);
            // Unity's overloaded != treats a destroyed object as null, so this checks that the
            // bottle still exists.
            Assert.True(bottle != null && bottle.gameObject.activeSelf);
            Assert.Contains("Bottle: Sprite bottle", EngineHost.DescribeScreen());
        }

        [Fact]
        public void AThrowHitsOneBoxOnlyAndAnItemOutOfDurabilityIsDestroyed()
        {
            LoadStage();
            // A second Siga from area 2 is placed at the same point as the first, so both lie on
            // the throw's path.
            Enemy second = Bring<Enemy>(0f, -2f);
            Item bottle = Bring<Item>(-4f, -2f);
            // With a durability of 1, the single hit leaves 0.
            bottle.durability = 1f;
            int hp1 = siga.hpVital.current, hp2 = second.hpVital.current;

            Tap();
            EngineHost.Wait(0.5f);
            Tap();
            EngineHost.Wait(0.6f);

            // Both Sigas stand in its way; a throw that is not AOE hits the first box only.
            Assert.Equal(1, (siga.hpVital.current < hp1 ? 1 : 0) + (second.hpVital.current < hp2 ? 1 : 0));
            Assert.Equal(0f, bottle.durability);
            // The throw's spin clip ends with CheckItemDurability, which removes a spent item.
            EngineHost.Wait(0.5f);
            Assert.True(bottle == null);
            Assert.DoesNotContain("Bottle: Sprite", EngineHost.DescribeScreen());
        }

        [Fact]
        public void AThrowStopsAtAnObstacle()
        {
            LoadStage();
            // The barrel comes from section 2, area 1, and sits at x = -1.5, between the bottle
            // and the Siga at x = 0.
            Bring<StageObstacle>(-1.5f, -2f, 1, 0);
            Item bottle = Bring<Item>(-4f, -2f);

            Tap();
            EngineHost.Wait(0.5f);
            Tap();
            EngineHost.Wait(0.7f);

            // Thrown 6 units right, it stops short of the barrel on the obstacle layer.
            Assert.InRange(bottle.transform.position.x, -3.5f, -2.2f);
            // The durability is still 3, so stopping at the obstacle took no durability point.
            Assert.Equal(3f, bottle.durability);
        }

        [Fact]
        public void TheHeldItemOverlayFollowsTheDigitEndingTheBasisSprite()
        {
            LoadStage();
            Bring<Item>(-4f, -2f);
            Paperdoll paperdoll = player.GetComponentInChildren<Paperdoll>();
            Tap();
            EngineHost.Frame();
            Assert.Same(paperdoll.sprites[0], paperdoll.spriteRenderer.sprite);

            // The digit ending the basis sprite's name picks the overlay: "hold 1" selects
            // sprites[1].
            paperdoll.stateBasisRenderer.sprite = new Sprite { name = "hold 1" };
            EngineHost.Frame();
            Assert.Same(paperdoll.sprites[1], paperdoll.spriteRenderer.sprite);

            // A basis sprite whose name does not end in a digit shows no overlay.
            paperdoll.stateBasisRenderer.sprite = new Sprite { name = "hold" };
            EngineHost.Frame();
            Assert.Null(paperdoll.spriteRenderer.sprite);
        }

        [Fact]
        public void CrizysTwisterSpeedsUpHitsAndKnocksUpEnemiesOnlyAndEndsAfterItsTime()
        {
            LoadStage();
            siga.GetComponent<EnemyController>().enabled = false;
            // The Siga is held at x = -2, three units ahead of Crizy.
            siga.transform.position = new Vector3(-2f, -2f, 0f);
            // The special needs energy, so the energy bar is filled first.
            player.energyVital.current = player.energyVital.total;
            EngineHost.Frames(2);
            int sigaHp = siga.hpVital.current, playerHp = player.hpVital.current;

            Assert.True(EngineHost.Click("Special Button"));
            EngineHost.Frames(6);
            CrizyFanAccelerated twister = Object.FindObjectOfType<CrizyFanAccelerated>();
            // The twister appears one unit ahead of Crizy (x = -4), checked to one decimal.
            Assert.Equal(-4f, twister.transform.position.x, 1);
            EngineHost.Frames(6);
            float early = twister.rb.velocity.x;
            EngineHost.Wait(0.6f);
            Assert.True(twister.rb.velocity.x > early);
            // The speed rises from its early value and settles at endSpeed.
            Assert.Equal(twister.endSpeed, twister.rb.velocity.x, 2);

            Assert.True(siga.hpVital.current < sigaHp);
            Assert.True(siga.movement.isAirborne);
            // The player's HP is unchanged: the twister hurts enemies only.
            Assert.Equal(playerHp, player.hpVital.current);
            EngineHost.Wait(2.5f);
            // About three seconds after the special, the twister object is destroyed.
            Assert.True(twister == null);
        }

        [Fact]
        public void TheGunnersBulletPassesTheSigaHitsThePlayerAndIsGone()
        {
            LoadStage("Stage 1-2");
            // The second objective of Stage 1-2's first area is the gunner.
            Enemy gunner = Stage.instance.sections[0].areas[0].objectives[1].GetComponent<Enemy>();
            siga.GetComponent<EnemyController>().enabled = false;
            // The Siga is placed between the gunner at x = -1.5 and the player at x = -5, so the
            // bullet's path crosses it.
            siga.transform.position = new Vector3(-3f, -2f, 0f);
            gunner.SetNewPosition(new Vector3(-1.5f, -2f, 0f));
            int sigaHp = siga.hpVital.current, playerHp = player.hpVital.current;

            HorizontalProjectile bullet = null;
            // Waits up to 300 frames for the gunner to fire. A bullet that never appears leaves
            // bullet null, and the next line then throws.
            for (int i = 0; i < 300 && bullet == null; i++)
            {
                EngineHost.Frame();
                bullet = Object.FindObjectOfType<HorizontalProjectile>();
            }
            // A flipped bullet flies left, and the next check sees its x fall.
            Assert.True(bullet.isFlipped);
            float x = bullet.transform.position.x;
            EngineHost.Frames(6);
            Assert.True(bullet.transform.position.x < x);
            EngineHost.Wait(1f);

            Assert.True(bullet == null);
            // The Siga's HP is unchanged: the bullet passed through it and only the player was
            // hurt.
            Assert.Equal(sigaHp, siga.hpVital.current);
            Assert.True(player.hpVital.current < playerHp);
        }

        [Fact]
        public void TheGrenadiersGrenadeHitsInFlightThenBlastsAndKnocksUpWhoIsNear()
        {
            LoadStage("Stage 2-1");
            SendAreaEnemiesAway();
            GrenadeAction bomber = Bring<GrenadeAction>(-1f, -2f);
            EngineHost.Frame();
            // The grenadier holds a Grenade from its first frame in the area.
            Assert.True(bomber.character.item is Grenade);
            Grenade grenade = (Grenade)bomber.character.item;
            int playerHp = player.hpVital.current;

            // Losing its item marks the throw. The loop gives up after 300 frames.
            for (int i = 0; i < 300 && bomber.character.hasItem; i++)
            {
                EngineHost.Frame();
            }
            Assert.True(grenade.gameObject.activeSelf);
            Assert.Same(bomber.character, grenade.throwerCharacter);
            EngineHost.Wait(0.7f);
            // This first drop comes from the grenade striking the player in flight, which also
            // puts the player in collidedCharacterList.
            int afterThrow = player.hpVital.current;
            Assert.True(afterThrow < playerHp);
            Assert.Contains(player, grenade.collidedCharacterList);

            EngineHost.Wait(1f);
            // The later blast costs more HP, knocks the player up and destroys the grenade.
            Assert.True(player.hpVital.current < afterThrow);
            Assert.True(player.movement.isAirborne);
            Assert.True(grenade == null);
        }

        [Fact]
        public void WalkingOntoAHealingItemHealsAShareOfTheTotalAndUsesItUp()
        {
            LoadStage();
            HealingItem healing = Bring<HealingItem>(-3.5f, -2f);
            // HP is lowered to 50 so the heal has room.
            player.hpVital.current = 50;
            // The int cast truncates. For example, a total of 100 with a healPercent of 0.25 gives
            // 25.
            int heal = (int)(player.hpVital.total * healing.healPercent);

            // Drags right for half a second, carrying Crizy from x = -5 over the item at x = -3.5.
            Walk(200f, 0f, 0.5f);
            EngineHost.Frame();

            Assert.Equal(50 + heal, player.hpVital.current);
            Assert.True(healing == null);
            Assert.DoesNotContain("healing item", EngineHost.DescribeScreen());
        }

        [Fact]
        public void EveryThresholdKillsASpawnerDropsAnItemWhereTheEnemyDiedAndTheThresholdGrows()
        {
            LoadStage();
            ItemsSpawner spawner = Object.FindObjectOfType<ItemsSpawner>();
            // The copy is deactivated so it never fights. Each clone is switched on in turn, to be
            // killed.
            Enemy template = Object.Instantiate(siga);
            template.gameObject.SetActive(false);

            for (int kill = 1; kill <= 7; kill++)
            {
                Enemy enemy = Object.Instantiate(template, Stage.instance.sections[0].areas[0].transform);
                enemy.gameObject.SetActive(true);
                // The kills happen at x = -3, -2, …, 3 on y = -3, one unit apart, so each drop can
                // be matched to its kill.
                enemy.SetNewPosition(new Vector3(kill - 4f, -3f, 0f));
                EngineHost.Frame();
                // 10000 damage kills outright in one hit.
                enemy.hitBox.ReceiveDamage(10000, player, player.transform);
                EngineHost.Frame();

                // Dropped items have no parent, which leaves out the items still parented inside
                // the stage's areas.
                Item[] spawned = Object.FindObjectsOfType<Item>().Where(i => i.transform.parent == null).ToArray();
                // Drops after the 3rd kill, then after 4 more (the 7th).
                Assert.Equal(kill >= 7 ? 2 : kill >= 3 ? 1 : 0, spawned.Length);
                if (kill == 3 || kill == 7)
                {
                    Assert.Contains(spawned, i => i.transform.position == new Vector3(kill - 4f, -3f, 0f));
                    // Unity appends "(Clone)" to an instantiated object's name, so this ties the
                    // drop to one of the spawner's item prefabs.
                    Assert.Contains(spawned, i => spawner.items.Any(p => p.name + "(Clone)" == i.name));
                }
            }
        }

        [Fact]
        public void ThePlayersHitsBreakTheJarWhichDropsItsItemButEnemyHitsDoNotCount()
        {
            LoadStage();
            Breakable jar = Bring<Breakable>(-3.6f, -2f);
            // A hit from the Siga returns false and leaves the count at 3.
            Assert.False(jar.ReceiveDamage(10, siga, siga.transform));
            Assert.Equal(3, jar.hitCounts);

            Tap();
            EngineHost.Wait(0.4f);
            // Each strike from the player takes one count: 3 becomes 2.
            Assert.Equal(2, jar.hitCounts);
            Assert.True(jar.enabled);
            Tap();
            EngineHost.Wait(0.4f);
            Tap();
            EngineHost.Frames(12);

            Assert.Equal(0, jar.hitCounts);
            Assert.False(jar.enabled);
            Assert.False(jar.GetComponent<Collider2D>().enabled);
            Assert.True(jar.particleSystem.activeSelf);
            // Single requires exactly one unparented HealingItem, the jar's drop, lying where the
            // jar stood.
            HealingItem dropped = Object.FindObjectsOfType<HealingItem>().Single(h => h.transform.parent == null);
            Assert.Equal(new Vector3(-3.6f, -2f, 0f), dropped.transform.position);
            EngineHost.Wait(0.5f);
            // Half a second after breaking, the jar object is destroyed.
            Assert.True(jar == null);
        }

        [Fact]
        public void AStruckBarrelSlidesAwayAndKnocksUpTheSigaInItsWay()
        {
            LoadStage();
            StageObstacle barrel = Bring<StageObstacle>(-3.2f, -2f, 1, 0);
            siga.GetComponent<EnemyController>().enabled = false;
            // The Siga stands 1.8 units to the barrel's right, in its path.
            siga.transform.position = new Vector3(-1.4f, -2f, 0f);
            EngineHost.Frame();
            int sigaHp = siga.hpVital.current;

            Tap();
            EngineHost.Frames(8);
            Assert.True(barrel.isActive);
            Assert.True(barrel.velocity.x > 0f);
            // The barrel's power is at least twice what the player's GetDamage returns for 100.
            Assert.True(barrel.power >= 2 * player.GetDamage(100));
            EngineHost.Wait(0.3f);

            // It met the Siga on its way: a hit of its power and a knock-up, and it stopped there.
            Assert.Equal(sigaHp - barrel.power, siga.hpVital.current);
            Assert.True(siga.movement.isAirborne);
            Assert.False(barrel.isActive);
            // The barrel stopped after moving right from x = -3.2.
            Assert.True(barrel.transform.position.x > -3f);
        }

        [Fact]
        public void ABarrelStruckTowardTheAreasEdgeStaysInside()
        {
            LoadStage();
            StageObstacle barrel = Bring<StageObstacle>(-8.6f, -2f, 1, 0);
            player.SetNewPosition(new Vector3(-7f, -2f, 0f));
            // A 0.05 s drag to the left only turns Crizy around to face the barrel.
            Walk(-200f, 0f, 0.05f);
            Assert.True(player.isFlipped);

            Tap();
            EngineHost.Wait(1f);

            Assert.True(barrel.velocity.x == 0f);
            // The barrel ends at x = -9.2, to two decimals, with zero velocity.
            Assert.Equal(-9.6f + 0.4f, barrel.transform.position.x, 2);
        }

        [Fact]
        public void ThePlayersHitsBreakAnEnemyPupaBeforeItHatches()
        {
            LoadStage("Stage 2-1");
            SendAreaEnemiesAway();
            JesterbeeEnemyAction layer = Bring<JesterbeeEnemyAction>(-3.6f, -2f, 1, 0);
            layer.GetComponent<EnemyController>().enabled = false;
            EngineHost.Frame();
            // Its "jesterbee enemy lay" clip event; then it steps away.
            layer.LayPupa();
            layer.transform.position = new Vector3(6f, -1f, 0f);
            Pupa pupa = Object.FindObjectsOfType<Pupa>().Single(p => p.enabled);
            // The TankyAction count is taken before the pupa can hatch.
            int tankies = Object.FindObjectsOfType<TankyAction>().Length;

            Tap();
            EngineHost.Wait(0.4f);
            Tap();
            EngineHost.Wait(0.4f);
            // Two strikes leave one count; the third brings it to 0.
            Assert.Equal(1, pupa.hitCounts);
            Tap();
            EngineHost.Frames(12);

            Assert.Equal(0, pupa.hitCounts);
            Assert.False(pupa.enabled);
            Assert.False(pupa.GetComponent<Collider2D>().enabled);
            EngineHost.Wait(pupa.activationTime);
            Assert.True(pupa == null);
            // After the pupa's activationTime no TankyAction was added, so the broken pupa
            // produced nothing.
            Assert.Equal(tankies, Object.FindObjectsOfType<TankyAction>().Length);
        }

        [Fact]
        public void TheCrizyEnemysFanKeepsItsSpeedTurnsTowardThePlayerAtItsRateAndEnds()
        {
            LoadStage("Stage 1-2");
            SendAreaEnemiesAway();
            Bring<CrizyEnemyAction>(-1.5f, -2f, 1, 0);
            CrizyFanHoming fan = null;
            // Waits up to 600 frames for the Crizy enemy to release its fan.
            for (int i = 0; i < 600 && fan == null; i++)
            {
                EngineHost.Frame();
                fan = Object.FindObjectOfType<CrizyFanHoming>();
            }
            Assert.Same(player.transform, fan.target);
            float angle = fan.currentAngle;

            // The player is now higher: the fan's heading turns up toward it, no faster than its rate.
            player.SetNewPosition(player.transform.position + new Vector3(0f, 1.5f, 0f));
            EngineHost.Wait(0.5f);
            Assert.True(fan.rb.velocity.y > 0f);
            // Turning changes only the fan's direction; its speed stays at speed.
            Assert.Equal(fan.speed, fan.rb.velocity.magnitude, 2);
            // Wraps the angle change into 0 to 180 degrees. For example, 350 to 10 gives -340,
            // then 200, then 200 % 360 = 200, and 200 - 180 = 20.
            float turned = Mathf.Abs(((fan.currentAngle - angle) % 360f + 540f) % 360f - 180f);
            // The fan turned at least one degree, and no more than rotationSpeed allows in 0.5 s
            // plus a small margin.
            Assert.InRange(turned, 1f, fan.rotationSpeed * 0.55f);

            EngineHost.Wait(fan.timeToLive);
            // Once timeToLive has passed, the fan is destroyed.
            Assert.True(fan == null);
        }
    }
}
