/*
 * Builds the stage-screen scene: a tagged main camera, a map with one section per chapter and a
 * pin per stage, a scroller bound to that camera and map, and a canvas with the stage info and
 * team select screens. Each chapter's data is loaded as its section is made, so its unlocked flag
 * decides whether the section starts active. The canvas, scroll view and entry template come from
 * OverworldScene, so both scenes share their placement and layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// "Stage Screen", loaded on top of the overworld: the scrolling map with a pin per stage, the
    /// stage info with its difficulty tabs, and team select.
    /// </summary>
    public static class StageScreenScene
    {
        public static void Build(GameAssets assets)
        {
            GameObject cameraObject = Make.Object("Main Camera");
            // The tag is what Camera.main looks for.
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographicSize = 5f;

            Transform map = Make.Object("Map").transform;
            // The ground is the map's first child, with a SortingLayerSetter set to the
            // "Background" layer.
            Make.Object("Ground", map).AddComponent<MeshRenderer>().gameObject.AddComponent<SortingLayerSetter>().sortingLayerName = "Background";
            foreach (ChapterInfo chapter in assets.chapters)
            {
                Transform section = Make.Object("Chapter" + chapter.chapterNumber, map).transform;
                // A locked chapter's pins are not on the map until the chapter is unlocked.
                chapter.LoadChapterInfo();
                // This must follow LoadChapterInfo, because the unlocked flag is only read after
                // the chapter's info is loaded.
                section.gameObject.SetActive(chapter.unlocked);
                StageButtonManager pins = section.gameObject.AddComponent<StageButtonManager>();
                pins.stageButtons = new StageButton[chapter.stages.Length];
                for (int i = 0; i < chapter.stages.Length; i++)
                {
                    // x alternates between -1.5 for even indices and 1.5 for odd ones, and y =
                    // (chapterNumber - 1) * 8 + i * 4 - 3. For example, chapter 1 gives (-1.5, -3)
                    // and (1.5, 1), and chapter 2 starts at (-1.5, 5).
                    pins.stageButtons[i] = Pin(chapter.stages[i], section, new Vector3(i % 2 == 0 ? -1.5f : 1.5f, (chapter.chapterNumber - 1) * 8f + i * 4f - 3f));
                }
            }
            ScrollableOverworld scroller = Make.Object("Scroller").AddComponent<ScrollableOverworld>();
            scroller.overworldCamera = camera;
            scroller.overworld = map;
            scroller.minY = -5f;
            // The scroller gets the camera, the map and a y range from -5 to 15.
            scroller.maxY = 15f;

            Transform canvas = OverworldScene.Canvas();
            AddStageInfo(assets, canvas);
            AddTeamSelect(assets, canvas);
        }

        static StageButton Pin(StageInfo stage, Transform parent, Vector3 position)
        {
            // The name joins the stage's chapter and stage numbers, so chapter 1, stage 2 gives
            // "Pin1-2".
            GameObject pin = Make.Ui(string.Format("Pin{0}-{1}", stage.chapterNumber, stage.stageNumber), parent);
            pin.transform.localPosition = position;
            StageButton button = pin.AddComponent<StageButton>();
            // The Button is added after the StageButton so that its click can be bound to that
            // component's OnClick.
            pin.AddComponent<Button>().onClick.AddListener(button.OnClick);
            button.stageInfo = stage;
            button.unplayedStage = Make.Sprite("pin");
            button.playedStage = Make.Sprite("pin played");
            button.buttonSprite = Make.SpriteRenderer("Sprite", pin.transform);
            button.starsHolder = Make.Object("Stars", pin.transform);
            // There are three star renderers, all under the stars holder, so hiding starsHolder
            // hides every star.
            button.stars = new[] { Make.SpriteRenderer("Star1", button.starsHolder.transform), Make.SpriteRenderer("Star2", button.starsHolder.transform), Make.SpriteRenderer("Star3", button.starsHolder.transform) };
            return button;
        }

        static void AddStageInfo(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("StageInfo", canvas);
            StageInfoMenu menu = root.AddComponent<StageInfoMenu>();
            // This reads the second character, so assets.characters needs at least two entries.
            menu.otherCharacter = assets.characters[1];
            menu.panel = Make.Ui("InfoPanel", root.transform);
            Transform p = menu.panel.transform;

            GameObject tabs = Make.Ui("Tabs", p);
            menu.tabGroup = tabs.AddComponent<TabButtonGroup>();
            // The group starts with an empty tabs array. Each tab made below is given the group
            // through its own field.
            menu.tabGroup.tabs = new TabButton[0];
            menu.easyButton = Tab("TabEasy", menu.tabGroup, StageInfo.Difficulty.EASY);
            menu.mediumButton = Tab("TabMedium", menu.tabGroup, StageInfo.Difficulty.MEDIUM);
            menu.hardButton = Tab("TabHard", menu.tabGroup, StageInfo.Difficulty.HARD);

            menu.rewardPanel = Make.Ui("RewardPanel", p);
            menu.rewardIcon = Make.Image("RewardIcon", menu.rewardPanel.transform);
            menu.rewardAmount = Make.Text("RewardAmount", menu.rewardPanel.transform);
            menu.rewardGoldAmount = Make.Text("RewardGold", menu.rewardPanel.transform);

            menu.autoLootPanel = Make.Ui("AutoLootPanel", p);
            Transform a = menu.autoLootPanel.transform;
            menu.autoRewardIcon = Make.Image("AutoIcon", a);
            menu.autoRewardAmount = Make.Text("AutoAmount", a);
            menu.autoRewardGoldAmount = Make.Text("AutoGold", a);
            menu.cooldownImage = Make.Image("Cooldown", a, Make.Sprite("cooldown"));
            menu.cooldownText = Make.Text("CooldownTime", a);
            Make.Button("AutoLoot", a, menu.AutoLoot);

            menu.playButton = Make.Button("InfoPlay", p, menu.Play).gameObject;
            menu.teamButton = Make.Button("InfoTeam", p, menu.ShowTeamSelect).gameObject;
            GameObject panel = menu.panel;
            Make.Button("InfoClose", p, () => panel.SetActive(false));
        }

        static StageDifficultyButton Tab(string name, TabButtonGroup group, StageInfo.Difficulty difficulty)
        {
            GameObject go = Make.Ui(name, group.transform);
            // A plain Image is added to the tab object before the StageDifficultyButton.
            go.AddComponent<Image>();
            StageDifficultyButton tab = go.AddComponent<StageDifficultyButton>();
            tab.group = group;
            tab.difficulty = difficulty;
            tab.selectedDisplay = Make.Image("On", go.transform, Make.Sprite("tab on")).gameObject;
            tab.unselectedDisplay = Make.Image("Off", go.transform, Make.Sprite("tab off")).gameObject;
            // The label is the enum name, such as "EASY", and its object is the one shown while
            // the tab is unlocked.
            tab.unlockedObject = Make.Text("Name", go.transform, difficulty.ToString()).gameObject;
            tab.lockedObject = Make.Image("Locked", go.transform, Make.Sprite("lock")).gameObject;
            return tab;
        }

        static void AddTeamSelect(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("Team", canvas);
            TeamSelectManager team = root.AddComponent<TeamSelectManager>();
            team.hidesOnStart = true;
            team.charactersData = assets.characters;
            // There are two team positions, matching the two slots below and the two marks on each
            // entry.
            team.teamCharacters = new CharacterSelectData[2];
            team.panel = Make.Ui("TeamPanel", root.transform);
            Transform p = team.panel.transform;

            // The slots use indices 0 and 1 and sit at x = -150 and x = 150.
            team.teamSlots = new[] { Slot("Team1", p, 0, -150f), Slot("Team2", p, 1, 150f) };
            team.selectedSlotOutline = Make.Image("Outline", p, Make.Sprite("outline")).rectTransform;

            team.scrollView = OverworldScene.ScrollView("TeamScroll", p);
            TeamSelectContent entry = OverworldScene.Entry<TeamSelectContent>(team.scrollView);
            Transform e = entry.transform;
            entry.portrait = Make.Image("Portrait", e);
            entry.triangleIcon = Make.Image("Type", e);
            entry.border = Make.Image("Border", e);
            entry.entryBG = Make.Image("BG", e);
            entry.lockObject = Make.Image("Lock", e, Make.Sprite("lock")).gameObject;
            entry.selectButton = Make.Button("Select", e, entry.SelectCharacter);
            // The select button starts inactive on the template, so every copy starts without it.
            entry.selectButton.gameObject.SetActive(false);
            entry.selectedIdentifiers = new[] { Make.Image("Mark1", e, Make.Sprite("slot 1")).gameObject, Make.Image("Mark2", e, Make.Sprite("slot 2")).gameObject };
            Make.Button("PrevTeam", p, team.scrollView.Previous);
            Make.Button("NextTeam", p, team.scrollView.Next);

            Make.Button("TeamPlay", p, team.Play);
            GameObject panel = team.panel;
            Make.Button("TeamBack", p, () => panel.SetActive(false));
        }

        static TeamCharacterSlot Slot(string name, Transform parent, int index, float x)
        {
            Button button = Make.Button(name, parent, null);
            TeamCharacterSlot slot = button.gameObject.AddComponent<TeamCharacterSlot>();
            button.onClick.AddListener(slot.SetSelectingSlot);
            slot.slotIndex = index;
            slot.rectTransform = button.GetComponent<RectTransform>();
            // Every slot sits at y = 200. The x comes from the caller.
            slot.rectTransform.anchoredPosition = new Vector2(x, 200f);
            slot.image = Make.Image("Portrait", button.transform);
            return slot;
        }
    }
}
