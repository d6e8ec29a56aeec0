/*
 * Builds the overworld scene from code. Build creates the kept managers, then the per-scene
 * managers under one "Managers" object, then music, the stage-select object and one canvas that
 * each Add method fills with a screen. Each screen is a component whose fields are wired to child
 * objects made through Build (aliased Make). Panels, close buttons and list templates start
 * inactive through Hidden. The chapter and stage lists get a full pool through Layout, and
 * ScrollView, Entry and Canvas are public so StageScreenScene reuses them.
 */
using System.Collections.Generic;
using System.Linq;
using CatsUI;
using CharacterScreen;
using StageScreen;
using UnityEngine;
using UnityEngine.UI;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// "Over World": the hub menu, the chapter / stage / difficulty screen, the character screen,
    /// both shops, the loot jar reveal, daily quests and cats. The map with its stage pins, stage
    /// info and team select come with "Stage Screen", which StageSelectMenu loads additively.
    /// </summary>
    public static class OverworldScene
    {
        public static void Build(GameAssets assets)
        {
            // The kept managers go first, each on its own root object, so they are not children of
            // the "Managers" object made on the next line.
            Managers.AddKept(assets);
            Transform managers = Make.Object("Managers").transform;
            Managers.Add(assets, managers);
            // CharacterManager is added here rather than in Managers.Add, so only this scene gets
            // it under "Managers".
            Make.Object("Characters", managers).AddComponent<CharacterManager>().characters = assets.characters;

            Make.Music("overworld theme", 60f);

            Make.Object("Stage Select").AddComponent<StageSelectMenu>();

            // Children of one canvas render in sibling order, with later ones drawn over earlier
            // ones. The stage screen is added first, so every later screen sits above it, and the
            // loot jar, added last, sits above all of them.
            Transform canvas = Canvas();
            AddStageScreen(assets, canvas);
            AddHub(canvas);
            AddCharacterScreen(assets, canvas);
            AddShop(assets, canvas);
            AddPremiumShop(assets, canvas);
            AddDailyQuests(canvas);
            AddCats(canvas);
            AddLootJar(canvas);
            Make.Object("FPS").AddComponent<FPSDisplay>();
        }

        /// <summary>
        /// A screen-space canvas: it fills the screen, its centre at the screen's centre.
        /// </summary>
        public static Transform Canvas()
        {
            GameObject canvas = Make.Ui("Canvas", null);
            canvas.AddComponent<Canvas>();
            // This centres the canvas on the screen in pixels. For example, a 1920 by 1080 screen
            // puts it at (960, 540).
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
            return canvas.transform;
        }

        static void AddHub(Transform canvas)
        {
            GameObject hub = Make.Ui("Menu", canvas);
            Transform t = hub.transform;
            // The hub's show and close buttons call methods on this menu, so it has to exist
            // before any of them is made.
            OverworldMenu menu = hub.AddComponent<OverworldMenu>();
            menu.coinText = Make.Text("Coins", t);
            menu.gemText = Make.Text("Gems", t);
            Text stars = Make.Text("Stars", t);
            // The stars display goes on the text's own object and is handed that same text to
            // write into.
            stars.gameObject.AddComponent<StarsOverworldDisplay>().textStarsCount = stars;

            GameObject energyBar = Make.Ui("EnergyBar", t);
            EnergySystemMenu energy = energyBar.AddComponent<EnergySystemMenu>();
            energy.energyText = Make.Text("Energy", energyBar.transform);
            // The regen countdown text is made inside this panel, so the menu can hide the
            // countdown as a whole by hiding the panel.
            energy.countdownPanel = Make.Ui("Regen", energyBar.transform);
            energy.regenCountdownText = Make.Text("Time", energy.countdownPanel.transform);

            menu.buttonShowCharacterScreen = Make.Button("Chars", t, menu.ShowCharacterScreen).gameObject;
            // Each close button starts inactive while its show button starts active. The menu
            // receives both objects in its fields.
            menu.buttonCloseCharacterScreen = Hidden(Make.Button("CloseChars", t, menu.CloseCharacterScreen).gameObject);
            menu.buttonShowPremiumShop = Make.Button("Premium", t, menu.ShowPremiumShop).gameObject;
            menu.buttonClosePremiumShop = Hidden(Make.Button("ClosePremium", t, menu.ClosePremiumShop).gameObject);
            menu.buttonShowShop = Make.Button("Shop", t, menu.ShowShop).gameObject;
            menu.buttonCloseShop = Hidden(Make.Button("CloseShop", t, menu.CloseShop).gameObject);
            menu.buttonShowDailyQuest = Make.Button("Quests", t, menu.ShowDailyQuest).gameObject;
            menu.buttonCloseDailyQuest = Hidden(Make.Button("CloseQuests", t, menu.CloseDailyQuest).gameObject);
            // The lock image is a child of the quests button, so it moves and hides with that
            // button.
            menu.dailyQuestLock = Make.Image("Lock", menu.buttonShowDailyQuest.transform, Make.Sprite("lock")).gameObject;
            menu.buttonShowCatScreen = Make.Button("Cats", t, menu.ShowCatsScreen).gameObject;
            menu.buttonCloseCatScreen = Hidden(Make.Button("CloseCats", t, menu.CloseCatsScreen).gameObject);

            // The button is made with no action because its handler lives on a ResetButton that
            // must first be added to this same object. The listener is attached on the next line
            // but one.
            Button reset = Make.Button("Reset", t, null);
            ResetButton resetButton = reset.gameObject.AddComponent<ResetButton>();
            reset.onClick.AddListener(resetButton.ResetClick);
            GameObject resetPanel = Hidden(Make.Ui("ResetPanel", t));
            resetButton.resetPanel = resetPanel;
            Make.Text("Question", resetPanel.transform, "DELETE ALL PROGRESS?");
            Make.Button("Confirm", resetPanel.transform, resetButton.ConfirmReset);
            // The lambda captures the local panel, so Cancel only hides the panel and calls
            // nothing on ResetButton.
            Make.Button("Cancel", resetPanel.transform, () => resetPanel.SetActive(false));

            GameObject tip = Make.Ui("Tip", t);
            Make.Text("Text", tip.transform, "DRAG THE MAP TO LOOK AROUND");
            // The Disabler goes on the tip object itself, and the Dismiss button calls its
            // Disable.
            Make.Button("Dismiss", tip.transform, tip.AddComponent<Disabler>().Disable);
        }

        static void AddStageScreen(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("Stages", canvas);
            StageScreenMenu screen = root.AddComponent<StageScreenMenu>();
            screen.chapters = assets.chapters;
            // This is an opaque mid grey (0.5 on each channel, alpha 1).
            screen.noEnergyColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            screen.chaptersPanel = Make.Ui("StagesPanel", root.transform);
            Transform panel = screen.chaptersPanel.transform;

            GameObject chapters = Make.Ui("Chapters", panel);
            ChapterButtonsMenu chapterMenu = chapters.AddComponent<ChapterButtonsMenu>();
            chapterMenu.panel = chapters;
            // The menu gets an empty array here, so it starts with no chapters named for
            // auto-initialising.
            chapterMenu.autoInitializeChapter = new ChapterInfo[0];
            // The pool gets one entry per chapter, named from its number, for example "Chapter2".
            // The Select is lazy, so these buttons are built only when Layout calls ToList, after
            // the layout component is already on the holder.
            chapterMenu.rectContentLayout = Layout(chapters, assets.chapters.Select(c => ChapterEntry("Chapter" + c.chapterNumber, chapters.transform, true)));
            screen.chapterButtonsMenu = chapterMenu;

            GameObject list = Hidden(Make.Ui("StageList", panel));
            StageButtonsMenu stageMenu = list.AddComponent<StageButtonsMenu>();
            stageMenu.panel = list;
            // This header is built with selectable set to false, so it has no click listener and
            // only displays the chosen chapter.
            stageMenu.selectedChapterButton = ChapterEntry("ChapterHeader", list.transform, false);
            GameObject listContent = Make.Ui("List", list.transform);
            // The pool is sized to the longest chapter, so any chapter's stages fit. For example,
            // chapters of 3 and 5 stages give Stage1 through Stage5. Max throws
            // InvalidOperationException if assets.chapters is empty.
            int stageCount = assets.chapters.Max(c => c.stages.Length);
            stageMenu.rectContentLayout = Layout(listContent, Enumerable.Range(1, stageCount).Select(i => StageEntry("Stage" + i, listContent.transform, true)));
            // Back swaps the two panels by hand: it hides the stage list and shows the chapter
            // list again.
            Make.Button("Back", list.transform, () => { list.SetActive(false); chapters.SetActive(true); });
            screen.stageButtonsMenu = stageMenu;

            GameObject difficulty = Hidden(Make.Ui("Difficulty", panel));
            Transform d = difficulty.transform;
            StageDifficultyMenu difficultyMenu = difficulty.AddComponent<StageDifficultyMenu>();
            difficultyMenu.panel = difficulty;
            difficultyMenu.selectedChapterButton = ChapterEntry("ChapterHeader", d, false);
            difficultyMenu.selectedStageButton = StageEntry("StageHeader", d, false);
            difficultyMenu.recommendedTypeImage = Make.Image("Recommended", d);
            // The three buttons sit in a row at x = -200, 0 and 200, all at y = -100.
            difficultyMenu.easyButton = DifficultyEntry("Easy", difficultyMenu, StageInfo.Difficulty.EASY, -200f);
            difficultyMenu.mediumButton = DifficultyEntry("Medium", difficultyMenu, StageInfo.Difficulty.MEDIUM, 0f);
            difficultyMenu.hardButton = DifficultyEntry("Hard", difficultyMenu, StageInfo.Difficulty.HARD, 200f);
            difficultyMenu.highlightRect = Make.Image("Highlight", d, Make.Sprite("highlight")).rectTransform;

            CharacterSelectionMenu characterMenu = Preview("Character", d);
            characterMenu.buttonNext = Make.Button("Next", characterMenu.transform, characterMenu.NextCharacter);
            characterMenu.buttonPrevious = Make.Button("Prev", characterMenu.transform, characterMenu.PreviousCharacter);
            characterMenu.textName = Make.Text("Name", characterMenu.transform);
            characterMenu.textLevel = Make.Text("Level", characterMenu.transform);
            difficultyMenu.characterSelectionMenu = characterMenu;
            // Play is stored on the stage screen, but it calls the difficulty menu's Play.
            screen.btnPlay = Make.Button("Play", d, difficultyMenu.Play);
            Make.Button("Back", d, () => difficulty.SetActive(false));
            screen.stageDifficultyMenu = difficultyMenu;

            // The notice starts hidden and is a child of the stage screen's root, not of the
            // stages panel. Its TimedDestroyer has a 2-second time to live and targets the notice
            // itself.
            GameObject notif = Hidden(Make.Ui("NoEnergy", root.transform));
            Make.Text("Text", notif.transform, "NOT ENOUGH ENERGY");
            TimedDestroyer destroyer = notif.AddComponent<TimedDestroyer>();
            destroyer.timeToLive = 2f;
            destroyer.targetGameObject = notif;
            screen.noEnergyNotif = notif;
        }

        /// <summary>
        /// A layout whose pool already holds one object per entry (inactive until it shows them),
        /// so each keeps its own name.
        /// </summary>
        static RectContentLayout Layout(GameObject holder, IEnumerable<Component> pool)
        {
            // layout.objects[0] is read below, so an empty pool throws ArgumentOutOfRangeException
            // here.
            RectContentLayout layout = holder.AddComponent<RectContentLayout>();
            layout.rectT = holder.GetComponent<RectTransform>();
            layout.objectSpacing = 10f;
            // ToList is what runs the caller's lazy Select, so the entries are created at this
            // point, in pool order.
            layout.objects = pool.Select(c => c.GetComponent<RectTransform>()).ToList();
            layout.objects.ForEach(item => item.gameObject.SetActive(false));
            // The first pool object doubles as the layout's prefab. No separate template object is
            // made.
            layout.prefabObject = layout.objects[0];
            return layout;
        }

        static ChapterButton ChapterEntry(string name, Transform parent, bool selectable)
        {
            Button button = Make.Button(name, parent, null);
            Transform t = button.transform;
            ChapterButton chapter = button.gameObject.AddComponent<ChapterButton>();
            // Header copies pass false and get no listener, so a tap on them does nothing through
            // ChapterButton.
            if (selectable)
            {
                button.onClick.AddListener(chapter.OnClick);
            }
            chapter.rectT = button.GetComponent<RectTransform>();
            chapter.chapterName = Make.Text("Name", t);
            chapter.chapterBG = Make.Image("BG", t);
            chapter.chapterStarsInfo = Make.Text("StarsInfo", t);
            chapter.lockTint = Make.Image("Lock", t, Make.Sprite("lock")).gameObject;
            return chapter;
        }

        static StageScreen.StageButton StageEntry(string name, Transform parent, bool selectable)
        {
            // The button is made without an action so that the StageButton added to its own object
            // can be wired as the handler.
            Button button = Make.Button(name, parent, null);
            Transform t = button.transform;
            StageScreen.StageButton stage = button.gameObject.AddComponent<StageScreen.StageButton>();
            if (selectable)
            {
                button.onClick.AddListener(stage.OnClick);
            }
            stage.nameText = Make.Text("Name", t);
            // There are exactly three star images, in order Star1 to Star3.
            stage.stars = new[] { Make.Image("Star1", t, Make.Sprite("star")), Make.Image("Star2", t, Make.Sprite("star")), Make.Image("Star3", t, Make.Sprite("star")) };
            stage.rewardItemIcon = Make.Image("Reward", t);
            stage.autoLootButton = Make.Button("Loot", t, stage.AutoLoot);
            // The cooldown image is a child of the loot button, so it moves with the button and
            // hides with it.
            stage.cooldownImage = Make.Image("Cooldown", stage.autoLootButton.transform, Make.Sprite("cooldown"));
            return stage;
        }

        static Button DifficultyEntry(string name, StageDifficultyMenu menu, StageInfo.Difficulty difficulty, float x)
        {
            Button button = Make.Button(name, menu.transform, null);
            // The caller's x sets the column, and y is fixed at -100 for every difficulty button.
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, -100f);
            StageScreen.StageDifficultyButton entry = button.gameObject.AddComponent<StageScreen.StageDifficultyButton>();
            entry.stageDifficultyMenu = menu;
            entry.difficulty = difficulty;
            // The click goes to the entry, which already knows its menu and difficulty from the
            // two fields set above.
            button.onClick.AddListener(entry.OnClick);
            return button;
        }

        /// <summary>
        /// Where CharacterSelectionMenu shows the chosen character's package.
        /// </summary>
        static CharacterSelectionMenu Preview(string name, Transform parent)
        {
            CharacterSelectionMenu menu = Make.Ui(name, parent).AddComponent<CharacterSelectionMenu>();
            // The menu starts with an empty package array.
            menu.playerPackages = new PlayerPackage[0];
            // The preview is placed at this "Spot" child of the menu object.
            menu.targetPosition = Make.Ui("Spot", menu.transform).transform;
            return menu;
        }

        static void AddCharacterScreen(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("CharScreen", canvas);
            CharacterScreenManager screen = root.AddComponent<CharacterScreenManager>();
            // The screen receives all four cost curves and the character data straight from the
            // assets.
            screen.levelUpCostGrowthCurve = assets.levelUpCost;
            screen.capUpCostGrowthCurve = assets.capUpCost;
            screen.tansanCostCurve = assets.tansanCost;
            screen.orbCostCurve = assets.orbCost;
            screen.charactersData = assets.characters;
            screen.hidesOnStart = true;
            screen.panel = Make.Ui("CharPanel", root.transform);
            Transform p = screen.panel.transform;

            screen.scrollView = ScrollView("CharScroll", p);
            // Entry makes the inactive template inside the scroll view's content. The fields set
            // next are children of that template, so they are copied with it.
            CharacterContent entry = Entry<CharacterContent>(screen.scrollView);
            entry.portrait = Make.Image("Portrait", entry.transform);
            entry.triangleIcon = Make.Image("Type", entry.transform);
            entry.border = Make.Image("Border", entry.transform);
            entry.entryBG = Make.Image("BG", entry.transform);
            entry.lockObject = Make.Image("Lock", entry.transform, Make.Sprite("lock")).gameObject;
            // Prev and Next call the scroll view directly, not the screen.
            Make.Button("PrevChar", p, screen.scrollView.Previous);
            Make.Button("NextChar", p, screen.scrollView.Next);

            screen.characterNameText = Make.Text("CharName", p);
            screen.levelText = Make.Text("CharLevel", p);
            screen.characterTriangleType = Make.Image("Type", p);
            screen.hpStatsText = Make.Text("Hp", p);
            screen.atkStatsText = Make.Text("Atk", p);
            // The count and fill bar are written straight into the screen's fields through the out
            // parameters. Only the icon is returned and assigned.
            screen.tansanIcon = Cost("Tansan", p, out screen.tansanCount, out screen.tansanFillBar);
            screen.orbIcon = Cost("Orbs", p, out screen.orbCount, out screen.orbFillBar);
            screen.unlockTansanIcon = Cost("UnlockTansan", p, out screen.unlockTansanCount, out screen.unlockTansanFillBar);
            screen.buttonLevelUp = Make.Button("LevelUp", p, screen.LevelUp);
            screen.levelUpCostText = Make.Text("Cost", screen.buttonLevelUp.transform);
            screen.buttonCapUp = Make.Button("CapUp", p, screen.CapUp);
            screen.capUpCostText = Make.Text("Cost", screen.buttonCapUp.transform);
            screen.buttonUnlock = Make.Button("Unlock", p, screen.Unlock);
            screen.unlockCostText = Make.Text("Cost", screen.buttonUnlock.transform);

            Button notifButton = Make.Button("Notif", p, null);
            Notif notif = notifButton.gameObject.AddComponent<Notif>();
            // The Animator goes on the notice's own button object, so the Notif, the screen and
            // the clips all act on that one object.
            notif.notifAnimator = notifButton.gameObject.AddComponent<Animator>();
            // A tap on the notice calls Notif.Hide.
            notifButton.onClick.AddListener(notif.Hide);
            screen.notifAnimator = notif.notifAnimator;
            screen.notifText = Make.Text("Text", notifButton.transform);
            // The notice's text shows while "visible" is on.
            AnimationClip hidden = Make.Clip("notif hidden", 0f);
            hidden.SetActive("Text", false);
            AnimationClip shown = Make.Clip("notif shown", 0.3f);
            shown.SetActive("Text", true);
            RuntimeAnimatorController notifController = new RuntimeAnimatorController { name = "Notif", entryClip = hidden };
            notifController.AddBoolState("visible", shown);
            notif.notifAnimator.runtimeAnimatorController = notifController;

            // The effect starts hidden. Its TimedDestroyer has a 1-second time to live and targets
            // the effect itself.
            GameObject effect = Hidden(Make.Image("LevelUpFx", p, Make.Sprite("level up")).gameObject);
            TimedDestroyer destroyer = effect.AddComponent<TimedDestroyer>();
            destroyer.timeToLive = 1f;
            destroyer.targetGameObject = effect;
            screen.levelUpEffect = effect;
            screen.levelUpAudioData = new ClipVolumeData { audioClip = Make.Sound("level up", 1f) };
            // The character screen gets its own preview, separate from the one the difficulty
            // panel uses.
            screen.characterSelectionMenu = Preview("Preview", p);
        }

        /// <summary>
        /// An item requirement: icon, "owned/required" text and fill bar.
        /// </summary>
        static Image Cost(string name, Transform parent, out Text count, out Image fill)
        {
            Image icon = Make.Image(name, parent);
            count = Make.Text("Count", icon.transform);
            // The fill bar is a child of the icon, alongside the count text.
            fill = Make.Image("Fill", icon.transform, Make.Sprite("bar"));
            return icon;
        }

        /// <summary>
        /// A horizontal ScalingScrollView: entries sit along its content, entry i centred when the
        /// content is at x = -i * (entry width + spacing).
        /// </summary>
        public static ScalingScrollView ScrollView(string name, Transform parent)
        {
            GameObject view = Make.Ui(name, parent);
            RectTransform viewRect = view.GetComponent<RectTransform>();
            // The visible area is 900 by 320.
            viewRect.sizeDelta = new Vector2(900f, 320f);
            ScrollRect scrollRect = view.AddComponent<ScrollRect>();
            ScalingScrollView scrollView = view.AddComponent<ScalingScrollView>();
            RectTransform content = Make.Ui("Content", view.transform).GetComponent<RectTransform>();
            // Anchors and pivot sit at the left middle, so the content's x position is measured
            // from the view's left edge. This is the x the ScrollView summary uses.
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 0.5f);
            scrollRect.content = content;
            // Vertical scrolling is turned off and the horizontal setting is left alone, so the
            // content scrolls along x only.
            scrollRect.vertical = false;
            scrollView.contentView = viewRect;
            scrollView.content = content;
            scrollView.lerpSpeed = 0.25f;
            return scrollView;
        }

        /// <summary>
        /// The scroll view's entry template (inactive, in its content); a tap centres the entry.
        /// </summary>
        public static T Entry<T>(ScalingScrollView scrollView) where T : ScalingContent
        {
            Button button = Make.Button("Entry", scrollView.content, null);
            T entry = button.gameObject.AddComponent<T>();
            // The button is made without an action because OnClick belongs to T, which can only be
            // added to this object after the button exists.
            button.onClick.AddListener(entry.OnClick);
            entry.container = scrollView;
            entry.rectTransform = button.GetComponent<RectTransform>();
            // The anchors match the content's left-middle anchors, so an entry's x is measured
            // from the content's left edge.
            entry.rectTransform.anchorMin = entry.rectTransform.anchorMax = new Vector2(0f, 0.5f);
            entry.rectTransform.sizeDelta = new Vector2(200f, 300f);
            // The template stays inactive. The scroll view is given it as prefabEntry to copy
            // from.
            button.gameObject.SetActive(false);
            scrollView.prefabEntry = entry;
            return entry;
        }

        static void AddShop(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("ShopMenu", canvas);
            // Shop holds the item data, and ShopMenu, on the same root, shows it.
            root.AddComponent<Shop>().allItems = assets.shopItems;
            ShopMenu menu = root.AddComponent<ShopMenu>();
            menu.hidesOnStart = true;
            menu.entries = new ShopEntry[0];
            menu.panel = Make.Ui("ShopPanel", root.transform);
            menu.countdownText = Make.Text("Timer", menu.panel.transform);
            menu.contentRectTransform = Make.Ui("ShopList", menu.panel.transform).GetComponent<RectTransform>();

            // This is the hidden template row inside the list. The menu gets it as entryPrefab and
            // starts with an empty entries array.
            GameObject item = Hidden(Make.Ui("Item", menu.contentRectTransform));
            Transform t = item.transform;
            ShopEntry entry = item.AddComponent<ShopEntry>();
            entry.rectTransform = item.GetComponent<RectTransform>();
            entry.itemNameText = Make.Text("Name", t);
            entry.itemIcon = Make.Image("Icon", t);
            entry.purchaseCostText = Make.Text("Price", t);
            entry.purchaseCostIcon = Make.Image("PriceIcon", t);
            entry.purchaseFillImage = Make.Image("Fill", t, Make.Sprite("bar"));
            entry.purchaseCountText = Make.Text("Count", t);
            entry.buyButton = Make.Button("Buy", t, entry.Buy);
            entry.restockButton = Make.Button("Restock", t, entry.Restock);
            menu.entryPrefab = entry;
        }

        static void AddPremiumShop(GameAssets assets, Transform canvas)
        {
            GameObject root = Make.Ui("PremiumShop", canvas);
            PremiumShop shop = root.AddComponent<PremiumShop>();
            shop.gemPouches = assets.gemPouches;
            shop.goldPouches = assets.goldPouches;
            PremiumShopMenu menu = root.AddComponent<PremiumShopMenu>();
            menu.hidesOnStart = true;
            menu.panel = Make.Ui("PremiumPanel", root.transform);

            PremiumShopSection pouches = Make.Ui("Pouches", menu.panel.transform).AddComponent<PremiumShopSection>();
            // Only the first gem pouch and the first gold pouch get an entry, so each of those
            // asset arrays needs at least one element.
            pouches.entries = new[]
            {
                Offer<PremiumShopEntry>("GemPouch", pouches.transform, assets.gemPouches[0], "Buy"),
                Offer<PremiumShopEntry>("GoldPouch", pouches.transform, assets.goldPouches[0], "Buy"),
                Offer<PremiumShopEntry>("GemPack", pouches.transform, assets.cashItem, "Buy")
            };

            PremiumShopSection free = Make.Ui("Free", menu.panel.transform).AddComponent<PremiumShopSection>();
            DailyLootJarEntry jar = Offer<DailyLootJarEntry>("DailyJar", free.transform, assets.dailyJar, "Claim");
            // Offer leaves the name text empty. Only the jar has its name filled in here, from its
            // item's inventory name.
            jar.productNameText.text = assets.dailyJar.item.inventoryItem.name;
            jar.countdownGameObject = Make.Ui("Countdown", jar.transform);
            jar.countdownText = Make.Text("Time", jar.countdownGameObject.transform);
            free.entries = new PremiumShopEntry[] { jar };
            menu.sections = new[] { pouches, free };
        }

        static T Offer<T>(string name, Transform parent, PremiumShopItem item, string buy) where T : PremiumShopEntry
        {
            T entry = Make.Ui(name, parent).AddComponent<T>();
            entry.itemStock = item;
            entry.productNameText = Make.Text("Name", entry.transform);
            ItemAmountPair cost = item.purchaseCost;
            // The label is fixed when built. A cash item shows "$0.99", a zero cost shows "FREE",
            // and otherwise it shows the amount and item name, so 50 of an item named Gems reads
            // "50 Gems".
            Make.Text("Price", entry.transform, item.isCashItem ? "$0.99" : cost.amount == 0 ? "FREE" : cost.amount + " " + cost.inventoryItem.name);
            Make.Button(buy, entry.transform, entry.Buy);
            return entry;
        }

        static void AddDailyQuests(Transform canvas)
        {
            GameObject root = Make.Ui("DailyQuests", canvas);
            DailyQuestMenu menu = root.AddComponent<DailyQuestMenu>();
            // The field name differs from the other screens, which use hidesOnStart.
            menu.hideOnStart = true;
            menu.questEntries = new QuestUI[0];
            menu.panel = Make.Ui("QuestPanel", root.transform);
            menu.contentRectTransform = Make.Ui("QuestList", menu.panel.transform).GetComponent<RectTransform>();

            // This is the hidden template row inside the list that the menu receives as
            // questUIEntry.
            GameObject quest = Hidden(Make.Ui("Quest", menu.contentRectTransform));
            Transform t = quest.transform;
            QuestUI entry = quest.AddComponent<QuestUI>();
            entry.rectTransform = quest.GetComponent<RectTransform>();
            entry.infoText = Make.Text("Info", t);
            entry.progressText = Make.Text("Progress", t);
            entry.fillImage = Make.Image("Fill", t, Make.Sprite("bar"));
            entry.rewardIcon = Make.Image("Reward", t);
            entry.rewardQuantityText = Make.Text("Amount", t);
            entry.claimButton = Make.Button("Claim", t, entry.Claim).gameObject;
            entry.claimedCover = Make.Image("Claimed", t, Make.Sprite("claimed")).gameObject;
            menu.questUIEntry = entry;

            // Both controllers go on the panel and take the list's RectTransform as their
            // reference.
            menu.panel.AddComponent<ReferenceRectSizeController>().reference = menu.contentRectTransform;
            ScrollViewArrowIndicator more = menu.panel.AddComponent<ScrollViewArrowIndicator>();
            more.referenceContent = menu.contentRectTransform;
            more.displayObject = Make.Image("More", menu.panel.transform, Make.Sprite("arrow down")).gameObject;
            // The condition is GREATER_THAN with a value of 0. What value it compares is up to
            // ScrollViewArrowIndicator.
            more.conditionToShow = new Condition { conditionOperator = Condition.ConditionOperator.GREATER_THAN, value = 0f };
        }

        static void AddCats(Transform canvas)
        {
            GameObject root = Make.Ui("CatsMenu", canvas);
            CatsMenu menu = root.AddComponent<CatsMenu>();
            menu.autoHide = true;
            menu.panel = Make.Ui("CatsPanel", root.transform);
            Transform p = menu.panel.transform;

            Transform equipped = Make.Ui("Equipped", p).transform;
            // The three equipped slots have indices 0, 1 and 2, in order.
            menu.equipedCatSlots = new[] { CatSlot("Slot1", equipped, 0), CatSlot("Slot2", equipped, 1), CatSlot("Slot3", equipped, 2) };
            menu.listParent = Make.Ui("CatList", p).GetComponent<RectTransform>();
            // The list template gets slot index -1, outside the 0 to 2 range of the equipped
            // slots.
            menu.catSlotPrefab = CatSlot("Cat", menu.listParent, -1);
            Hidden(menu.catSlotPrefab.gameObject);

            // The options panel starts hidden. Its Close button hides it directly, with no call
            // through CatOptionsPanel.
            GameObject options = Hidden(Make.Ui("CatOptions", p));
            Transform o = options.transform;
            CatOptionsPanel panel = options.AddComponent<CatOptionsPanel>();
            panel.activeSprite = Make.Sprite("button on");
            panel.inactiveSprite = Make.Sprite("button off");
            panel.totalStatsText = Make.Text("Total", o);
            panel.nameText = Make.Text("Name", o);
            panel.levelText = Make.Text("Level", o);
            panel.statsText = Make.Text("Stats", o);
            panel.catIcon = Make.Image("Icon", o);
            panel.fishIcon = Make.Image("FishIcon", o);
            panel.fishFillImage = Make.Image("FishFill", o, Make.Sprite("bar"));
            panel.fishAmountText = Make.Text("FishAmount", o);
            panel.coinsRequiredText = Make.Text("Coins", o);
            panel.equipButton = Make.Button("Equip", o, panel.Equip);
            panel.unequipButton = Make.Button("Unequip", o, panel.Unequip);
            panel.unlockButton = Make.Button("Unlock", o, panel.Unlock);
            panel.levelUpButton = Make.Button("LevelUp", o, panel.LevelUp);
            Make.Button("Close", o, () => options.SetActive(false));
            menu.optionsPanel = panel;
        }

        /// <summary>
        /// The method shares its name with the type. Inside it, CatSlot as a type argument and in
        /// the declaration still means the component type.
        /// </summary>
        static CatSlot CatSlot(string name, Transform parent, int slotIndex)
        {
            GameObject go = Make.Ui(name, parent);
            Transform t = go.transform;
            CatSlot slot = go.AddComponent<CatSlot>();
            slot.slotIndex = slotIndex;
            slot.catNameText = Make.Text("Name", t);
            slot.catIcon = Make.Image("Icon", t);
            // The level text is a child of its own object, so the level can be hidden as a whole
            // through catLevelObject.
            slot.catLevelObject = Make.Ui("Level", t);
            slot.catLevelText = Make.Text("Value", slot.catLevelObject.transform);
            slot.statsText = Make.Text("Stats", t);
            slot.notification = Make.Image("Dot", t, Make.Sprite("dot")).gameObject;
            slot.equipedNotification = Make.Image("Equipped", t, Make.Sprite("equipped")).gameObject;
            slot.lockNotification = Make.Image("Lock", t, Make.Sprite("lock")).gameObject;
            slot.tint = Make.Image("Tint", t, Make.Sprite("tint")).gameObject;
            return slot;
        }

        static void AddLootJar(Transform canvas)
        {
            GameObject root = Make.Ui("LootJar", canvas);
            LootJarUI ui = root.AddComponent<LootJarUI>();
            // Both panels start hidden. Hit sits on the jar panel and calls the UI's HitJar.
            ui.jarBreakPanel = Hidden(Make.Ui("JarPanel", root.transform));
            ui.jarParent = Make.Ui("Jar", ui.jarBreakPanel.transform).transform;
            Make.Button("Hit", ui.jarBreakPanel.transform, ui.HitJar);
            ui.lootPanel = Hidden(Make.Ui("LootPanel", root.transform));
            ui.lootParent = Make.Ui("Loots", ui.lootPanel.transform).transform;
            // This is the hidden loot template under the loot parent, given to the UI as
            // lootUiPrefab.
            GameObject loot = Hidden(Make.Ui("Loot", ui.lootParent));
            ui.lootUiPrefab = loot.AddComponent<LootUi>();
            ui.lootUiPrefab.image = Make.Image("Icon", loot.transform);
            ui.lootUiPrefab.text = Make.Text("Amount", loot.transform);
            // The local copy lets the Ok lambda capture the panel object, not the UI component.
            GameObject lootPanel = ui.lootPanel;
            Make.Button("Ok", lootPanel.transform, () => lootPanel.SetActive(false));
        }

        /// <summary>
        /// It returns the same object, so it can wrap a creation call and still be assigned to a
        /// field.
        /// </summary>
        static GameObject Hidden(GameObject gameObject)
        {
            gameObject.SetActive(false);
            return gameObject;
        }
    }
}
