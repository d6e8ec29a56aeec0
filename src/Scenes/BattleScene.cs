using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// The battle scenes (one per stage, and the endless one) and the battle HUD scene they add on
    /// top of themselves (the HUD reads the player packages in its Awake, and those exist only once
    /// GameManager has started the Stage on the battle scene's load).
    ///
    /// Where things are: the camera is orthographic with size 5.4, so one world unit is 100 screen
    /// pixels; it starts at world (0, 0), where screen pixel (x, y) is world ((x - 960) / 100,
    /// (y - 540) / 100). The ground of every area is the band y -4.5 to 0.
    /// Stage 1-1 (two sections): the player starts at world (-5, -2), screen (460, 340), facing
    /// right. Section 1, area 1 (x -9.6 to 9.6): a Siga (level 1, 60 HP, vision radius 4) at world
    /// (0, -2), screen (960, 340). Clearing it opens area 2 (x 9 to 29.6): a Siga at (20, -2), a
    /// bottle at (12, -3.5), a jar at (14, -1), a healing item at (26, -3.5); clearing it shows GO
    /// and the exit at x 27.6 to 29.6. Section 2 (x -9.6 to 9.6): the player at (-5, -2), a Siga at
    /// (2, -2), a barrel at (0.5, -2).
    /// Other stages use the same layout with more enemies; endless: the player at (0, -2) in one
    /// area (x -9.6 to 9.6), enemies walking in from 2 units past its sides.
    /// Played on its own, a battle scene's GameManager selects the first two characters (Crizy,
    /// Jesterbee); a GameManager kept from earlier scenes takes precedence. On a save whose
    /// first-stage tutorial is not done, stage 1-1 opens with FirstStageTutorial's intro, which
    /// holds the controls until its lines are clicked away.
    /// Clickable: "Special Button", "Swap Button", "Pause Button", "Resume Button", "Leave Button"
    /// (HUD), "Over World" (victory), "Home" (game over).
    /// </summary>
    public static class BattleScene
    {
        public const string EndlessSceneName = "Endless";
        public const string HudSceneName = GlobalConstants.SCENE_NAME_BATTLE_SCREEN;

        const float AreaSpacing = 20f;
        const float HalfScreenWidth = 9.6f;
        const float GroundTop = 0f;
        const float GroundBottom = -4.5f;
        static readonly Vector3 startPoint = new Vector3(-5f, -2f, 0f);

        public static void Build(GameAssets assets, StageInfo stage)
        {
            Link(assets);
            StageInfo.Difficulty difficulty = GameManager.instance != null ? GameManager.instance.stageDifficulty : StageInfo.Difficulty.EASY;
            StageLevelInfo levelInfo = stage.GetLevelInfoOfDifficulty(difficulty);
            Stage stageScript = Common(assets, stage, out _);
            // The scene's own inspector copy: the saved completion is only in the selected StageInfo.
            stageScript.stageLevelInfo = levelInfo;
            stageScript.stageLevelInfo.completed = false;

            BattlePrefabs prefabs = assets.prefabs;
            Character[][][] plan = Plan(prefabs, stage.chapterNumber, stage.stageNumber);
            int level = Mathf.Max(1, levelInfo.level);
            Section[] sections = new Section[plan.Length];
            for (int s = 0; s < plan.Length; s++)
            {
                sections[s] = Section(stageScript.transform, s, plan[s], level, startPoint);
            }
            stageScript.sections = sections;
            for (int s = 0; s + 1 < sections.Length; s++)
            {
                Transitioner(stageScript.transform, sections[s], sections[s + 1]);
            }

            SectionArea[] firstAreas = sections[0].areas;
            Transform props = firstAreas[firstAreas.Length - 1].transform;
            float x = AreaSpacing * (firstAreas.Length - 1);
            Place(prefabs.bottle, props, new Vector3(x - 8f, -3.5f, 0f));
            Place(prefabs.jar, props, new Vector3(x - 6f, -1f, 0f));
            Place(prefabs.healingItem, props, new Vector3(x + 6f, -3.5f, 0f));
            Place(prefabs.barrel, sections[sections.Length - 1].areas[0].transform, new Vector3(0.5f, -2f, 0f));

            if (stage.chapterNumber == 1 && stage.stageNumber == 1)
            {
                FirstStageTutorial.Build(assets, stageScript.transform);
            }
            else if (stage.chapterNumber == 1 && stage.stageNumber == 2)
            {
                // The debug hotkey: key 1 walks the first Siga 3 units to the right.
                TargetMovementDestinationSetter setter = Make.Object("Destination Setter", stageScript.transform).AddComponent<TargetMovementDestinationSetter>();
                setter.controlledMovement = firstAreas[0].objectives[0].GetComponent<CharacterMovement>();
                setter.targetPoint = Make.Object("Destination Point", setter.transform, new Vector3(3f, -2f, 0f)).transform;
            }
        }

        public static void BuildEndless(GameAssets assets)
        {
            Link(assets);
            Stage stageScript = Common(assets, assets.chapters[0].stages[0], out GameObject ui);
            Vector3 start = new Vector3(0f, -2f, 0f);
            Section section = Section(stageScript.transform, 0, new[] { new Character[0] }, 1, start);
            stageScript.sections = new[] { section };

            EndlessSpawner spawner = Make.Object("Endless Spawner").AddComponent<EndlessSpawner>();
            spawner.spawnRoster = assets.prefabs.EndlessRoster();
            spawner.spawnedCharacters = new List<Character>();
            spawner.spawnBorder = 2f;
            section.areas[0].objectives.Add(spawner.gameObject);

            GameObject killCount = Make.Ui("Kill Count", ui.transform);
            Make.Image("Skull", killCount.transform, Make.Sprite("kills"));
            killCount.AddComponent<EndlessKillCountDisplay>().textKillCount = Make.Text("Kills", killCount.transform, "0");
        }

        /// <summary>
        /// The HUD, added on top of a battle scene: vitals per package, special, swap and pause
        /// buttons, the combo count. Its root is tagged "Battle Screen" (Tutorial.SetAbleBattleScreen
        /// shows and hides its first child).
        /// </summary>
        public static void BuildHud(GameAssets assets)
        {
            GameObject screen = Make.Ui("Battle Screen", null);
            screen.tag = "Battle Screen";
            screen.AddComponent<Canvas>();
            GameObject hud = Make.Ui("HUD", screen.transform);
            StageResetter resetter = Make.Object("Stage Resetter", screen.transform).AddComponent<StageResetter>();

            PlayerVitalsManager vitals = Make.Ui("Vitals", hud.transform).AddComponent<PlayerVitalsManager>();
            vitals.vitals1Rect = Vitals("Vitals 1", vitals.transform, 0, new Vector2(220f, -80f), 1f);
            vitals.vitals2Rect = Vitals("Vitals 2", vitals.transform, 1, new Vector2(180f, -190f), vitals.resbakDisplayScale);

            SpecialAttackButton special = Make.Ui("Special", hud.transform).AddComponent<SpecialAttackButton>();
            special.btnSpecialAttack = Make.Button("Special Button", special.transform, special.OnClick);
            special.btnSpecialAttack.gameObject.SetActive(false);

            SwapButton swap = Make.Ui("Swap", hud.transform).AddComponent<SwapButton>();
            swap.buttonSwap = Make.Button("Swap Button", swap.transform, swap.Swap);
            swap.cooldownImage = Make.Image("Cooldown", swap.buttonSwap.transform, Make.Sprite("swap cooldown"));
            swap.buttonSwap.gameObject.SetActive(false);

            PauseButton pause = Make.Ui("Pause", hud.transform).AddComponent<PauseButton>();
            GameObject panel = Make.Ui("Pause Panel", pause.transform);
            Make.Button("Pause Button", pause.transform, () => { pause.Pause(); panel.SetActive(true); });
            Make.Text("Paused", panel.transform, "PAUSED");
            Make.Button("Resume Button", panel.transform, () => { panel.SetActive(false); pause.Resume(); });
            Make.Button("Leave Button", panel.transform, () => { pause.Resume(); resetter.Reload(); });
            panel.SetActive(false);

            ComboDisplay combo = Make.Ui("Combo", hud.transform).AddComponent<ComboDisplay>();
            combo.comboManager = ComboManager.instance != null ? ComboManager.instance : screen.AddComponent<ComboManager>();
            combo.animationObject = Make.Ui("Combo Count", combo.transform);
            combo.txtComboCount = Make.Text("Count", combo.animationObject.transform, "0");
            combo.txtComboText = Make.Text("Combo Text", combo.animationObject.transform, "COMBO");
            combo.animationObject.SetActive(false);

            TouchVisualizer touches = Make.Ui("Touch Visualizer", screen.transform).AddComponent<TouchVisualizer>();
            touches.pressErrorImage = Make.Image("Press Error", touches.transform, Make.Sprite("touch circle")).transform;
            touches.maxAnchorImage = Make.Image("Max Anchor", touches.transform, Make.Sprite("touch circle")).transform;
            touches.refCam = Camera.main;
        }

        static RectTransform Vitals(string name, Transform parent, int index, Vector2 position, float scale)
        {
            GameObject go = Make.Ui(name, parent);
            RectTransform rect = (RectTransform)go.transform;
            rect.anchoredPosition = position;
            rect.localScale = new Vector3(scale, scale, 1f);
            PlayerVitalsVisualizer visualizer = go.AddComponent<PlayerVitalsVisualizer>();
            visualizer.playerIndex = index;
            visualizer.imagePortrait = Make.Image("Portrait", go.transform);
            visualizer.imageHPBar = Make.Image("HP", go.transform, Make.Sprite("hp bar"));
            visualizer.imageStaminaBar = Make.Image("Stamina", go.transform, Make.Sprite("stamina bar"));
            visualizer.imageEnergyBar = Make.Image("Energy", go.transform, Make.Sprite("energy bar"));
            return rect;
        }

        /// <summary>Links made after the prefabs: each package's character data, the coin's gold.</summary>
        static void Link(GameAssets assets)
        {
            foreach (CharacterSelectData data in assets.characters)
            {
                if (data.package != null)
                {
                    data.package.player.data = data;
                }
            }
            assets.prefabs.SetCoinItem(assets.gold);
        }

        /// <summary>
        /// What every battle scene holds: GameManager and DailyQuestManager (for a scene played on
        /// its own; kept ones from earlier scenes win), managers,
        /// camera, music, player container, swap and combo managers, the Stage, the Go signal and
        /// victory screen, the items spawner and the scene loader adding the HUD and game over.
        /// </summary>
        static Stage Common(GameAssets assets, StageInfo stage, out GameObject ui)
        {
            GameManager gameManager = Make.Object("Game Manager").AddComponent<GameManager>();
            gameManager.selectedStageInfo = stage;
            gameManager.selectedCharactersData = new[] { assets.characters[0], assets.characters[1] };
            Managers.AddDailyQuests(assets);
            Managers.Add(assets, Make.Object("Managers").transform);

            GameObject cameraObject = Make.Object("Main Camera", null, new Vector3(0f, 0f, -10f));
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographicSize = 5.4f;
            CameraBoundsController cameraBounds = cameraObject.AddComponent<CameraBoundsController>();
            cameraBounds.cam = camera;
            cameraBounds.maxDistanceFromTarget = new Vector2(3f, 2f);

            ScrollingSpriteController background = Make.Object("Background", null, new Vector3(0f, 2.7f, 0f)).AddComponent<ScrollingSpriteController>();
            background.spriteRenderer = Make.SpriteRenderer("Sky", background.transform);
            background.minTileSize = new Vector2(20f, 5.4f);
            background.maxTileSize = new Vector2(22f, 5.4f);
            background.tilingSpeed = new Vector2(0.2f, 0f);
            background.loopType = ScrollingSpriteController.LoopType.CONTINUOUS;

            Make.Music("battle theme", 90f);

            Make.Object("Player Character Container").AddComponent<PlayerCharacterContainer>();
            Make.Object("Swap Manager").AddComponent<SwapManager>();
            Make.Object("Combo Manager").AddComponent<ComboManager>();
            Make.Object("Game Event Manager").AddComponent<GameEventManager>();
            Stage stageScript = Make.Object("Stage").AddComponent<Stage>();
            Make.Object("Items Spawner").AddComponent<ItemsSpawner>().items = new Item[] { assets.prefabs.healingItem, assets.prefabs.bottle };

            ui = Make.Ui("Stage UI", null);
            ui.AddComponent<Canvas>();
            GoSignal goSignal = Make.Ui("Go Signal", ui.transform).AddComponent<GoSignal>();
            goSignal.signal = Make.Ui("Go", goSignal.transform);
            Make.Text("Go Text", goSignal.signal.transform, "GO!");
            Make.Image("Go Arrow", goSignal.signal.transform, Make.Sprite("go arrow"));
            goSignal.signal.SetActive(false);
            Victory(ui.transform);

            Make.Object("Scene Loader").AddComponent<SceneLoaderMain>().scenesToLoad = new[] { HudSceneName, GlobalConstants.SCENE_NAME_GAME_OVER };
            return stageScript;
        }

        static void Victory(Transform parent)
        {
            VictoryScreen victory = Make.Ui("Victory Screen", parent).AddComponent<VictoryScreen>();
            victory.panel = Make.Ui("Victory Panel", victory.transform);
            Transform panel = victory.panel.transform;
            Make.Text("Title", panel, "STAGE CLEAR");
            victory.rewardIcon = Make.Image("Reward Icon", panel);
            victory.rewardName = Make.Text("Reward Name", panel);
            victory.rewardAmount = Make.Text("Reward Amount", panel);
            victory.goldReward = Make.Text("Gold", panel, "0");
            victory.countingEffect = victory.goldReward.gameObject.AddComponent<TextCountingEffect>();
            victory.countingEffect.text = victory.goldReward;
            victory.countingEffect.startDelay = 1f;
            victory.countingEffect.clipVolumeData = new ClipVolumeData { audioClip = Make.Sound("coin count", 0.1f) };
            victory.gemReward = Make.Text("Gems", panel, "0");
            victory.stars = new GameObject[3];
            for (int i = 0; i < victory.stars.Length; i++)
            {
                victory.stars[i] = Make.Image("Star " + (i + 1), panel, Make.Sprite("star")).gameObject;
            }
            victory.starClipVolumeData = new ClipVolumeData { audioClip = Make.Sound("star", 0.5f) };
            GameObject dust = Make.Image("Star Dust", panel, Make.Sprite("star dust")).gameObject;
            victory.starDustEffect = dust.AddComponent<ScreenPositionEffector>();
            TimedDestroyer destroyer = dust.AddComponent<TimedDestroyer>();
            destroyer.targetGameObject = dust;
            destroyer.timeToLive = 1f;
            dust.SetActive(false);
            Button back = Make.Button("Over World", panel, victory.BackToOverworld);
            Make.Text("Over World Text", back.transform, "OVER WORLD");

            victory.panel.AddComponent<VictoryScreenAnimationController>();
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Victory" };
            List<AnimationEvent> events = new List<AnimationEvent>();
            for (int i = 0; i < victory.stars.Length; i++)
            {
                events.Add(Make.Event(0.6f + 0.3f * i, "PlayStarAudio", i));
                events.Add(Make.Event(0.6f + 0.3f * i, "CreateDust", i));
            }
            controller.entryClip = Make.Clip("victory stars", 1.5f, events.ToArray());
            victory.panel.AddComponent<Animator>().runtimeAnimatorController = controller;
        }

        /// <summary>
        /// One section: its start point, camera area and areas side by side, each later area
        /// overlapping the one before by 0.6 and put before it in the hierarchy, so its bounds are
        /// the ones found once the player has entered it.
        /// </summary>
        static Section Section(Transform stage, int index, Character[][] areaEnemies, int level, Vector3 start)
        {
            GameObject go = Make.Object("Section " + (index + 1), stage);
            Section section = go.AddComponent<Section>();
            section.playerStartPoint = Make.Object("Start", go.transform, start).transform;
            float right = AreaSpacing * (areaEnemies.Length - 1) + HalfScreenWidth;
            GameObject cameraArea = Make.Object("Camera Area", go.transform);
            cameraArea.AddComponent<CameraAreaBounds>().bounds = Box(cameraArea, -HalfScreenWidth, right, -5.4f, 5.4f);

            section.areas = new SectionArea[areaEnemies.Length];
            for (int a = 0; a < areaEnemies.Length; a++)
            {
                float left = a == 0 ? -HalfScreenWidth : AreaSpacing * a - HalfScreenWidth - 1.4f;
                GameObject areaObject = Make.Object("Area " + (a + 1), go.transform);
                areaObject.transform.SetSiblingIndex(2);
                SectionArea area = areaObject.AddComponent<SectionArea>();
                Box(areaObject, left, AreaSpacing * a + HalfScreenWidth, GroundBottom, GroundTop);
                GameObject bounds = Make.Object("Bounds", areaObject.transform);
                area.bounds = bounds.AddComponent<AreaBounds>();
                area.bounds.bounds = Box(bounds, left, AreaSpacing * a + HalfScreenWidth, GroundBottom, GroundTop);
                area.isActive = a == 0;
                bounds.SetActive(a == 0);
                area.objectives = new List<GameObject>();
                for (int e = 0; e < areaEnemies[a].Length; e++)
                {
                    Character enemy = Place(areaEnemies[a][e], areaObject.transform, new Vector3(AreaSpacing * a + (index > 0 ? 2f : 0f) + 2f * e, -2f - (e % 2), 0f));
                    enemy.name = areaEnemies[a][e].name + " " + (e + 1);
                    enemy.level = level;
                    area.objectives.Add(enemy.gameObject);
                }
                section.areas[a] = area;
                if (a > 0)
                {
                    section.areas[a - 1].nextArea = area;
                    areaObject.SetActive(false);
                }
            }
            go.SetActive(false);
            return section;
        }

        /// <summary>The exit at the right end of a section's last area, shown when the section is complete.</summary>
        static void Transitioner(Transform stage, Section from, Section to)
        {
            Collider2D last = from.areas[from.areas.Length - 1].GetComponent<Collider2D>();
            float right = last.bounds.max.x;
            GameObject go = Make.Object("Exit " + from.name, stage);
            Box(go, right - 2f, right, GroundBottom, GroundTop);
            go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("exit");
            SectionTransitioner transitioner = go.AddComponent<SectionTransitioner>();
            transitioner.currentSection = from;
            transitioner.nextSection = to;
            from.transitioner = transitioner;
            go.SetActive(false);
        }

        /// <summary>Enemies per section, per area: stage 1-1 is short and easy.</summary>
        static Character[][][] Plan(BattlePrefabs p, int chapter, int stage)
        {
            if (chapter == 1 && stage == 1)
            {
                return new[] { new[] { new Character[] { p.siga }, new Character[] { p.siga } }, new[] { new Character[] { p.siga } } };
            }
            if (chapter == 1)
            {
                return new[] { new[] { new Character[] { p.siga, p.rangedEnemy }, new Character[] { p.shielded, p.siga } }, new[] { new Character[] { p.crizyEnemy, p.siga } } };
            }
            if (chapter == 2 && stage == 1)
            {
                return new[] { new[] { new Character[] { p.robot, p.siga }, new Character[] { p.grenadier, p.tanky } }, new[] { new Character[] { p.jesterbeeEnemy } } };
            }
            return new[] { new[] { new Character[] { p.robot, p.rangedEnemy }, new Character[] { p.shielded, p.grenadier } }, new[] { new Character[] { p.mayorEnemy, p.tanky } } };
        }

        static T Place<T>(T prefab, Transform parent, Vector3 position) where T : Component
        {
            T placed = Object.Instantiate(prefab, parent);
            placed.transform.position = position;
            placed.name = prefab.name;
            return placed;
        }

        /// <summary>A trigger box covering x left..right, y bottom..top in world units.</summary>
        static BoxCollider2D Box(GameObject go, float left, float right, float bottom, float top)
        {
            go.transform.position = new Vector3((left + right) / 2f, (bottom + top) / 2f, 0f);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(right - left, top - bottom);
            box.isTrigger = true;
            return box;
        }
    }
}
