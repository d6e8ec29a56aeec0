/*
 * Builds every battle prefab in code, in a fixed order because later builders store references to
 * objects made earlier. The constructor first makes the shared effects, hit shapes and knock-up
 * curves, then items and props, then projectiles, and only then the characters: every enemy stores
 * the coin and damage popup, the jar stores the healing item, and the actions store the fans,
 * punches, bullet and grenade. Player packages come from the generic Package builder and enemies
 * from EnemyBase followed by Animate, and each character builder then adds its own clips. Clip
 * events name the methods those scripts run. SetCoinItem must be called afterwards to give coins
 * their item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// Every battle prefab: the four playable packages, an enemy for each EnemyAction subclass,
    /// their projectiles, the items, props and coins, and the fade effect. Art is blank; the
    /// animator clips carry the events the scripts wait for.
    /// Rigs: a player package root is tagged "Player" and holds the PlayerController; its child
    /// "Player" holds the character, its action, movement, animator and its HitBox with the one
    /// solid collider (so a coin or a healing item meets a player once). An enemy root is tagged
    /// "Enemy" with a solid collider at its feet; its child "HitBox" (tagged "Enemy") holds the box.
    /// </summary>
    public class BattlePrefabs
    {
        /// <summary>
        /// Player package roots, each built by Package and then given its character-specific clips
        /// and attack objects.
        /// </summary>
        public PlayerPackage crizy, jesterbee, luwan, mayor;
        /// <summary>
        /// Enemy prefabs; EndlessRoster returns all of these except jesterbeeEnemy.
        /// </summary>
        public Enemy crizyEnemy, jesterbeeEnemy, mayorEnemy, rangedEnemy, robot, siga, tanky, shielded, grenadier;
        /// <summary>
        /// The player's fans: they collide with "Enemy" tags and ramp from a start speed to an end
        /// speed.
        /// </summary>
        public CrizyFanAccelerated crizyFan, crizyTwister;
        /// <summary>
        /// The enemies' fans: they home in on targets and collide with "Player" tags.
        /// </summary>
        public CrizyFanHoming enemyFan, enemyTwister;
        /// <summary>
        /// Three punches each, in the order left, right, big; mayorPunches hit "Enemy" tags and
        /// enemyPunches hit "Player" tags.
        /// </summary>
        public SecondHandSmoke[] mayorPunches, enemyPunches;
        public HorizontalProjectile bullet;
        public Grenade grenade;
        public GameObject coin;
        public Item bottle;
        public HealingItem healingItem;
        public Breakable jar;
        public StageObstacle barrel;
        /// <summary>
        /// hitSpark and robotSparks remove themselves after 0.3 s and damagePopup after 0.5 s;
        /// every hit box, pupa, jar and barrel gets the popup.
        /// </summary>
        public GameObject fadeEffect, hitSpark, robotSparks, damagePopup;
        /// <summary>
        /// Wrappers that pair an effect prefab with whether it may be overridden; hitEffect is
        /// stamped into every AttackHitValues that Hit creates.
        /// </summary>
        public OnHitEffect hitEffect, sparksEffect;

        /// <summary>
        /// Zero-power hit shapes that every enemy controller gets from EnemyBase; the gunner
        /// replaces its slot shape with its own.
        /// </summary>
        AttackHitValues slotValues, stepValues;
        /// <summary>
        /// Knock-up curves shared by reference among projectiles, props, players and enemies.
        /// </summary>
        BezeirCurve launchCurve, finisherCurve, sustainCurve, deathCurve, blastCurve;

        public BattlePrefabs()
        {
            // The effects and hitEffect must exist before any Hit call, because Hit copies the
            // current hitEffect field into each new AttackHitValues, and any hit made earlier
            // would carry null.
            hitSpark = Effect("Hit Spark", 0.3f);
            hitSpark.AddComponent<SpriteRenderer>().sprite = Make.Sprite("hit spark");
            robotSparks = Effect("Robot Sparks", 0.3f);
            robotSparks.AddComponent<SpriteRenderer>().sprite = Make.Sprite("robot sparks");
            // The plain hit effect may be overridden, while the robot's sparks may not; the robot
            // sets sparks as its overriding on-hit effect.
            hitEffect = OnHit("Hit", hitSpark, true);
            sparksEffect = OnHit("Sparks", robotSparks, false);
            damagePopup = Effect("Damage Popup", 0.5f);
            Make.Text("Damage", damagePopup.transform);

            // Arguments are name, power, width, height and facing offset; for example, the slot is
            // a 0.6 by 0.4 box set 1.1 ahead of the enemy.
            slotValues = Hit("Attack Slot", 0, 0.6f, 0.4f, 1.1f);
            stepValues = Hit("Step", 0, 0.5f, 0.3f, 0f);
            // Each curve takes a height, a duration and a sideways drift speed; for example,
            // Launch rises 1.5, lasts 0.8 s and drifts at 1.5.
            launchCurve = Curve("Launch", 1.5f, 0.8f, 1.5f);
            finisherCurve = Curve("Finisher", 2.5f, 1f, 2.5f);
            sustainCurve = Curve("Sustain", 0.6f, 0.4f, 0.5f);
            deathCurve = Curve("Death", 1.2f, 0.7f, 2f);
            blastCurve = Curve("Blast", 2f, 0.9f, 3f);

            // Items and props come before characters: every enemy stores coin as its coin prefab,
            // and the jar drops healingItem, so both must already exist.
            coin = CoinPrefab();
            healingItem = Healing();
            bottle = Bottle();
            jar = Jar();
            barrel = Barrel();
            fadeEffect = Fade();

            // A 40-power fan that can hit every 0.1 s, lives 2 s, does not knock up, and speeds
            // from 4 to 8; the twister is slower to hit, lives longer and knocks up.
            crizyFan = Fan("Crizy Fan", 40, 0.1f, 2f, false, 4f, 8f);
            crizyTwister = Fan("Crizy Twister", 25, 0.3f, 3f, true, 2f, 3f);
            enemyFan = HomingFan("Enemy Fan", 30, false);
            enemyTwister = HomingFan("Enemy Twister", 20, true);
            // The second argument is the tag the punches hit, which puts the mayor's punches on
            // the player side and the enemy mayor's punches on the enemy side.
            mayorPunches = Punches("Mayor", "Enemy");
            enemyPunches = Punches("Enemy Mayor", "Player");
            bullet = Bullet();
            grenade = GrenadePrefab();

            // Players come after the projectiles because Crizy stores the player fans and Mayor
            // stores mayorPunches.
            crizy = Crizy();
            jesterbee = Jesterbee();
            luwan = Luwan();
            mayor = Mayor();

            // Enemy order matters where one uses another: tanky is built before jesterbeeEnemy,
            // which stores it as the creature its pupas hatch.
            siga = Siga();
            rangedEnemy = Ranged();
            robot = Robot();
            tanky = Tanky();
            crizyEnemy = CrizyEnemy();
            jesterbeeEnemy = JesterbeeEnemy();
            mayorEnemy = MayorEnemy();
            shielded = Shielded();
            grenadier = Grenadier();
        }

        /// <summary>The enemies EndlessSpawner picks from.</summary>
        public List<Character> EndlessRoster()
        {
            // Builds a new list on each call, so a caller can change it without touching these
            // fields; jesterbeeEnemy is left out of it.
            return new List<Character> { siga, rangedEnemy, robot, tanky, crizyEnemy, shielded, grenadier, mayorEnemy };
        }

        #region Players
        /// <summary>
        /// Crizy's special runs as three segments, and only the start segment carries the
        /// CreateTwister event, at 0.1 s.
        /// </summary>
        PlayerPackage Crizy()
        {
            // The twister is spawned early in the 0.3 s start clip; the throw segment has no
            // events.
            AnimationClip start = Make.Clip("crizy special start", 0.3f, Make.Event(0.1f, "CreateTwister"));
            AnimationClip end = Make.Clip("crizy special end", 0.3f);
            // Passing this clip to Package replaces the default DoAttack charge clip, so Crizy's
            // charge attack launches a fan at 0.2 s instead of striking with a melee box.
            AnimationClip charge = Make.Clip("crizy charge attack", 0.5f, Make.Event(0.2f, "LaunchFan"));
            PlayerPackage package = Package<CrizyAction, AnimationController>("Crizy", WeaknessTriangle.Element.SPEED, charge, start, end);
            CrizyAction action = package.player.GetComponent<CrizyAction>();
            action.crizyFan = crizyFan;
            action.twister = crizyTwister;
            // The animator's "special attack" state plays only the start clip, while the action
            // gets start, throw and end as segments: 0.3 + 0.6 + 0.3 = 1.2 s.
            action.mClipSpecialAttack = Segments(start, Make.Clip("crizy special throw", 0.6f), end);
            return package;
        }

        /// <summary>
        /// Jesterbee has no charge clip of its own, so Package gives it the default 200-power
        /// DoAttack charge attack.
        /// </summary>
        PlayerPackage Jesterbee()
        {
            AnimationClip start = Make.Clip("jesterbee special start", 0.3f);
            AnimationClip burst = Make.Clip("jesterbee special burst", 3f);
            AnimationClip end = Make.Clip("jesterbee special end", 0.3f);
            // The animator plays this single 3.3 s clip, which lays a pupa every 0.7 s (at 0.6,
            // 1.3, 2.0 and 2.7 s); the segments given to the action carry no events.
            AnimationClip special = Make.Clip("jesterbee special", 3.3f, Make.Event(0.6f, "LayPupa"), Make.Event(1.3f, "LayPupa"), Make.Event(2f, "LayPupa"), Make.Event(2.7f, "LayPupa"));
            PlayerPackage package = Package<JesterbeeAction, AnimationController>("Jesterbee", WeaknessTriangle.Element.TECH, null, special, end);
            JesterbeeAction action = package.player.GetComponent<JesterbeeAction>();
            action.mClipSpecialAttack = Segments(start, burst, end);
            // During the special, Jesterbee moves at speed 6.
            action.specialAttackMovementData = new ContinuousMovementData { speed = 6f };
            // The template sits under the package root with no hatchling: a player's pupa blasts
            // enemies instead of hatching anything.
            action.pupa = PupaTemplate("Jesterbee Pupa", package.transform, package.player, true, null);
            return package;
        }

        /// <summary>
        /// Luwan uses its own animation controller type and two attached attack objects: a beam
        /// under the player and a smoke cloud under the package root.
        /// </summary>
        PlayerPackage Luwan()
        {
            // The beam is switched on by ActivateBloodBurst 0.1 s into the special start clip.
            AnimationClip start = Make.Clip("luwan special start", 0.4f, Make.Event(0.1f, "ActivateBloodBurst"));
            AnimationClip end = Make.Clip("luwan special end", 0.4f);
            AnimationClip charge = Make.Clip("luwan charge attack", 0.5f);
            PlayerPackage package = Package<LuwanAction, LuwanAnimationController>("Luwan", WeaknessTriangle.Element.POWER, charge, start, end);
            LuwanAction action = package.player.GetComponent<LuwanAction>();
            // Luwan's action takes a plain start and end pair of clips instead of the segment
            // object that the other players get.
            action.specialAttackClips = new[] { start, end };
            // Package has already created action.chargeReadyEffect, so this copies a live object;
            // moving the copy above the Package call would copy null.
            action.GetComponent<LuwanAnimationController>().chargeReadyEffect = action.chargeReadyEffect;

            // The beam is a child of the Player object and starts inactive.
            GameObject burst = Make.Object("Blood Burst", package.player.transform);
            burst.SetActive(false);
            BloodBurst bloodBurst = burst.AddComponent<BloodBurst>();
            bloodBurst.beamSprite = Make.SpriteRenderer("Beam", burst.transform);
            // The beam sprite starts at zero width and 0.8 high; beamGrowth has only an x part,
            // capped by maxXLenght 12, with resetXLength 3.
            bloodBurst.beamSprite.size = new Vector2(0f, 0.8f);
            bloodBurst.beamHead = Make.SpriteRenderer("Beam Head", burst.transform).transform;
            bloodBurst.beamRing = Make.SpriteRenderer("Beam Ring", burst.transform).transform;
            // A 30-power area hit with width 0 and height 1 and no offset, built with the NORMAL
            // type and the AOE flag.
            bloodBurst.attackHitValues = Hit("Blood Burst", 30, 0f, 1f, 0f, AttackType.NORMAL, true);
            bloodBurst.beamGrowth = new Vector2(10f, 0f);
            bloodBurst.maxXLenght = 12f;
            bloodBurst.resetXLength = 3f;
            bloodBurst.duration = 3f;
            // Ten DetectCollision events at 0.3 s steps (0.3, 0.6 … 3.0 s), the last one falling
            // exactly at the end of the 3 s clip, which matches the burst's 3 s duration.
            List<AnimationEvent> hits = new List<AnimationEvent>();
            for (int i = 1; i <= 10; i++)
            {
                hits.Add(Make.Event(0.3f * i, "DetectCollision"));
            }
            AddAnimator(burst, Controller("Blood Burst", Make.Clip("blood burst", 3f, hits.ToArray())));
            action.bloodBurst = bloodBurst;

            // The smoke is parented to the package root rather than the player, and starts
            // inactive.
            GameObject smoke = Make.Object("Second Hand Smoke", package.transform);
            smoke.SetActive(false);
            Make.SpriteRenderer("Smoke", smoke.transform);
            SecondHandSmoke secondHandSmoke = smoke.AddComponent<SecondHandSmoke>();
            // A 120-power CHARGE hit that travels 5 in 0.5 s toward "Enemy" tags; destroyOnEnd is
            // false, so the same object can be reused after Hide.
            Smoke(secondHandSmoke, Hit("Second Hand Smoke", 120, 1.2f, 1f, 0.3f, AttackType.CHARGE), "Enemy", 5f, 0.5f, false);
            // Hide fires at 0.6 s, the last instant of the smoke clip.
            AddAnimator(smoke, Controller("Second Hand Smoke", Make.Clip("smoke", 0.6f, Make.Event(0.6f, "Hide"))));
            action.secondHandSmoke = secondHandSmoke;
            return package;
        }

        /// <summary>
        /// Mayor's special stores mayorPunches, whose array order is left, right, big, and the
        /// special clip picks a punch by the integer argument of each event.
        /// </summary>
        PlayerPackage Mayor()
        {
            AnimationClip start = Make.Clip("mayor special start", 0.3f);
            AnimationClip punches = Make.Clip("mayor special punches", 1.2f);
            AnimationClip end = Make.Clip("mayor special end", 0.3f);
            // Punches come at 0.4, 0.8 and 1.3 s; each event carries the punch type cast to int as
            // its argument.
            AnimationClip special = Make.Clip("mayor special", 1.5f, Make.Event(0.4f, "InstantiatePunch", (int)MayorPunchType.LEFT_PUNCH),
                Make.Event(0.8f, "InstantiatePunch", (int)MayorPunchType.RIGHT_PUNCH), Make.Event(1.3f, "InstantiatePunch", (int)MayorPunchType.BIG_PUNCH));
            PlayerPackage package = Package<MayorAction, AnimationController>("Mayor", WeaknessTriangle.Element.POWER, null, special, end);
            MayorAction action = package.player.GetComponent<MayorAction>();
            action.punches = mayorPunches;
            // The action's segments total 0.3 + 1.2 + 0.3 = 1.8 s, while the animator's combined
            // special clip is 1.5 s long.
            action.mClipSpecialAttack = Segments(start, punches, end);
            return package;
        }

        /// <summary>
        /// A playable character. chargeAttack null: a clip whose event is DoAttack with the charge
        /// hit values.
        /// </summary>
        PlayerPackage Package<TAction, TAnimation>(string name, WeaknessTriangle.Element element, AnimationClip chargeAttack, AnimationClip special, AnimationClip endSpecial)
            where TAction : PlayerAction where TAnimation : AnimationController
        {
            // The lower-case name prefixes every clip and sprite name, for example "crizy attack
            // 0".
            string lower = name.ToLower();
            // The root carries the controller and the PlayerPackage; everything that fights sits
            // on the child "Player".
            GameObject root = EngineHost.CreatePrefab(name);
            root.tag = "Player";
            PlayerController controller = root.AddComponent<PlayerController>();
            PlayerPackage package = root.AddComponent<PlayerPackage>();

            GameObject go = Make.Object("Player", root.transform);
            go.tag = "Player";
            Player player = go.AddComponent<Player>();
            TAction action = go.AddComponent<TAction>();
            PlayerMovement movement = go.AddComponent<PlayerMovement>();
            TAnimation animation = go.AddComponent<TAnimation>();
            KnockUpController knockUp = go.AddComponent<KnockUpController>();
            HitBox hitBox = go.AddComponent<HitBox>();
            // The only non-trigger box on the player, 0.8 by 0.6; CharacterBoundsController uses
            // this same box as its bounds.
            BoxCollider2D box = Box(go, 0.8f, 0.6f, false);
            go.AddComponent<CharacterBoundsController>().characterBounds = box;
            go.AddComponent<AudioSource>().playOnAwake = false;
            hitBox.damagePopupPrefab = damagePopup;
            SpriteRenderer body = Make.SpriteRenderer("Body", go.transform);
            body.sprite = Make.Sprite(lower);
            // The held-item overlay goes under Body, which builds the Body/Held Item/Hold Basis
            // path that the idle and pick-up clips key below.
            AddPaperdoll(body.transform, player);

            player.action = action;
            player.movement = movement;
            player.hitBox = hitBox;
            player.element = element;
            // HP starts full at 200 of 200, energy starts empty at 0 of 100, and stamina starts
            // full.
            player.hpVital = AddVital("HP", go.transform, 200, 200);
            player.energyVital = AddVital("Energy", go.transform, 100, 0);
            player.energyPerHit = 10;
            player.staminaVital = AddVital("Stamina", go.transform, 100, 100);
            // Both stat curves top out at ten times their base: HP from 200 to 2000, attack from
            // 20 to 200.
            player.hpStatGrowth = new StatsGrowthCurve { baseValue = 200, maxValue = 2000 };
            player.attackStatGrowth = new StatsGrowthCurve { baseValue = 20, maxValue = 200 };
            // Held items hang 0.4 ahead of the player and 0.6 up.
            player.itemHoldPoint = Make.Object("Item Hold Point", go.transform, new Vector3(0.4f, 0.6f, 0f)).transform;

            // Movement and knock-up share the Body transform, so jumps and knock-ups both move the
            // sprite and leave the Player object in place.
            movement.character = player;
            movement.animationController = animation;
            movement.knockUpController = knockUp;
            movement.jumpTransform = body.transform;
            movement.characterHalfWidth = 0.4f;
            knockUp.character = player;
            knockUp.animationController = animation;
            knockUp.knockUpTransform = body.transform;

            // A three-hit combo; the third hit is stronger (150) and taller than the first two
            // (100).
            AttackHitValues[] combo =
            {
                Hit(name + " Attack 1", 100, 1.4f, 1f, 0.9f),
                Hit(name + " Attack 2", 100, 1.4f, 1f, 0.9f),
                Hit(name + " Attack 3", 150, 1.6f, 1.2f, 1f)
            };
            // Each attack clip lasts 0.3 s and fires DoAttack at 0.1 s with its own hit values;
            // clip i is registered as animator trigger "attack i".
            AnimationClip[] attacks = new AnimationClip[combo.Length];
            for (int i = 0; i < combo.Length; i++)
            {
                attacks[i] = Make.Clip(lower + " attack " + i, 0.3f, Make.Event(0.1f, "DoAttack", combo[i]));
            }
            // Jesterbee and Mayor pass null here, so only they get this clip: a 200-power CHARGE
            // strike, 2 by 1.2, at 0.2 s.
            if (chargeAttack == null)
            {
                chargeAttack = Make.Clip(lower + " charge attack", 0.5f, Make.Event(0.2f, "DoAttack", Hit(name + " Charge", 200, 2f, 1.2f, 1f, AttackType.CHARGE)));
            }
            // Any clip created inline here without a DoAttack event (item attack, pick up, throw,
            // get up, down) does no damage through its own events.
            ActionClips clips = new ActionClips
            {
                attackClips = attacks,
                itemAttackClip = Make.Clip(lower + " item attack", 0.3f),
                jumpAttackClip = Make.Clip(lower + " jump attack", 0.5f, Make.Event(0.25f, "DoAttack", Hit(name + " Jump", 120, 1.6f, 1.2f, 0.6f, AttackType.JUMP))),
                chargeAttackClip = chargeAttack,
                dashAttackClip = Make.Clip(lower + " dash attack", 0.4f, Make.Event(0.15f, "DoAttack", Hit(name + " Dash", 120, 1.6f, 1f, 1f, AttackType.DASH))),
                pickUpClip = Make.Clip(lower + " pick up", 0.2f),
                throwItemClip = Make.Clip(lower + " throw item", 0.3f),
                getUpClip = Make.Clip(lower + " get up", 0.4f),
                mDownClip = new AnimationClipModifier { clip = Make.Clip(lower + " down", 1.5f) }
            };
            action.actionClips = clips;
            // Keys the held-item overlay's basis (Paperdoll reads its last digit): holding pose 0.
            AnimationClip idle = Make.Clip(lower + " idle", 1f);
            Sprite holdBasis = Make.Sprite("hold 0");
            // The same basis sprite is keyed into the idle and pick-up clips, at a path that
            // matches the objects AddPaperdoll creates.
            idle.SetSprite("Body/Held Item/Hold Basis", holdBasis);
            clips.pickUpClip.SetSprite("Body/Held Item/Hold Basis", holdBasis);
            // maxAttackToDown is 4 for players; EnemyBase gives enemies 3.
            action.battleStats = new ActionStats { maxAttackToDown = 4, maxAttackCounter = 3 };
            action.knockUpController = knockUp;
            action.animationController = animation;
            // Players use all four shared curves: launch for the first knock-up, then finisher,
            // sustain and death.
            action.knockUpInitialCurve = launchCurve;
            action.knockUpFinisherCurve = finisherCurve;
            action.knockUpSustainCurve = sustainCurve;
            action.knockUpDeath = deathCurve;
            // A zero-power ITEM hit, 1.2 by 1, set 0.4 ahead.
            action.pickUpHitValues = Hit(name + " Pick Up", 0, 1.2f, 1f, 0.4f, AttackType.ITEM);
            // The charge-ready marker starts hidden; Luwan's animation controller receives this
            // same object.
            action.chargeReadyEffect = Make.SpriteRenderer("Charge Ready", go.transform).gameObject;
            action.chargeReadyEffect.SetActive(false);

            animation.action = action;
            // Idle is the entry clip; each other pair is a trigger name and its clip, and
            // Controller leaves out any pair whose clip is null.
            animation.animator = AddAnimator(go, Controller(name, idle,
                ("attack 0", attacks[0]), ("attack 1", attacks[1]), ("attack 2", attacks[2]),
                ("jump attack", clips.jumpAttackClip), ("dash attack", clips.dashAttackClip), ("charge attack", chargeAttack),
                ("charge", Make.Clip(lower + " charge", 0.5f)), ("special attack", special), ("end special attack", endSpecial),
                ("cancel special", Make.Clip(lower + " cancel special", 0.2f)), ("flinch", Make.Clip(lower + " flinch", 0.4f)),
                ("down", clips.mDownClip.clip), ("get up", clips.getUpClip), ("death", Make.Clip(lower + " death", 0.6f)),
                ("pick up", clips.pickUpClip), ("drop item", Make.Clip(lower + " drop item", 0.2f)), ("throw item", clips.throwItemClip),
                ("swap out", Make.Clip(lower + " swap out", 0.5f)), ("swap in", Make.Clip(lower + " swap in", 0.3f)),
                ("victory", Make.Clip(lower + " victory", 1f)), ("jump", Make.Clip(lower + " jump", 0.6f)),
                ("dash", Make.Clip(lower + " dash", 0.3f)), ("dodge roll", Make.Clip(lower + " dodge roll", 0.4f))));

            // The input controller on the root reaches the child's player, action and movement
            // only through these three links.
            controller.player = player;
            controller.playerAction = action;
            controller.playerMovement = movement;
            // Every control flag starts enabled.
            controller.jumpEnabled = controller.chargeEnabled = controller.dashAttackEnabled = controller.dashEnabled = true;
            controller.moveEnabled = controller.attackEnabled = controller.resbakEnabled = true;

            // Beside the player, not under it, so the player's flip does not mirror it; it follows the player.
            GameObject arrowBase = Make.Object("Direction Arrow", root.transform);
            PositionConstraint follow = arrowBase.AddComponent<PositionConstraint>();
            // A single source with weight 1, so the arrow takes the player's position exactly.
            follow.AddSource(new ConstraintSource { sourceTransform = go.transform, weight = 1f });
            follow.constraintActive = true;
            DirectionArrow arrow = arrowBase.AddComponent<DirectionArrow>();
            arrow.arrowBaseTransform = arrowBase.transform;
            arrow.arrowTransform = Make.SpriteRenderer("Arrow", arrowBase.transform).transform;
            // The arrow sprite starts hidden; only its base follows the player.
            arrow.arrowTransform.gameObject.SetActive(false);
            arrow.controller = controller;

            package.player = player;
            return package;
        }

        /// <summary>The held item's overlay, drawn over the body from the basis sprite's state.</summary>
        static void AddPaperdoll(Transform body, Character character)
        {
            GameObject overlay = Make.Object("Held Item", body);
            Paperdoll paperdoll = overlay.AddComponent<Paperdoll>();
            paperdoll.character = character;
            paperdoll.spriteRenderer = overlay.AddComponent<SpriteRenderer>();
            paperdoll.stateBasisRenderer = Make.SpriteRenderer("Hold Basis", overlay.transform);
            paperdoll.sprites = new[] { Make.Sprite("held item 0"), Make.Sprite("held item 1"), Make.Sprite("held item 2") };
        }
        #endregion

        #region Enemies
        /// <summary>
        /// Siga gets a second attack clip on top of the base rig.
        /// </summary>
        Enemy Siga()
        {
            Enemy enemy = EnemyBase<SigaAction>("Siga", WeaknessTriangle.Element.POWER, 60, 6, false);
            EnemyAction action = (EnemyAction)enemy.action;
            // The second swing reuses the basic hit values; the 0.6 s clip strikes at 0.3 s.
            AnimationClip second = Make.Clip("siga attack 1", 0.6f, Make.Event(0.3f, "DoAttack", action.basicAttackHitValues));
            // The new clip is registered as the extra "attack 1" state, because EnemyAnimator only
            // wires "attack 0" from the clip list.
            Animate(enemy, null, null, null, ("attack 1", second));
            // The clip list is replaced after Animate runs, which works because the extra state
            // was passed in directly rather than read from the list.
            action.actionClips.attackClips = new[] { action.actionClips.attackClips[0], second };
            return enemy;
        }

        Enemy Ranged()
        {
            Enemy enemy = EnemyBase<RangedEnemyAction>("Gunner", WeaknessTriangle.Element.SPEED, 50, 6, false);
            RangedEnemyAction action = (RangedEnemyAction)enemy.action;
            // A 6 by 0.8 box set 3.5 ahead, so the gunner's reach extends far in front of it.
            action.basicAttackHitValues = Hit("Gunner Range", 80, 6f, 0.8f, 3.5f);
            action.horizontalProjectile = bullet;
            // A new slot shape for this enemy only, set 4 ahead; other enemies keep the shared
            // slotValues object.
            enemy.GetComponent<EnemyController>().attackSlotHitValues = Hit("Gunner Slot", 0, 0.6f, 0.4f, 4f);
            // All three clip arguments are null, so the animator falls back to the base charge
            // clip and to special segments 0 and 2.
            Animate(enemy, null, null, null);
            return enemy;
        }

        Enemy Robot()
        {
            Enemy enemy = EnemyBase<RobotAction>("Robot", WeaknessTriangle.Element.TECH, 120, 8, false);
            EnemyAction action = (EnemyAction)enemy.action;
            // Hits on the robot show sparks in place of the plain hit effect.
            enemy.overriddingOnHitEffect = sparksEffect;
            action.battleStats.maxAttackToDown = 4;
            // This event captures the specialAttackHitValues object that exists at the moment the
            // clip is built; here that is EnemyBase's 150-power special.
            AnimationClip start = Make.Clip("robot special start", 0.3f, Make.Event(0.25f, "DoAttack", action.specialAttackHitValues));
            AnimationClip end = Make.Clip("robot special end", 0.3f);
            action.specialAttackAnimation = Segments(start, Make.Clip("robot special loop", 0.8f), end);
            Animate(enemy, null, start, end);
            return enemy;
        }

        /// <summary>
        /// Tanky has a heavier stomp and a block clip, and takes more hits before it goes down.
        /// </summary>
        Enemy Tanky()
        {
            Enemy enemy = EnemyBase<TankyAction>("Tanky", WeaknessTriangle.Element.POWER, 150, 8, false);
            TankyAction action = (TankyAction)enemy.action;
            // The stomp must be assigned before the start clip is built, or the clip's event would
            // carry EnemyBase's default special hit instead.
            action.specialAttackHitValues = Hit("Tanky Stomp", 150, 3f, 1.4f, 0f, AttackType.NORMAL, true);
            action.knockUpCurve = blastCurve;
            // Five hits before Tanky goes down, against 3 for the base enemy and 4 for the robot.
            action.battleStats.maxAttackToDown = 5;
            action.blockClip = Make.Clip("tanky block", 0.5f);
            AnimationClip start = Make.Clip("tanky special start", 0.6f, Make.Event(0.5f, "DoAttack", action.specialAttackHitValues));
            AnimationClip end = Make.Clip("tanky special end", 0.3f);
            action.specialAttackAnimation = Segments(start, Make.Clip("tanky special loop", 0.6f), end);
            Animate(enemy, null, start, end);
            return enemy;
        }

        Enemy CrizyEnemy()
        {
            // Crizy Enemy attacks with the homing enemy fans instead of melee hits.
            Enemy enemy = EnemyBase<CrizyEnemyAction>("Crizy Enemy", WeaknessTriangle.Element.SPEED, 80, 6, false);
            CrizyEnemyAction action = (CrizyEnemyAction)enemy.action;
            action.crizyFan = enemyFan;
            action.twister = enemyTwister;
            // Both range shapes have zero power: 8 by 1 set 4 ahead for the fan, and 6 by 1 set 3
            // ahead for the twister.
            action.chargeAttackHitValues = Hit("Crizy Enemy Fan Range", 0, 8f, 1f, 4f);
            action.specialAttackHitValues = Hit("Crizy Enemy Twister Range", 0, 6f, 1f, 3f);
            AnimationClip charge = Make.Clip("crizy enemy charge attack", 0.5f, Make.Event(0.2f, "LaunchFan"));
            AnimationClip start = Make.Clip("crizy enemy special start", 0.4f, Make.Event(0.3f, "CreateTwister"));
            AnimationClip end = Make.Clip("crizy enemy special end", 0.3f);
            // The charge clip is stored on the action and also passed to Animate, so the action's
            // clip and the animator's "charge attack" state are the same object.
            action.actionClips.chargeAttackClip = charge;
            action.specialAttackAnimation = Segments(start, Make.Clip("crizy enemy special loop", 0.6f), end);
            Animate(enemy, charge, start, end);
            return enemy;
        }

        Enemy JesterbeeEnemy()
        {
            Enemy enemy = EnemyBase<JesterbeeEnemyAction>("Jesterbee Enemy", WeaknessTriangle.Element.TECH, 100, 7, false);
            JesterbeeEnemyAction action = (JesterbeeEnemyAction)enemy.action;
            // Enemy pupas hatch the tanky prefab, so tanky must already be built.
            action.pupa = PupaTemplate("Enemy Pupa", enemy.transform, enemy, false, tanky);
            action.specialAttackHitValues = Hit("Jesterbee Spin", 80, 4.4f, 1.2f, 0f, AttackType.NORMAL, true);
            AnimationClip charge = Make.Clip("jesterbee enemy lay", 0.6f, Make.Event(0.3f, "LayPupa"));
            // Three spin hits 0.5 s apart (0.3, 0.8 and 1.3 s), each using the AOE spin hit
            // assigned just above.
            AnimationClip spin = Make.Clip("jesterbee enemy spin", 1.5f, Make.Event(0.3f, "DoAttack", action.specialAttackHitValues),
                Make.Event(0.8f, "DoAttack", action.specialAttackHitValues), Make.Event(1.3f, "DoAttack", action.specialAttackHitValues));
            AnimationClip end = Make.Clip("jesterbee enemy spin end", 0.3f);
            action.actionClips.chargeAttackClip = charge;
            // The spin clip is both the first special segment and the animator's "special attack"
            // state.
            action.specialAttackAnimation = Segments(spin, Make.Clip("jesterbee enemy spin loop", 0.2f), end);
            Animate(enemy, charge, spin, end);
            return enemy;
        }

        Enemy MayorEnemy()
        {
            Enemy enemy = EnemyBase<MayorEnemyAction>("Mayor Enemy", WeaknessTriangle.Element.POWER, 120, 8, false);
            MayorEnemyAction action = (MayorEnemyAction)enemy.action;
            action.punches = enemyPunches;
            // A zero-power 4 by 1 shape set 2 ahead.
            action.specialAttackHitValues = Hit("Mayor Enemy Punch Range", 0, 4f, 1f, 2f);
            // The animator's special state is this single 1.5 s clip with the punch events; the
            // event-less start and punches clips are used only in the action's segments.
            AnimationClip special = Make.Clip("mayor enemy special", 1.5f, Make.Event(0.4f, "InstantiatePunch", (int)MayorPunchType.LEFT_PUNCH),
                Make.Event(0.8f, "InstantiatePunch", (int)MayorPunchType.RIGHT_PUNCH), Make.Event(1.3f, "InstantiatePunch", (int)MayorPunchType.BIG_PUNCH));
            AnimationClip end = Make.Clip("mayor enemy special end", 0.3f);
            action.specialAttackAnimation = Segments(Make.Clip("mayor enemy special start", 0.3f), Make.Clip("mayor enemy special punches", 1.2f), end);
            Animate(enemy, null, special, end);
            return enemy;
        }

        Enemy Shielded()
        {
            // The true flag makes EnemyBase add a ShieldedHitBox, which the cast below relies on.
            Enemy enemy = EnemyBase<ShieldedAction>("Shielded", WeaknessTriangle.Element.POWER, 100, 7, true);
            ShieldedAction action = (ShieldedAction)enemy.action;
            // The base body sprite is hidden; two child bodies, one with the shield and one
            // without, draw the enemy instead.
            Transform body = enemy.movement.jumpTransform;
            body.GetComponent<SpriteRenderer>().enabled = false;
            // The shield bash strikes at 0.25 s with the basic hit values; it is both the item
            // attack clip and the shielded body's "attack 0".
            AnimationClip bash = Make.Clip("shield bash", 0.5f, Make.Event(0.25f, "DoAttack", action.basicAttackHitValues));
            action.actionClips.itemAttackClip = bash;
            action.characterWithShield = ShieldedBody("With Shield", body, enemy, bash);
            action.characterNoShield = ShieldedBody("No Shield", body, enemy, action.actionClips.attackClips[0]);
            // Only the shielded body starts active.
            action.characterNoShield.SetActive(false);
            // Animate is never called here, so the root has no animator; the action, movement and
            // knock-up controller are all bound to the shielded body's controller.
            AnimationController withShield = action.characterWithShield.GetComponent<AnimationController>();
            action.animationController = withShield;
            enemy.movement.animationController = withShield;
            action.knockUpController.animationController = withShield;
            action.mChargeClip = Segments(Make.Clip("shield lock", 0.8f));
            action.blockEffect = hitEffect;
            // A shield strength of 5, and blocks show the plain hit effect.
            action.shieldStrength = 5;
            ((ShieldedHitBox)enemy.hitBox).shieldedAction = action;

            // The shield is a pickable Item with durability 5, held at the enemy's hold point;
            // ItemBase takes its names from the object, giving "shield" sprites and "Shield Hit".
            Item shield = ItemBase(Make.Object("Shield", enemy.itemHoldPoint), 5f, true);
            shield.gameObject.SetActive(false);
            ThrownItem thrown = shield.gameObject.AddComponent<ThrownItem>();
            // The shield can be thrown 5 in 0.5 s, but both its object and its ThrownItem start
            // disabled.
            Throw(thrown, shield.hitValues, 5f, 0.5f);
            thrown.enabled = false;
            enemy.item = shield;
            action.shield = shield;
            return enemy;
        }

        /// <summary>One of the shielded enemy's two bodies, each with its own animator; DoAttack reaches the root action through AnimationController.</summary>
        GameObject ShieldedBody(string name, Transform parent, Enemy enemy, AnimationClip attack)
        {
            // The body is parented under the root's Body transform, so it moves with jumps and
            // knock-ups.
            GameObject go = Make.Object(name, parent);
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("shielded " + name.ToLower());
            AnimationController animation = go.AddComponent<AnimationController>();
            animation.action = enemy.action;
            // Both bodies get the same base clips from the action; only the extra "attack 0" clip
            // differs between them.
            animation.animator = AddAnimator(go, EnemyAnimator(enemy, "Shielded " + name, null, null, null, ("attack 0", attack)));
            return go;
        }

        Enemy Grenadier()
        {
            Enemy enemy = EnemyBase<GrenadeAction>("Grenadier", WeaknessTriangle.Element.TECH, 70, 6, false);
            GrenadeAction action = (GrenadeAction)enemy.action;
            // The grenadier gets a single special use, because both the count and its maximum are
            // 1.
            action.grenadePrefab = grenade;
            // The aim clip is passed to Animate as an extra "charge" state.
            action.itemChargeClip = Make.Clip("grenadier aim", 0.6f);
            // A zero-power 0.4 by 0.4 shape set 0.6 ahead.
            action.dropItemHitValues = Hit("Grenade Drop", 0, 0.4f, 0.4f, 0.6f);
            action.specialAttackHitValues = Hit("Grenade Range", 0, 6f, 1f, 3f);
            action.maxSpecialAttackCount = 1;
            action.specialAttackCount = 1;
            Animate(enemy, null, null, null, ("charge", action.itemChargeClip));
            return enemy;
        }

        /// <summary>
        /// An enemy without its animator: root tagged "Enemy" (solid feet collider, movement, AI,
        /// bounds), "Body" (the knock-up transform), "HitBox" tagged "Enemy", HP and the HP bar.
        /// </summary>
        Enemy EnemyBase<T>(string name, WeaknessTriangle.Element element, int hp, int attack, bool shieldedHitBox) where T : EnemyAction
        {
            // The root holds the AI, movement and solid feet box, while a child holds the trigger
            // hit box, so the enemy's walls and its vulnerable area are separate colliders.
            GameObject go = EngineHost.CreatePrefab(name);
            go.tag = "Enemy";
            Enemy enemy = go.AddComponent<Enemy>();
            T action = go.AddComponent<T>();
            CharacterMovement movement = go.AddComponent<CharacterMovement>();
            KnockUpController knockUp = go.AddComponent<KnockUpController>();
            EnemyController controller = go.AddComponent<EnemyController>();
            EnemyBoundsController bounds = go.AddComponent<EnemyBoundsController>();
            // A 0.6 by 0.3 solid box at the feet, shared by the controller and the bounds
            // controller.
            BoxCollider2D box = Box(go, 0.6f, 0.3f, false);
            SpriteRenderer body = Make.SpriteRenderer("Body", go.transform);
            body.sprite = Make.Sprite(name.ToLower());

            GameObject hitObject = Make.Object("HitBox", go.transform);
            hitObject.tag = "Enemy";
            HitBox hitBox = shieldedHitBox ? hitObject.AddComponent<ShieldedHitBox>() : hitObject.AddComponent<HitBox>();
            // The hit box is a 0.8 by 0.6 trigger, larger than the feet box.
            Box(hitObject, 0.8f, 0.6f, true);
            hitBox.damagePopupPrefab = damagePopup;

            enemy.action = action;
            enemy.movement = movement;
            enemy.hitBox = hitBox;
            enemy.element = element;
            // HP starts full; both stat curves top out at ten times base, for example Siga with 60
            // HP and 6 attack reaches 600 and 60.
            enemy.hpVital = AddVital("HP", go.transform, hp, hp);
            enemy.hpStatGrowth = new StatsGrowthCurve { baseValue = hp, maxValue = hp * 10 };
            enemy.attackStatGrowth = new StatsGrowthCurve { baseValue = attack, maxValue = attack * 10 };
            enemy.coinPrefab = coin;
            // Every enemy drops 2 coins of the shared coin prefab.
            enemy.coinDropCount = 2;
            enemy.itemHoldPoint = Make.Object("Item Hold Point", go.transform, new Vector3(0.4f, 0.6f, 0f)).transform;

            movement.character = enemy;
            movement.knockUpController = knockUp;
            // Knock-ups and jumps move the Body sprite, not the root; enemies run at 2.5 and walk
            // at 1.5.
            movement.jumpTransform = body.transform;
            movement.characterHalfWidth = 0.3f;
            movement.runningSpeed = 2.5f;
            movement.walkingSpeed = 1.5f;
            knockUp.character = enemy;
            knockUp.knockUpTransform = body.transform;

            controller.enemy = enemy;
            controller.enemyAction = action;
            controller.enemyMovement = movement;
            controller.characterBounds = box;
            controller.attackSlotHitValues = slotValues;
            controller.stepHitValues = stepValues;
            bounds.enemy = enemy;
            bounds.characterBounds = box;

            action.knockUpController = knockUp;
            // The base enemy goes down after 3 hits; Robot and Tanky raise this after this call.
            action.battleStats = new ActionStats { maxAttackToDown = 3, maxAttackCounter = 1 };
            action.knockUpDefault = deathCurve;
            // Default hits, power 100 for the basic attack and 150 for the special; builders that
            // replace them must do so before building any clip whose event should carry the new
            // object.
            action.basicAttackHitValues = Hit(name + " Attack", 100, 1.2f, 1f, 0.8f);
            action.specialAttackHitValues = Hit(name + " Special", 150, 1.6f, 1.2f, 0.8f);
            AnimationClip special = Make.Clip(name.ToLower() + " special", 0.3f);
            // The special always has three 0.3 s segments, and EnemyAnimator relies on this,
            // reading index 0 as the start and index 2 as the end.
            action.specialAttackAnimation = Segments(special, Make.Clip(name.ToLower() + " special loop", 0.3f), Make.Clip(name.ToLower() + " special end", 0.3f));
            action.actionClips = new ActionClips
            {
                attackClips = new[] { Make.Clip(name.ToLower() + " attack 0", 0.5f, Make.Event(0.25f, "DoAttack", action.basicAttackHitValues)) },
                itemAttackClip = Make.Clip(name.ToLower() + " item attack", 0.5f),
                chargeAttackClip = Make.Clip(name.ToLower() + " charge attack", 0.5f),
                pickUpClip = Make.Clip(name.ToLower() + " pick up", 0.3f),
                throwItemClip = Make.Clip(name.ToLower() + " throw item", 0.3f),
                getUpClip = Make.Clip(name.ToLower() + " get up", 0.4f),
                mDownClip = new AnimationClipModifier { clip = Make.Clip(name.ToLower() + " down", 1f) }
            };
            // The enemy has no animator yet; Animate or ShieldedBody must add one.
            HpBar(go.transform, enemy);
            return enemy;
        }

        /// <summary>Animator and AnimationController on the enemy root, bound as its animation.</summary>
        void Animate(Enemy enemy, AnimationClip chargeAttack, AnimationClip special, AnimationClip endSpecial, params (string, AnimationClip)[] extra)
        {
            // EnemyAnimator reads the action's clips at the time of this call, so every change
            // that should show in the animator must come before it.
            AnimationController animation = enemy.gameObject.AddComponent<AnimationController>();
            animation.animator = AddAnimator(enemy.gameObject, EnemyAnimator(enemy, enemy.name, chargeAttack, special, endSpecial, extra));
            animation.action = enemy.action;
            // The same controller is bound to the action, the movement and the knock-up
            // controller.
            enemy.action.animationController = animation;
            enemy.movement.animationController = animation;
            enemy.action.knockUpController.animationController = animation;
        }

        RuntimeAnimatorController EnemyAnimator(Enemy enemy, string name, AnimationClip chargeAttack, AnimationClip special, AnimationClip endSpecial, params (string, AnimationClip)[] extra)
        {
            // The clip arguments override the action's clips when they are not null.
            ActionClips clips = enemy.action.actionClips;
            EnemyAction action = (EnemyAction)enemy.action;
            string lower = name.ToLower();
            // Fallbacks: chargeAttack becomes the action's charge clip, special becomes segment 0
            // and endSpecial becomes segment 2; for example, Ranged passes all three as null and
            // gets EnemyBase's defaults.
            RuntimeAnimatorController controller = Controller(name, Make.Clip(lower + " idle", 1f),
                ("attack 0", clips.attackClips[0]), ("charge attack", chargeAttack != null ? chargeAttack : clips.chargeAttackClip),
                ("charge", Make.Clip(lower + " charge", 0.5f)), ("special attack", special != null ? special : action.specialAttackAnimation.clips[0]),
                ("end special attack", endSpecial != null ? endSpecial : action.specialAttackAnimation.clips[2]),
                ("cancel special", Make.Clip(lower + " cancel special", 0.2f)), ("flinch", Make.Clip(lower + " flinch", 0.3f)),
                ("down", clips.mDownClip.clip), ("get up", clips.getUpClip), ("death", Make.Clip(lower + " death", 0.5f)),
                ("pick up", clips.pickUpClip), ("drop item", Make.Clip(lower + " drop item", 0.2f)), ("throw item", clips.throwItemClip));
            // Extra states are added after the standard ones and, unlike those passed to
            // Controller, are not filtered for null clips.
            foreach ((string trigger, AnimationClip clip) in extra)
            {
                controller.AddState(trigger, clip);
            }
            return controller;
        }

        /// <summary>The bar EnemyHpVisualizer shows for a while after each hit.</summary>
        static void HpBar(Transform parent, Enemy enemy)
        {
            GameObject bar = Make.Ui("HP Bar", parent);
            // The bar sits 1.6 above the enemy's root.
            bar.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            EnemyHpVisualizer visualizer = bar.AddComponent<EnemyHpVisualizer>();
            visualizer.enemyCharacter = enemy;
            visualizer.vitalObject = Make.Ui("Bar", bar.transform);
            visualizer.imageHPBar = Make.Image("HP", visualizer.vitalObject.transform, Make.Sprite("enemy hp"));
            visualizer.typeImage = Make.Image("Type", visualizer.vitalObject.transform);
            visualizer.levelText = Make.Text("Level", visualizer.vitalObject.transform);
            // The bar starts hidden.
            visualizer.vitalObject.SetActive(false);
        }
        #endregion

        #region Projectiles
        CrizyFanAccelerated Fan(string name, int power, float hitInterval, float timeToLive, bool knocksUp, float startSpeed, float endSpeed)
        {
            GameObject go = EngineHost.CreatePrefab(name);
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name.ToLower());
            // Knocking-up fans get a larger 1.4 by 1.2 trigger box; plain fans get 0.8 by 0.8.
            Box(go, knocksUp ? 1.4f : 0.8f, knocksUp ? 1.2f : 0.8f, true);
            CrizyFanAccelerated fan = go.AddComponent<CrizyFanAccelerated>();
            fan.rb = go.AddComponent<Rigidbody2D>();
            fan.power = power;
            fan.hitInterval = hitInterval;
            fan.timeToLive = timeToLive;
            fan.knocksUp = knocksUp;
            fan.knockUpCurve = launchCurve;
            fan.startSpeed = startSpeed;
            fan.endSpeed = endSpeed;
            // The speed change from startSpeed to endSpeed takes 0.5 s.
            fan.lerpDuration = 0.5f;
            fan.collidingTags = new List<string> { "Enemy" };
            // Each prefab starts with its own empty list of characters it has hit.
            fan.collidedCharacters = new List<Character>();
            return fan;
        }

        CrizyFanHoming HomingFan(string name, int power, bool knocksUp)
        {
            GameObject go = EngineHost.CreatePrefab(name);
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name.ToLower());
            Box(go, knocksUp ? 1.4f : 0.8f, knocksUp ? 1.2f : 0.8f, true);
            CrizyFanHoming fan = go.AddComponent<CrizyFanHoming>();
            fan.rb = go.AddComponent<Rigidbody2D>();
            fan.power = power;
            // Enemy fans hit at most every 0.5 s; the twister lives 3 s at speed 2, the plain fan
            // 4 s at speed 4.
            fan.hitInterval = 0.5f;
            fan.timeToLive = knocksUp ? 3f : 4f;
            fan.knocksUp = knocksUp;
            fan.knockUpCurve = launchCurve;
            fan.speed = knocksUp ? 2f : 4f;
            fan.rotationSpeed = 60f;
            fan.collidingTags = new List<string> { "Player" };
            fan.collidedCharacters = new List<Character>();
            return fan;
        }

        SecondHandSmoke[] Punches(string name, string hitTag)
        {
            // The leading spaces make each prefab name read, for example, "Mayor Left Punch".
            string[] names = { " Left Punch", " Right Punch", " Big Punch" };
            SecondHandSmoke[] punches = new SecondHandSmoke[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject go = EngineHost.CreatePrefab(name + names[i]);
                go.AddComponent<SpriteRenderer>().sprite = Make.Sprite((name + names[i]).ToLower());
                punches[i] = go.AddComponent<SecondHandSmoke>();
                // Index 2 is the big punch: 200 power over a distance of 6, against 80 and 5 for
                // the others; every punch lasts 0.4 s and is destroyed at the end.
                Smoke(punches[i], Hit(name + names[i], i == 2 ? 200 : 80, 1.2f, 1f, 0.3f), hitTag, i == 2 ? 6f : 5f, 0.4f, true);
            }
            return punches;
        }

        /// <summary>
        /// Shared by the punches and by Luwan's smoke; the thrown hit travels distance in duration
        /// seconds.
        /// </summary>
        void Smoke(SecondHandSmoke smoke, AttackHitValues values, string hitTag, float distance, float duration, bool destroyOnEnd)
        {
            Throw(smoke, values, distance, duration);
            smoke.hitTags = new List<string> { hitTag };
            smoke.knockUpCurve = launchCurve;
            // Starts 0.8 ahead of the thrower and passes through obstacles.
            smoke.spawnOffset = new Vector2(0.8f, 0f);
            smoke.isObstacleColliding = false;
            smoke.destroyOnEnd = destroyOnEnd;
        }

        static void Throw(ThrownObject thrown, AttackHitValues values, float distance, float duration)
        {
            thrown.hitValues = values;
            thrown.throwDistance = distance;
            thrown.throwDuration = duration;
        }

        HorizontalProjectile Bullet()
        {
            GameObject go = EngineHost.CreatePrefab("Bullet");
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("bullet");
            Box(go, 0.4f, 0.3f, true);
            HorizontalProjectile projectile = go.AddComponent<HorizontalProjectile>();
            projectile.speed = 8f;
            projectile.power = 80;
            // An enemy bullet: speed 8, power 80, and it hits only "Player" tags.
            projectile.hitTags = new List<string> { "Player" };
            return projectile;
        }

        /// <summary>The grenadier's grenade: armed by "activate", whose clip blasts and removes it.</summary>
        Grenade GrenadePrefab()
        {
            GameObject go = EngineHost.CreatePrefab("Grenade");
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("grenade");
            // The 2.4 by 1.2 trigger box matches the blast's hit size.
            Box(go, 2.4f, 1.2f, true);
            Grenade item = go.AddComponent<Grenade>();
            item.hitValues = Hit("Grenade Throw", 60, 0.6f, 0.6f, 0f, AttackType.ITEM);
            // The grenade cannot be picked up and has durability 1.
            item.pickable = false;
            item.durability = 1f;
            item.knockUpCurve = blastCurve;
            item.sprites = new[] { Make.Sprite("grenade") };
            AttackHitValues blast = Hit("Grenade Blast", 150, 2.4f, 1.2f, 0f, AttackType.ITEM, true);
            // No entry clip; the 1.6 s "activate" fuse blasts at 1.5 s and destroys the grenade at
            // 1.6 s, the clip's end.
            item.animator = AddAnimator(go, Controller("Grenade", null,
                ("activate", Make.Clip("grenade fuse", 1.6f, Make.Event(1.5f, "ActivateAttack", blast), Make.Event(1.6f, "DestroyItem")))));
            // The thrown grenade travels 4 in 0.6 s using its 60-power throw hit.
            Throw(go.AddComponent<ThrownItem>(), item.hitValues, 4f, 0.6f);
            return item;
        }

        /// <summary>
        /// A pupa template, inactive under its owner (JesterbeeAction.LayPupa clones it and
        /// switches the clone on). A player's pupa blasts enemies; an enemy's hatches hatchling.
        /// </summary>
        Pupa PupaTemplate(string name, Transform parent, Character owner, bool isPlayerPupa, Character hatchling)
        {
            GameObject go = Make.Object(name, parent);
            // Inactive so that only the clones placed by LayPupa act.
            go.SetActive(false);
            // The pupa is tagged with its owner's side and collides with the opposite side's tags.
            go.tag = isPlayerPupa ? "Player" : "Enemy";
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name.ToLower());
            Box(go, 2.4f, 1.2f, true);
            Pupa pupa = go.AddComponent<Pupa>();
            pupa.isPlayerPupa = isPlayerPupa;
            pupa.parentCharacter = owner;
            pupa.pupaCharacter = hatchling;
            pupa.knockUpCurve = launchCurve;
            // Three hits break a pupa; it activates after 3 s and blinks for 1 s.
            pupa.hitCounts = 3;
            pupa.activationTime = 3f;
            pupa.blinkingDuration = 1f;
            pupa.collisionTags = new List<string> { isPlayerPupa ? "Enemy" : "Player" };
            pupa.damagePopupPrefab = damagePopup;
            pupa.particleSystem = Make.SpriteRenderer("Hatch", go.transform).gameObject;
            pupa.particleSystem.SetActive(false);
            pupa.explosion = Make.SpriteRenderer("Explosion", go.transform).gameObject;
            pupa.explosion.SetActive(false);
            // "break" and "activate" both end in DestroyObject; "activate" explodes at 0.1 s and
            // removes the pupa at 0.6 s.
            pupa.animator = AddAnimator(go, Controller(name, null, ("hit", Make.Clip("pupa hit", 0.2f)),
                ("break", Make.Clip("pupa break", 0.4f, Make.Event(0.4f, "DestroyObject"))),
                ("blink", Make.Clip("pupa blink", 1f)),
                ("activate", Make.Clip("pupa burst", 0.6f, Make.Event(0.1f, "OnExplode"), Make.Event(0.6f, "DestroyObject")))));
            return pupa;
        }
        #endregion

        #region Items and props
        /// <summary>Coin.cs destroys transform.parent: the root holds the coin and its FakeForce object.</summary>
        GameObject CoinPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("Coin");
            // Starts at body height: the coin is collectable only once it has fallen low.
            GameObject flying = Make.Object("Coin Object", root.transform, new Vector3(0f, 0.6f, 0f));
            flying.AddComponent<SpriteRenderer>().sprite = Make.Sprite("coin");
            // The flying coin bounces with factor 0.4 and slows with drag 0.5.
            FakeForce force = flying.AddComponent<FakeForce>();
            force.bouncyness = 0.4f;
            force.drag = 0.5f;
            // The pickup trigger is a sibling of the flying coin; both are children of the root
            // that Coin removes.
            GameObject pickup = Make.Object("Pickup", root.transform);
            Box(pickup, 0.4f, 0.4f, true);
            Coin coinScript = pickup.AddComponent<Coin>();
            coinScript.coinObject = force;
            // The launch direction lies between these bounds: x from -0.04 to 0.04, y from 0.08 to
            // 0.12.
            coinScript.minCoinDirection = new Vector2(-0.04f, 0.08f);
            coinScript.maxCoinDirection = new Vector2(0.04f, 0.12f);
            // Worth 1 but with no inventory item until SetCoinItem runs.
            coinScript.item = new ItemAmountPair { amount = 1 };
            return root;
        }

        /// <summary>Sets what a coin is worth (the gold item is made after the prefabs).</summary>
        public void SetCoinItem(InventoryItem gold)
        {
            // Coin sits on the child "Pickup", so the search has to look in the children.
            Coin coinScript = coin.GetComponentInChildren<Coin>();
            // Keeps the amount of 1; this edits the shared prefab that every enemy's coinPrefab
            // points to, so coins spawned later carry the gold item.
            coinScript.item = new ItemAmountPair { inventoryItem = gold, amount = coinScript.item.amount };
        }

        HealingItem Healing()
        {
            GameObject go = EngineHost.CreatePrefab("Healing Item");
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("healing item");
            Box(go, 0.6f, 0.4f, true);
            HealingItem item = go.AddComponent<HealingItem>();
            // Heals 30 percent, cannot be picked up, and has durability 1; its zero-power 0.6 by
            // 0.4 ITEM hit touches on contact.
            item.healPercent = 0.3f;
            item.pickable = false;
            item.durability = 1f;
            item.hitValues = Hit("Healing Item", 0, 0.6f, 0.4f, 0f, AttackType.ITEM);
            item.animator = AddAnimator(go, ItemController("Healing Item"));
            return item;
        }

        /// <summary>A throwable bottle: picked up by a tap in reach, thrown by the next tap.</summary>
        Item Bottle()
        {
            GameObject go = EngineHost.CreatePrefab("Bottle");
            // Durability 3 and pickable; thrown, the bottle travels 6 in 0.5 s.
            Item item = ItemBase(go, 3f, true);
            Throw(go.AddComponent<ThrownItem>(), item.hitValues, 6f, 0.5f);
            return item;
        }

        /// <summary>An Item with its trigger collider, blank art and animator.</summary>
        Item ItemBase(GameObject go, float durability, bool pickable)
        {
            // All names come from the GameObject, so the shield gets "shield 0" and "shield 1"
            // sprites and a hit named "Shield Hit".
            string name = go.name;
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name.ToLower());
            Box(go, 0.6f, 0.4f, true);
            Item item = go.AddComponent<Item>();
            item.durability = durability;
            item.pickable = pickable;
            // Every item made here hits for 150 with a 0.8 by 1 ITEM box.
            item.hitValues = Hit(name + " Hit", 150, 0.8f, 1f, 0f, AttackType.ITEM);
            item.sprites = new[] { Make.Sprite(name.ToLower() + " 0"), Make.Sprite(name.ToLower() + " 1") };
            item.animator = AddAnimator(go, ItemController(name));
            return item;
        }

        static RuntimeAnimatorController ItemController(string name)
        {
            string lower = name.ToLower();
            // No entry clip; every state ends with CheckItemDurability at the last instant of its
            // clip: spin at 0.5 s, drop and break at 0.3 s.
            return Controller(name, null, ("throw item", Make.Clip(lower + " spin", 0.5f, Make.Event(0.5f, "CheckItemDurability"))),
                ("drop item", Make.Clip(lower + " drop", 0.3f, Make.Event(0.3f, "CheckItemDurability"))),
                ("destroy item", Make.Clip(lower + " break", 0.3f, Make.Event(0.3f, "CheckItemDurability"))));
        }

        /// <summary>A jar broken by the player's hits; it drops a healing item.</summary>
        Breakable Jar()
        {
            GameObject go = EngineHost.CreatePrefab("Jar");
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("jar");
            Box(go, 0.8f, 0.6f, true);
            Breakable breakable = go.AddComponent<Breakable>();
            // Three hits break the jar; the shard object starts hidden.
            breakable.hitCounts = 3;
            breakable.dropItem = healingItem;
            breakable.damagePopupPrefab = damagePopup;
            breakable.particleSystem = Make.SpriteRenderer("Shards", go.transform).gameObject;
            breakable.particleSystem.SetActive(false);
            // The break clip removes the jar at its end, 0.5 s in.
            breakable.animator = AddAnimator(go, Controller("Jar", null, ("hit", Make.Clip("jar hit", 0.2f)),
                ("break", Make.Clip("jar break", 0.5f, Make.Event(0.5f, "DestroyObject")))));
            return breakable;
        }

        /// <summary>A barrel on the obstacle layer: struck, it slides and knocks up who it meets.</summary>
        StageObstacle Barrel()
        {
            GameObject go = EngineHost.CreatePrefab("Barrel");
            // The barrel's Rigidbody2D and solid box are on the obstacle layer, which the smokes
            // ignore because their obstacle collision is off.
            go.layer = GlobalSettings.obstacleLayer;
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("barrel");
            go.AddComponent<Rigidbody2D>();
            Box(go, 0.8f, 0.6f, false);
            StageObstacle obstacle = go.AddComponent<StageObstacle>();
            obstacle.knockUpCurve = launchCurve;
            // Struck force is multiplied by 10 and the barrel decelerates by 0.1 until below
            // stopping speed 1.
            obstacle.forceMultiplier = 10f;
            obstacle.deceleration = 0.1f;
            obstacle.stoppingSpeed = 1f;
            obstacle.damagePopupPrefab = damagePopup;
            return obstacle;
        }

        GameObject Fade()
        {
            GameObject go = EngineHost.CreatePrefab("Fade Effect");
            // The root is a UI canvas holding the fade image.
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            FadeEffect fade = go.AddComponent<FadeEffect>();
            fade.imageEffect = Make.Image("Fade", go.transform, Make.Sprite("fade"));
            // Black with zero alpha, so the image is invisible until FadeEffect changes it.
            fade.imageEffect.color = new Color(0f, 0f, 0f, 0f);
            return go;
        }

        /// <summary>A prefab that removes itself after timeToLive.</summary>
        static GameObject Effect(string name, float timeToLive)
        {
            GameObject go = EngineHost.CreatePrefab(name);
            TimedDestroyer destroyer = go.AddComponent<TimedDestroyer>();
            // The destroyer targets its own object, so the whole effect goes after timeToLive.
            destroyer.targetGameObject = go;
            destroyer.timeToLive = timeToLive;
            return go;
        }

        static OnHitEffect OnHit(string name, GameObject prefab, bool isOverridable)
        {
            // A runtime ScriptableObject instance, shared by reference by every hit values object
            // that receives it.
            OnHitEffect effect = ScriptableObject.CreateInstance<OnHitEffect>();
            effect.name = name;
            effect.effectPrefab = prefab;
            effect.isOverridable = isOverridable;
            return effect;
        }
        #endregion

        #region Data helpers
        /// <summary>
        /// Defaults: NORMAL type and not AOE; for example, Hit(name + " Attack 3", 150, 1.6f, 1.2f,
        /// 1f) gives a 1.6 by 1.2 box set 1 toward the facing side.
        /// </summary>
        AttackHitValues Hit(string name, int power, float width, float height, float offset, AttackType type = AttackType.NORMAL, bool aoe = false)
        {
            AttackHitValues values = ScriptableObject.CreateInstance<AttackHitValues>();
            values.name = name;
            values.powerPercentage = power;
            values.attackHitSize = new Vector2(width, height);
            values.rightFacingOffset = offset;
            values.attackType = type;
            values.isAOE = aoe;
            // Reads the instance field at call time, which is why the constructor creates
            // hitEffect before any hit values.
            values.onHitEffect = hitEffect;
            return values;
        }

        /// <summary>A knock-up rising to height and landing after duration, drifting away from the hitter.</summary>
        static BezeirCurve Curve(string name, float height, float duration, float drift)
        {
            BezeirCurvePointsData data = ScriptableObject.CreateInstance<BezeirCurvePointsData>();
            data.name = name;
            // The middle control point is at twice the height; a three-point Bézier reaches half
            // its middle point's height at its midpoint, so the arc peaks at the given height.
            data.points = new[] { Vector2.zero, new Vector2(0f, height * 2f), Vector2.zero };
            // The drift ignores the facing direction, and the knock-up pauses for 0.1 s.
            return new BezeirCurve
            {
                data = data,
                movementData = new ContinuousMovementData { speed = drift, isTowardFacingDirection = false },
                knockUpDuration = duration,
                pauseDuration = 0.1f
            };
        }

        static MultiAnimationClipModifier Segments(params AnimationClip[] clips)
        {
            // Segments play at normal speed; callers pass three clips (start, loop, end), except
            // the shield lock, which passes one.
            return new MultiAnimationClipModifier { clips = clips, speed = 1f };
        }

        static Vital AddVital(string name, Transform parent, int total, int current)
        {
            // Each vital lives on its own child object named after it.
            Vital vital = Make.Object(name, parent).AddComponent<Vital>();
            vital.total = total;
            vital.current = current;
            return vital;
        }

        static BoxCollider2D Box(GameObject go, float width, float height, bool isTrigger)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = isTrigger;
            return box;
        }

        static RuntimeAnimatorController Controller(string name, AnimationClip entry, params (string trigger, AnimationClip clip)[] states)
        {
            // The entry clip may be null, as for projectiles, items and props that only act on a
            // trigger.
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name, entryClip = entry };
            foreach ((string trigger, AnimationClip clip) in states)
            {
                // Null clips are skipped, so an optional state simply does not exist in the
                // controller.
                if (clip != null)
                {
                    controller.AddState(trigger, clip);
                }
            }
            return controller;
        }

        static Animator AddAnimator(GameObject go, RuntimeAnimatorController controller)
        {
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }
        #endregion
    }
}
