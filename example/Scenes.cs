/*
 * Builds every scene of the build in code from the game's own components. Register gives Host one
 * builder per scene name. Splash, MainMenu and LoadScreen each build a whole scene, while
 * LevelFrame builds the part all levels share and returns it as LevelParts for the level builders
 * to add logic to. Each scene builder creates its own EventSystem and Camera, and Prefabs makes
 * templates through Host.Prefab that components receive as fields. Many links are made by method
 * or field name strings, through AddPersistentListener, Trigger and Ui.Set, so renaming those
 * members breaks the wiring without a compile error.
 */
using lannebex.domain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The objects of one level's frame, for a level logic to be set on.</summary>
    public sealed class LevelParts
    {
        /// <summary>
        /// LevelFrame sets every one of these fields before it returns; Logic&lt;T&gt;,
        /// HintTutorial and the level builders read them afterwards.
        /// </summary>
        public GameObject LevelCanvas, Background, Items, GameController, GuiPanel, TextPanel, Hint, Timer;
        public GameObject PhotoHintBG, Black, ZoomInfoPanel, EndDialog, DialogCanvas, SuggestDialog, Shop, ActivityIndicator;
        public Text Score, Multi, Scope;
        public Image TimerBar;
        public GameButtonsPanel Buttons;
    }

    /// <summary>
    /// The scenes of the build, made in code with the game's own classes as the scene files would
    /// hold them: 0 the splash with the persistent app object, 1 the level map, 2..14 the levels
    /// Level0..Level12, 15 the load screen (its own index means "after the last level").
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Level0's pictures: the first visit's set, the second visit's set, then two more.</summary>
        public static readonly string[] FirstSet = { "Umbrella", "Lantern", "Teapot", "Coin", "Coin" };
        public static readonly string[] SecondSet = { "Compass", "Feather", "Anchor", "Candle", "Bottle" };
        /// <summary>
        /// Others come after SecondSet in every hidden-object level but go into neither
        /// firstElements nor secondElements.
        /// </summary>
        public static readonly string[] Others = { "Violin", "Hammer" };

        /// <summary>
        /// Adds sixteen scenes in the order the class summary numbers them: Premenu, MainMenu,
        /// Level0..Level12, LoadScreen.
        /// </summary>
        public static void Register()
        {
            Host.AddScene("Premenu", Splash);
            Host.AddScene("MainMenu", MainMenu);
            for (int n = 0; n < LevelCount; n++)
            {
                // The copy is needed because the lambda would otherwise capture the single loop
                // variable n, which is 13 after the loop; every level would then build Level(13),
                // a differences level since 13 % 5 = 3.
                int level = n;
                Host.AddScene("Level" + n, () => Level(level));
            }
            Host.AddScene("LoadScreen", LoadScreen);
        }

        // ------------------------------------------------------------ 0: splash

        public static void Splash()
        {
            // App holds the app-wide components; its five audio children are made first so
            // AudioManager can take them.
            GameObject app = new GameObject("App");
            GameObject audio = Ui.Node("Audio", app);
            AudioSource[] sources = new AudioSource[5];
            // names and sources share an index, and the AudioManager assignments below pick by it:
            // 0 Background, 1 Menu, 2 MenuButton, 3 Hint, 4 Penalty. Reordering one array without
            // the other mixes up the sources.
            string[] names = { "Background", "Menu", "MenuButton", "Hint", "Penalty" };
            for (int i = 0; i < sources.Length; i++) sources[i] = Ui.Node(names[i], audio).AddComponent<AudioSource>();

            AppController controller = app.AddComponent<AppController>();
            controller.subPlatform = AndroidSubPlatform.GooglePlay;
            // The controller gets templates from Prefabs; the hint bonus panel here is built with
            // both flags off.
            controller.RateDialogPrefab = Prefabs.RateDialog();
            controller.DialogPrefab = Prefabs.Dialog();
            controller.hintBonusPanelPrefab = Prefabs.HintBonusPanel();
            GUIParameters gui = app.AddComponent<GUIParameters>();
            gui.GuiNativeSize = new Vector2(1280f, 134f);
            app.AddComponent<TAGsManager>();
            app.AddComponent<HdoPurchasing>();
            AudioManager audioManager = app.AddComponent<AudioManager>();
            audioManager.BackgroundSource = sources[0];
            audioManager.MenuSource = sources[1];
            audioManager.MenuButonSource = sources[2];
            audioManager.HintSource = sources[3];
            audioManager.PenaltySource = sources[4];
            app.AddComponent<ADsManager>();
            app.AddComponent<LanguageController>();

            // UnityMainThreadDispatcher sits on its own root object, outside App.
            new GameObject("MainThreadExecutor").AddComponent<UnityMainThreadDispatcher>();
            EventSystem();
            GameObject dialogCanvas = Ui.Canvas("DialogCanvas");

            GameObject canvas = Ui.Canvas("PremenuCanvas");
            Image background = Ui.Picture("FrontBackground", canvas);
            background.color = Color.black;
            Image front = Ui.Picture("FrontImage", canvas, Ui.Sprite("Cover", 640, 360));
            // The front picture starts fully transparent over the opaque black background;
            // Program's look skips images whose alpha is zero.
            front.color = new Color(1f, 1f, 1f, 0f);
            Text story = Ui.Label("StoryText", canvas, string.Empty);
            GameObject indicator = Ui.Node("ActivityIndicator", canvas, active: false);

            // The cross-promo dialog sits on the dialog canvas and starts inactive; its image and
            // close buttons call CrossPromoManager, which gets the five sprites Promo0..Promo4.
            GameObject promo = Ui.Node("CrossPromoDialog", dialogCanvas, active: false);
            GameObject promoPanel = Ui.Node("Panel", promo);
            CrossPromoManager crossPromo = promo.AddComponent<CrossPromoManager>();
            promo.AddComponent<PanelFadeAnimationScript>();
            crossPromo.promoImage = Ui.Button("PromoImage", promoPanel, crossPromo, "PressPromoButton").gameObject;
            crossPromo.promoGraphics = Sprites("Promo", 5);
            Ui.Button("ClosePromo", promoPanel, crossPromo, "PressCloseButton");

            // PremenuManager lives on the camera object and gets the splash objects made above,
            // which must exist before they are assigned here.
            GameObject camera = Camera();
            PremenuManager premenu = camera.AddComponent<PremenuManager>();
            premenu.activityIndicator = indicator;
            premenu.frontImage = front.gameObject;
            premenu.frontBackground = background.gameObject;
            premenu.storyText = story;
            premenu.crossPromoPanel = promo;
        }

        // ------------------------------------------------------------ 1: level map

        public static void MainMenu()
        {
            // The map has its own event system, camera and a dialog canvas that holds the shop.
            EventSystem();
            Camera();
            GameObject canvas = Ui.Canvas("MenuCanvas");
            GameObject dialogCanvas = Ui.Canvas("DialogCanvas");
            GameObject shop = Shop(dialogCanvas);

            // The view gets a horizontal scrollbar 240 below its centre, and the level buttons go
            // into the Content child, which is the same size as the view.
            GameObject scrollView = Ui.Node("SelectLevelScrollView", canvas, 0f, 0f, 1200f, 500f);
            ScrollRect scroll = scrollView.AddComponent<ScrollRect>();
            scroll.horizontalScrollbar = Ui.Node("Scrollbar", scrollView, 0f, -240f).AddComponent<Scrollbar>();
            GameObject content = Ui.Node("Content", scrollView, 0f, 0f, 1200f, 500f);
            GameObject indicator = Ui.Node("ActivityIndicator", canvas, active: false);
            // One button per level, Level0Button to Level12Button, 90 apart from x = -540 to x =
            // 540; each has its own SelectLevel wired to OpenSelectedLevel, and all share one
            // activity indicator.
            for (int i = 0; i < LevelCount; i++)
            {
                GameObject button = Ui.Node("Level" + i + "Button", content, -540f + 90f * i, 0f, 80f, 80f);
                button.AddComponent<Image>();
                button.AddComponent<AudioSource>();
                SelectLevel select = button.AddComponent<SelectLevel>();
                button.AddComponent<Button>().onClick.AddPersistentListener(select, "OpenSelectedLevel");
                select.whiteBackground = Ui.Picture("WhiteBackground", button).gameObject;
                select.lockImage = Ui.Picture("Lock", button, Ui.Sprite("Lock")).gameObject;
                select.starsImage = Ui.Picture("Stars", button).gameObject;
                select.activityIndicator = indicator;
                // Each SelectLevel gets the three star sprites and the lock and stars pictures
                // made on its own button.
                select.oneStar = Ui.Sprite("OneStar");
                select.twoStar = Ui.Sprite("TwoStars");
                select.threeStar = Ui.Sprite("ThreeStars");
            }

            GameObject menu = Ui.Node("MenuButtons", canvas, 0f, -300f);
            menu.AddComponent<AudioSource>();
            MenuButtons buttons = menu.AddComponent<MenuButtons>();
            // The logo keeps a default sprite plus the _en and _de sprites that
            // LocalizeImagesScript holds.
            LocalizeImagesScript logo = Ui.Picture("Logo", canvas, Ui.Sprite("Logo", 400, 120), 0f, 280f).gameObject.AddComponent<LocalizeImagesScript>();
            logo.translatedSprite_en = Ui.Sprite("Logo-en", 400, 120);
            logo.translatedSprite_de = Ui.Sprite("Logo-de", 400, 120);
            // The options box starts inactive on the dialog canvas; its BackButton passes the box
            // to MenuButtons.BackButton and shows the localized alert_ok label.
            GameObject options = Ui.Node("OptionsBox", dialogCanvas, active: false);
            options.AddComponent<PanelFadeAnimationScript>();
            Ui.Picture("Background", options);
            Slider("SoundSlider", options, 60f);
            Slider("MusicSlider", options, -60f);
            Localized(Ui.Button("BackButton", options, buttons, "BackButton", options, 0f, -150f), "alert_ok");

            // ShopButton and OptionsButton pass the panel they refer to as argument; the other
            // three buttons pass null.
            Ui.Button("ShopButton", menu, buttons, "ShopButton", shop, -400f, 0f);
            Ui.Button("OptionsButton", menu, buttons, "OptionsButton", options, -200f, 0f);
            Ui.Button("LikeButton", menu, buttons, "LikeButton", null, 0f, 0f);
            Ui.Button("FacebookButton", menu, buttons, "FacebookButton", null, 200f, 0f);
            Ui.Button("ExitButton", menu, buttons, "ExitButton", null, 400f, 0f);
        }

        /// <summary>
        /// Two 10 by 10 end markers stand 400 apart at height y with the knob between them, and
        /// VolumController gets them as startPoint and finishPoint.
        /// </summary>
        static void Slider(string name, GameObject parent, float y)
        {
            GameObject start = Ui.Node(name + "Start", parent, -200f, y, 10f, 10f);
            GameObject finish = Ui.Node(name + "Finish", parent, 200f, y, 10f, 10f);
            GameObject knob = Ui.Node(name, parent, 0f, y, 40f, 40f);
            knob.AddComponent<Image>().sprite = Ui.Sprite("Knob", 40, 40);
            VolumController volume = knob.AddComponent<VolumController>();
            volume.startPoint = start;
            volume.finishPoint = finish;
            // Only "SoundSlider" maps to Sound; any other name wires the knob to MusicEnter and
            // MusicExit.
            string which = name == "SoundSlider" ? "Sound" : "Music";
            Trigger(knob, EventTriggerType.PointerEnter, volume, which + "Enter");
            Trigger(knob, EventTriggerType.PointerExit, volume, which + "Exit");
        }

        // ------------------------------------------------------------ 2..14: the level frame

        /// <summary>Everything of a level but its logic: picture canvas, buttons panel, dialogs.</summary>
        public static LevelParts LevelFrame()
        {
            // The order of steps matters only where one part is handed to another: LevelCanvas,
            // the dialogs and the gui panel all exist before the buttons panel fields at the end
            // are filled.
            LevelParts parts = new LevelParts();
            EventSystem();
            Camera();
            parts.LevelCanvas = Ui.Canvas("LevelCanvas");
            // The level canvas itself carries ScrollRect and ZoomCanvas; Program's look prints
            // ZoomCanvas's scale.
            parts.LevelCanvas.AddComponent<ScrollRect>();
            parts.LevelCanvas.AddComponent<ZoomCanvas>();
            parts.Background = Ui.Node("Background", parts.LevelCanvas, 0f, 0f, 1280f, 720f);
            parts.Background.AddComponent<Image>();
            // Items has the same size as its parent Background and is where the level builders put
            // pictures, cards, tiles and the lock.
            parts.Items = Ui.Node("Items", parts.Background, 0f, 0f, 1280f, 720f);
            // GameController is a bare root object that each level builder adds its logic
            // components to.
            parts.GameController = new GameObject("GameController");

            GameObject guiCanvas = Ui.Canvas("GuiCanvas");
            parts.DialogCanvas = Ui.Canvas("DialogCanvas");
            // The suggest dialog and shop sit on the level's dialog canvas and are handed to the
            // buttons panel and the scroll bar below.
            parts.SuggestDialog = SuggestDialog(parts.DialogCanvas);
            parts.Shop = Shop(parts.DialogCanvas);

            // GuiPanel, 1280 by 160 at y = -280 on the gui canvas, holds the text panel, hint,
            // photo hint, score and menu buttons.
            GameObject panel = Ui.Node("GuiPanel", guiCanvas, 0f, -280f, 1280f, 160f);
            parts.GuiPanel = panel;
            GameButtonsPanel buttons = panel.AddComponent<GameButtonsPanel>();
            parts.Buttons = buttons;
            parts.TextPanel = Ui.Node("TextPanel", panel, -60f, -40f, 900f, 80f);
            parts.TextPanel.AddComponent<Text>();
            // TextPanelWorker gets the Word and Delimiter templates.
            TextPanelWorker worker = parts.TextPanel.AddComponent<TextPanelWorker>();
            worker.TextPrefab = Prefabs.Word();
            worker.DelimiterPrefab = Prefabs.Delimiter();

            // Hint is built with no target and wired afterwards, because its click passes the
            // timer label that is created as its child: a click calls Hits on the buttons panel
            // with that Text.
            Button hint = Ui.Button("Hint", panel, null, null, null, 520f, 0f);
            parts.Hint = hint.gameObject;
            // The timer label starts inactive.
            Text timer = Ui.Label("timer", parts.Hint, string.Empty, active: false);
            parts.Timer = timer.gameObject;
            hint.onClick.AddPersistentListener(buttons, "Hits", timer);
            Button photoHint = Ui.Button("PhotoHint", panel, buttons, "OnButtonClickScope", null, 400f, 0f);
            // Scope is a 30 by 30 label on the photo hint button, whose click calls
            // OnButtonClickScope.
            parts.Scope = Ui.Label("Scope", photoHint.gameObject, string.Empty, 30f, 30f);
            GameObject holder = Ui.Node("ScoreHolder", panel, -560f, 40f);
            parts.Score = Ui.Label("Score", holder, "0");
            parts.Multi = Ui.Label("Multi", holder, string.Empty, 0f, -30f);
            parts.TimerBar = Ui.Picture("TimerBar", holder, null, 0f, -50f);
            Ui.Button("MenuButton", panel, buttons, "Menu", null, -560f, -40f);
            parts.ActivityIndicator = Ui.Node("ActivityIndicator", panel, active: false);
            // GUIPanelResizer gets the hint button to work with.
            panel.AddComponent<GUIPanelResizer>().HintButton = parts.Hint;

            // The pop-up bar's buttons call GameButtonsScrollBar; SkipLevel passes the level
            // canvas's transform to JumpTimeInGame.
            GameObject bar = Ui.Picture("ScrollBar", guiCanvas, Ui.Sprite("ScrollBar", 130, 200), 560f, 200f).gameObject;
            bar.AddComponent<PopupMenuPanelResizer>();
            buttons.scrollMenu = bar;
            GameButtonsScrollBar scrollBar = bar.AddComponent<GameButtonsScrollBar>();
            scrollBar.DialogGO = parts.SuggestDialog;
            Ui.Button("ShopInGame", bar, scrollBar, "ShopInGame", null, 0f, 0f);
            Ui.Button("MapInGame", bar, scrollBar, "MapInGame", null, 0f, -60f);
            Ui.Button("SkipLevel", bar, scrollBar, "JumpTimeInGame", parts.LevelCanvas.transform, 0f, -120f);

            // PhotoHintBG and Black start inactive; ClosePhoto calls CloseLight on the buttons
            // panel.
            parts.PhotoHintBG = Ui.Node("PhotoHintBG", guiCanvas, 0f, 0f, 1280f, 720f, false);
            Ui.Button("ClosePhoto", parts.PhotoHintBG, buttons, "CloseLight");
            Ui.Picture("Photo", parts.PhotoHintBG);
            parts.Black = Ui.Picture("Black", guiCanvas, null, 0f, 0f, false).gameObject;

            // The zoom info panel starts active with its close button not interactable;
            // ZoomInfoManager gets a wheel sprite and a pinch sprite.
            parts.ZoomInfoPanel = Ui.Node("ZoomInfoPanel", guiCanvas, 0f, 0f, 600f, 400f);
            parts.ZoomInfoPanel.AddComponent<Animator>();
            ZoomInfoManager zoom = parts.ZoomInfoPanel.AddComponent<ZoomInfoManager>();
            zoom.wheelZoom = Ui.Sprite("WheelZoom");
            zoom.touchZoom = Ui.Sprite("PinchZoom");
            zoom.zoomImage = Ui.Picture("ZoomImage", parts.ZoomInfoPanel).gameObject;
            Button close = Ui.Button("CloseZoomInfo", parts.ZoomInfoPanel, zoom, "CloseButton", null, 0f, -150f);
            close.interactable = false;
            zoom.closeButton = close.gameObject;

            parts.EndDialog = EndDialog(guiCanvas, buttons);
            PromoPanel(parts, guiCanvas);

            // prefabOval and _btnHint are set by name through Ui.Set; the other fields are
            // assigned directly.
            Ui.Set(buttons, "prefabOval", Prefabs.Oval());
            Ui.Set(buttons, "_btnHint", parts.Hint);
            buttons.photoHintBG = parts.PhotoHintBG;
            buttons.DialogGO = parts.SuggestDialog;
            buttons.ShopGO = parts.Shop;
            buttons.hintButtonSprite = Ui.Sprite("HintButton");
            buttons.hintButtonEmptySprite = Ui.Sprite("HintButtonEmpty");
            buttons.activityIndicator = parts.ActivityIndicator;
            return parts;
        }

        static GameObject EndDialog(GameObject parent, GameButtonsPanel buttons)
        {
            // The dialog starts inactive; its inner panel holds the stars, score, message and
            // three buttons.
            GameObject dialog = Ui.Node("EndDialog", parent, 0f, 0f, 700f, 500f, false);
            GameObject panel = Ui.Node("Panel", dialog, 0f, 0f, 700f, 500f);
            Image stars = Ui.Picture("Stars", panel, null, 0f, 150f);
            Text score = Ui.Label("Score", panel, string.Empty, 0f, 60f);
            Text message = Ui.Label("ScoreMessage", panel, string.Empty, 0f, 0f);
            // Replay, Next and the menu button call GameButtonsPanel methods and get localized
            // labels with the keys Replay, Next and Menu.
            Button replay = Localized(Ui.Button("Replay", panel, buttons, "Replay", null, -200f, -150f), "Replay");
            Button next = Localized(Ui.Button("Next", panel, buttons, "Next", null, 0f, -150f), "Next");
            Button menu = Localized(Ui.Button("Menu", panel, buttons, "MenuButtonClickAfterLevelEnd", null, 200f, -150f), "Menu");

            // The same star picture, score label and message go to both EndScreenController and
            // EndScreenResiser, and the resiser gets the inner panel as both Panel and
            // InterfaceGO.
            EndScreenController end = dialog.AddComponent<EndScreenController>();
            end.placeStar = stars.gameObject;
            end.oneStar = Ui.Sprite("OneStar");
            end.twoStar = Ui.Sprite("TwoStars");
            end.theerStar = Ui.Sprite("ThreeStars");
            end.scores = score;
            end.scoreMessage = message.gameObject;
            EndScreenResiser resiser = dialog.AddComponent<EndScreenResiser>();
            resiser.Panel = panel;
            resiser.InterfaceGO = panel;
            resiser.Stars = stars.gameObject;
            resiser.Score = score.gameObject;
            resiser.ScoreMessage = message.gameObject;
            resiser.ButtonReplay = replay.gameObject;
            resiser.ButtonNext = next.gameObject;
            resiser.ButtonMenu = menu.gameObject;
            return dialog;
        }

        /// <summary>The button's label follows the device language.</summary>
        static Button Localized(Button button, string key)
        {
            // Transform.Find searches only direct children by name, so this needs a child called
            // "Text" on the button; if none exists Find returns null and the .gameObject access
            // throws.
            button.transform.Find("Text").gameObject.AddComponent<TextLocalizationController>().key = key;
            return button;
        }

        /// <summary>The cover-flow panel of other games, opened from the level's buttons panel over the level's canvases.</summary>
        static void PromoPanel(LevelParts parts, GameObject guiCanvas)
        {
            // The panel gets its own PromoCanvas, and NewCrossPromoManager gets the dialog, gui
            // and level canvases as fields.
            GameObject canvas = Ui.Canvas("PromoCanvas");
            NewCrossPromoManager manager = canvas.AddComponent<NewCrossPromoManager>();
            manager.dialogCanvas = parts.DialogCanvas;
            manager.guiCanvas = guiCanvas;
            manager.LevelCanvas = parts.LevelCanvas;
            // thisPanel starts inactive; OpenPromo in the gui panel and ClosePromo on the panel
            // call the manager.
            manager.thisPanel = Ui.Node("PromoPanel", canvas, 0f, 0f, 1280f, 720f, false);
            Ui.Button("OpenPromo", parts.GuiPanel, manager, "PressOpenButton", null, 300f, 40f);
            Ui.Button("ClosePromo", manager.thisPanel, manager, "PressCloseButton", null, 560f, 300f);

            GameObject view = Ui.Node("SelectLevelScrollView", manager.thisPanel, 0f, 0f, 1200f, 400f);
            GameObject content = Ui.Node("Content", view, 0f, 0f, 1200f, 400f);
            ScrollRect scroll = view.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            // Unrestricted movement lets the content scroll past its edges; CoverFlowScroll gets
            // the drag through StartDrag and EndDrug entries.
            scroll.movementType = ScrollRect.MovementType.Unrestricted;
            CoverFlowScroll flow = view.AddComponent<CoverFlowScroll>();
            Trigger(view, EventTriggerType.BeginDrag, flow, "StartDrag");
            Trigger(view, EventTriggerType.EndDrag, flow, "EndDrug");
            flow.scrollPanel = scroll.content;
            flow.center = (RectTransform)Ui.Node("Center", view).transform;
            flow.spacingBetweenButtons = 20;
            // With three games, start index 1 is the middle button.
            flow.startButtonIndex = 1;
            // One button per PromotedGames entry; each click calls PressPromoButton with its
            // entry's string, so Game0 passes "com.example.first".
            flow.buttonsArray = new GameObject[PromotedGames.Length];
            for (int i = 0; i < PromotedGames.Length; i++)
            {
                flow.buttonsArray[i] = Ui.Button("Game" + i, content, manager, "PressPromoButton", PromotedGames[i]).gameObject;
            }
            Ui.Label("TopText", manager.thisPanel, string.Empty, 0f, 300f).gameObject.AddComponent<NewCrossPromoTopTextChanger>();
        }

        // ------------------------------------------------------------ 15: load screen

        public static void LoadScreen()
        {
            // The load screen has an empty dialog canvas and one LoadScreen node holding the audio
            // source, image, story text and inactive indicator that LoadScreenController takes.
            EventSystem();
            Camera();
            Ui.Canvas("DialogCanvas");
            GameObject canvas = Ui.Canvas("LoadCanvas");
            GameObject screen = Ui.Node("LoadScreen", canvas, 0f, 0f, 1280f, 720f);
            screen.AddComponent<AudioSource>();
            GameObject image = Ui.Picture("Image", screen).gameObject;
            Text story = Ui.Label("StoryText", screen, string.Empty, 0f, -200f);
            GameObject indicator = Ui.Node("ActivityIndicator", screen, active: false);
            LoadScreenController load = screen.AddComponent<LoadScreenController>();
            load.image = image;
            load.activityIndicator = indicator;
            load.storyText = story.gameObject;
        }

        // ------------------------------------------------------------ shared parts

        public static GameObject EventSystem()
        {
            // Splash, MainMenu, LevelFrame and LoadScreen each call this, so every scene has its
            // own event system with ExtendedStandaloneInputModule as input module.
            GameObject go = new GameObject("EventSystem");
            go.AddComponent<EventSystem>();
            go.AddComponent<ExtendedStandaloneInputModule>();
            return go;
        }

        public static GameObject Camera()
        {
            // The MainCamera tag is what Unity's Camera.main looks up.
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            return go;
        }

        public static Sprite[] Sprites(string prefix, int count)
        {
            // Names are prefix plus an index from 0: Sprites("Promo", 5) gives Promo0 to Promo4,
            // and count 0 gives an empty array.
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Ui.Sprite(prefix + i);
            return sprites;
        }

        /// <summary>The shop with a row for each product the store is configured with.</summary>
        public static GameObject Shop(GameObject dialogCanvas)
        {
            // The shop starts inactive with close and restore buttons on ShopPanelManager and two
            // hint bonus templates, one per flag.
            GameObject shop = Ui.Node("Shop", dialogCanvas, 0f, 0f, 900f, 600f, false);
            GameObject panel = Ui.Node("Panel", shop, 0f, 0f, 900f, 600f);
            ShopPanelManager manager = shop.AddComponent<ShopPanelManager>();
            shop.AddComponent<PanelFadeAnimationScript>();
            manager.ButtonClose = Ui.Button("ButtonClose", panel, manager, "ButtonClosePressed", null, 400f, 260f).gameObject;
            manager.ButtonRestore = Ui.Button("ButtonRestore", panel, manager, "ButtonRestorePressed", null, -400f, 260f).gameObject;
            manager.ActivityIndicator = Ui.Node("ActivityIndicator", panel);
            manager.instantHintBonusPanelPrefab = Prefabs.HintBonusPanel(instantHint: true);
            manager.photoHintBonusPanelPrefab = Prefabs.HintBonusPanel(photoHint: true);
            // Five fixed rows, inactive at first, at y = 180, 80, -20, -120 and -220; each row is
            // its own Background and goes into shopItemsList in that order.
            for (int i = 0; i < 5; i++)
            {
                GameObject row = Ui.Node("ShopItem" + i, panel, 0f, 180f - 100f * i, 800f, 90f, false);
                row.AddComponent<Image>();
                row.AddComponent<Button>();
                ShopItemScript item = row.AddComponent<ShopItemScript>();
                item.Background = row;
                item.IconImage = Ui.Picture("Icon", row, null, -350f, 0f).gameObject;
                item.Name = Ui.Label("Name", row, string.Empty, -150f, 15f).gameObject;
                item.Description = Ui.Label("Description", row, string.Empty, -150f, -15f).gameObject;
                item.Price = Ui.Label("Price", row, string.Empty, 300f, 0f).gameObject;
                item.PurchasedMark = Ui.Picture("PurchasedMark", row, null, 300f, 0f, false).gameObject;
                manager.shopItemsList.Add(row);
            }
            return shop;
        }

        /// <summary>The upsell dialog that a used-up hint or skip opens.</summary>
        public static GameObject SuggestDialog(GameObject dialogCanvas)
        {
            // Starts inactive; the OK, Cancel and watch-video buttons call SuggestDialogManager,
            // which also gets both hint bonus templates.
            GameObject dialog = Ui.Node("Dialog", dialogCanvas, 0f, 0f, 700f, 400f, false);
            GameObject panel = Ui.Node("Panel", dialog, 0f, 0f, 700f, 400f);
            SuggestDialogManager manager = dialog.AddComponent<SuggestDialogManager>();
            dialog.AddComponent<PanelFadeAnimationScript>();
            manager.BackgroundImage = Ui.Picture("BackgroundImage", panel).gameObject;
            manager.Panel = panel;
            manager.Text1 = Ui.Label("Text1", panel, string.Empty, 0f, 100f).gameObject;
            manager.Text2 = Ui.Label("Text2", panel, string.Empty, 0f, 40f).gameObject;
            manager.ButtonOk = Ui.Button("ButtonOk", panel, manager, "ButtonOkPressed", null, -150f, -120f).gameObject;
            manager.ButtonCancel = Ui.Button("ButtonCancel", panel, manager, "ButtonCancelPressed", null, 150f, -120f).gameObject;
            manager.ButtonWatchVideo = Ui.Button("ButtonWatchVideo", panel, manager, "ButtonWatchVideoPressed", null, 0f, -180f).gameObject;
            manager.instantHintBonusPanelPrefab = Prefabs.HintBonusPanel(instantHint: true);
            manager.photoHintBonusPanelPrefab = Prefabs.HintBonusPanel(photoHint: true);
            return dialog;
        }
    }

    /// <summary>Prefabs: objects kept outside the scenes, copied by Instantiate.</summary>
    public static class Prefabs
    {
        public static GameObject Dialog()
        {
            // Host.Prefab gets a name and a setup action that builds the children and components
            // on root.
            return Host.Prefab("Dialog", root =>
            {
                root.AddComponent<PanelFadeAnimationScript>();
                GameObject panel = Ui.Node("Panel", root, 0f, 0f, 600f, 300f);
                DialogPanelManager manager = root.AddComponent<DialogPanelManager>();
                manager.titleText = Ui.Label("Title", panel, string.Empty, 0f, 100f).gameObject;
                manager.infoText = Ui.Label("Info", panel, string.Empty, 0f, 20f).gameObject;
                manager.okButton = Ui.Button("OkButton", panel, manager, "OkButton", null, 0f, -100f).gameObject;
            });
        }

        public static GameObject RateDialog()
        {
            return Host.Prefab("RateDialog", root =>
            {
                root.AddComponent<PanelFadeAnimationScript>();
                GameObject panel = Ui.Node("Panel", root, 0f, 0f, 600f, 300f);
                RatePanelManager manager = root.AddComponent<RatePanelManager>();
                manager.Panel = panel;
                manager.TextRate = Ui.Label("TextRate", panel, string.Empty, 0f, 80f).gameObject;
                manager.ButtonRate = Ui.Button("ButtonRate", panel, manager, "Rate", null, -120f, -100f).gameObject;
                manager.ButtonRateLater = Ui.Button("ButtonRateLater", panel, manager, "CloseDialog", null, 120f, -100f).gameObject;
            });
        }

        /// <summary>The offer of another game whose download grants a hint reward.</summary>
        public static GameObject HintBonusPanel(bool instantHint = false, bool photoHint = false)
        {
            // Both flags default to false, as Splash uses it; Shop and SuggestDialog ask for one
            // flag each. The icons are GameIcon0 to GameIcon8.
            return Host.Prefab("HintBonusPanel", root =>
            {
                GameObject panel = Ui.Node("Panel", root, 0f, 0f, 600f, 400f);
                HintBonusPanelManager manager = root.AddComponent<HintBonusPanelManager>();
                manager.titleText = Ui.Label("Title", panel, string.Empty, 0f, 150f).gameObject;
                manager.description1Text = Ui.Label("Description", panel, string.Empty, 0f, 80f).gameObject;
                manager.iconImage = Ui.Picture("Icon", panel).gameObject;
                manager.iconSprites = Scenes.Sprites("GameIcon", 9);
                manager.showInstantHintBonusDialog = instantHint;
                manager.showPhotoHintBonusDialog = photoHint;
                Ui.Button("DownloadButton", panel, manager, "DownloadButton", null, -120f, -150f);
                Ui.Button("CloseBonusButton", panel, manager, "CloseButton", null, 120f, -150f);
            });
        }

        /// <summary>One word of the task panel.</summary>
        public static GameObject Word()
        {
            // Each word copy has its own text, button, highlight and two images; the button calls
            // TaskTextPressed on that copy's TaskObjectScript.
            return Host.Prefab("Word", root =>
            {
                TaskObjectScript task = root.AddComponent<TaskObjectScript>();
                task.TextObject = Ui.Label("Text", root, string.Empty).gameObject;
                task.ButtonObject = Ui.Node("Button", root);
                task.ButtonObject.AddComponent<Button>().onClick.AddPersistentListener(task, "TaskTextPressed");
                task.HighlightObject = Ui.Picture("Highlight", root).gameObject;
                task.ImageObject = Ui.Picture("Image", root).gameObject;
                task.SmallImageObject = Ui.Picture("SmallImage", root).gameObject;
            });
        }

        public static GameObject Delimiter()
        {
            // A Text showing "|", given to TextPanelWorker as DelimiterPrefab.
            return Host.Prefab("Delimiter", root => root.AddComponent<Text>().text = "|");
        }

        public static GameObject Oval()
        {
            // Given to GameButtonsPanel by name as prefabOval.
            return Host.Prefab("Oval", root => root.AddComponent<Image>());
        }
    }
}
