/*
 * Builds the thirteen level scenes on top of the frame from LevelFrame. Level picks one of five
 * builders by n % 5, and each builder gets a fresh LevelParts and adds its game logic component to
 * parts.GameController. It fills that logic's lists and fields with items created under
 * parts.Items. The find and pair builders share Item for the pictures and Logic<T> for the common
 * wiring, and KeyLevel extends the parts that HiddenLevel returns with a lock, a key and a
 * transition. Trigger adds EventTrigger entries and is also used by the frame and menu builders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The levels Level0..Level12 (build indices 2..14), each one of five kinds in turn: hidden
    /// object, pairs, puzzle, spot the difference, hidden object with a key.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Loop bound both for registering the scenes Level0..Level12 and for the level buttons on
        /// the map; raising it adds scenes whose kind follows n % 5 in Level.
        /// </summary>
        public const int LevelCount = 13;

        /// <summary>The pictures of Level5 and Level10 on their first visit: long names, so that a phone's word panel takes few.</summary>
        public static readonly string[] LongNames =
        {
            "Pocket watch on a chain", "Candle in a brass holder", "Map of the old harbour", "Key ring with three keys",
            "Letter with a red seal", "Spectacles with one lens", "Music box with a dancer",
        };

        /// <summary>
        /// Each name becomes one tile on both the left and the right picture in Side, so the array
        /// length is the number of differences per side; a name's index also sets its tile's
        /// position and anchor.
        /// </summary>
        public static readonly string[] Differences = { "Vase", "Clock", "Bird" };

        /// <summary>The games that the cover-flow promo panel offers.</summary>
        public static readonly string[] PromotedGames = { "com.example.first", "com.example.second", "com.example.third" };

        public static void Level(int n)
        {
            // The remainder picks the kind: 0 hidden object, 1 pairs, 2 puzzle, 3 differences, 4
            // hidden object with key. For example n = 7 gives 2 and a puzzle, and n = 9 gives 4
            // and KeyLevel("Level9").
            switch (n % 5)
            {
                case 0:
                    // Only n = 0 gets FirstSet and the tutorial; n = 5 and n = 10 get LongNames
                    // with no tutorial, and the returned LevelParts is not needed here.
                    HiddenLevel("Level" + n, n == 0 ? FirstSet : LongNames, n == 0);
                    break;
                case 1:
                    PairLevel();
                    break;
                case 2:
                    PuzzleLevel();
                    break;
                case 3:
                    DifferenceLevel();
                    break;
                default:
                    KeyLevel("Level" + n);
                    break;
            }
        }

        // ------------------------------------------------------------ hidden object

        /// <summary>The first visit's pictures, then Level0's second set, then two more; Level0 also holds the hint tutorial.</summary>
        static LevelParts HiddenLevel(string name, string[] firstSet, bool tutorial)
        {
            LevelParts parts = LevelFrame();
            GameLogicFind logic = Logic<GameLogicFind>(parts);
            // The three sets are laid out as one run of items; set 0 goes to firstElements, set 1
            // to secondElements, and Others only to allActiveItems.
            string[][] sets = { firstSet, SecondSet, Others };
            // Counts how often each picture name has been seen across all three sets, so a
            // repeated name still becomes a separate item.
            Dictionary<string, int> copies = new Dictionary<string, int>();
            for (int s = 0; s < sets.Length; s++)
            {
                foreach (string picture in sets[s])
                {
                    // The first occurrence gives copy 0 and the plain sprite; every later one
                    // gives 1 or more and the "-copy" sprite. With FirstSet the two "Coin" entries
                    // get sprites "Coin" and "Coin-copy", and a third would also get "Coin-copy".
                    int copy = copies.TryGetValue(picture, out int n) ? n + 1 : 0;
                    copies[picture] = copy;
                    // The running count i lays the items out 95 apart and cycles through four
                    // heights: i = 0 sits at (-520, 150) and i = 5 at (-45, 90). Level0's 12 items
                    // end at x = 525, the LongNames levels' 14 items at x = 715.
                    int i = logic.allActiveItems.Count;
                    // Both copies keep the picture name as their object name; only the sprite name
                    // tells them apart.
                    GameObject item = Item(parts, picture, copy == 0 ? picture : picture + "-copy", -520f + 95f * i, 150f - 60f * (i % 4));
                    logic.allActiveItems.Add(item);
                    if (s == 0) logic.firstElements.Add(item);
                    if (s == 1) logic.secondElements.Add(item);
                }
            }

            // The generator is its own node on the level canvas and holds the scene name in
            // nameXML; Program's generate command looks it up by that name.
            GenerationItems generator = Ui.Node("Generator", parts.LevelCanvas).AddComponent<GenerationItems>();
            generator.canvas = parts.Items;
            generator.tmp = Host.Prefab("Item", root => root.AddComponent<Image>());
            generator.nameXML = name;
            // HintTutorial reads parts.GuiPanel, which LevelFrame has already set; returning parts
            // lets KeyLevel keep building on the same level.
            if (tutorial) HintTutorial(parts);
            return parts;
        }

        /// <summary>A picture item: hidden among the others until the word panel lists it.</summary>
        static GameObject Item(LevelParts parts, string name, string spriteName, float x, float y)
        {
            // Object name and sprite name are passed separately, so duplicates can share a name
            // but show a different sprite.
            GameObject item = Ui.Node(name, parts.Items, x, y, 64f, 64f);
            item.AddComponent<Image>().sprite = Ui.Sprite(spriteName);
            Button button = item.AddComponent<Button>();
            // With interactable off and blocksRaycasts off, a tap reaches the item only after both
            // are turned back on.
            button.interactable = false;
            item.AddComponent<CanvasGroup>().blocksRaycasts = false;
            // The listener is persistent, so Program's Pressable counts the button once it is
            // interactable, and a click calls Pick on the item's own PickItem.
            button.onClick.AddPersistentListener(item.AddComponent<PickItem>(), "Pick");
            return item;
        }

        /// <summary>The find or pair logic on the level's GameController, with the end of the level.</summary>
        static T Logic<T>(LevelParts parts) where T : Component
        {
            // Every find or pair level puts its logic, EndGameControllerSherlock and EndGame on
            // the same GameController. Ui.Set gets the field names as strings, so they must match
            // the fields of T exactly, and the parts it passes must already be filled by
            // LevelFrame.
            T logic = parts.GameController.AddComponent<T>();
            Ui.Set(logic, "initOnStart", true);
            Ui.Set(logic, "score", parts.Score);
            Ui.Set(logic, "multi", parts.Multi);
            Ui.Set(logic, "timerBar", parts.TimerBar);
            Ui.Set(logic, "scope", parts.Scope);
            Ui.Set(logic, "TextPanel", parts.TextPanel);
            Ui.Set(logic, "black", parts.Black);
            Ui.Set(logic, "canvas", parts.LevelCanvas);
            parts.GameController.AddComponent<EndGameControllerSherlock>();
            parts.GameController.AddComponent<EndGame>().dialog = parts.EndDialog;
            return logic;
        }

        /// <summary>A tutorial tab whose bubble, when tapped, calls skip on the tutorial.</summary>
        static GameObject Tab(string name, GameObject parent, HintInfoManager info, string skip)
        {
            // The tab starts inactive; its bubble button has an empty label and a 400 by 120
            // sprite named after the tab, and a tap calls the method named by skip on info.
            GameObject tab = Ui.Node(name, parent, 0f, 0f, 400f, 120f, false);
            tab.AddComponent<PanelFadeAnimationScript>();
            Ui.Button("Bubble", tab, info, skip, label: string.Empty).GetComponent<Image>().sprite = Ui.Sprite(name, 400, 120);
            return tab;
        }

        /// <summary>The first-run hint tutorial over the level's buttons.</summary>
        static void HintTutorial(LevelParts parts)
        {
            // The panel's parent is the parent of GuiPanel, which LevelFrame makes the gui canvas.
            GameObject panel = Ui.Node("HintInfoPanel", parts.GuiPanel.transform.parent.gameObject);
            HintInfoManager info = panel.AddComponent<HintInfoManager>();
            info.PhotoHintInfo = Tab("PhotoHintInfoTab", panel, info, "SkipPhotoHintButton");
            info.HintInfo = Tab("HintInfoTab", panel, info, "SkipHintButton");
            // The blockers and BlockToActivate start inactive, while BlockToRemove starts active;
            // each blocker list holds one node.
            info.PhotoHintInfoBlockers = new List<GameObject> { Ui.Node("PhotoBlocker", panel, active: false) };
            info.HintInfoBlockers = new List<GameObject> { Ui.Node("HintBlocker", panel, active: false) };
            info.BlockToRemove = Ui.Node("BlockToRemove", panel);
            info.BlockToActivate = Ui.Node("BlockToActivate", panel, active: false);
        }

        // ------------------------------------------------------------ pairs

        static void PairLevel()
        {
            LevelParts parts = LevelFrame();
            GameLogicFindPair logic = Logic<GameLogicFindPair>(parts);
            // Two keys and ten cups; even indices use the plain sprite and odd ones the "-copy"
            // sprite, so each neighbouring pair (0,1), (2,3) and so on shows one of each.
            string[] names = { "Key", "Key", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup" };
            for (int i = 0; i < names.Length; i++)
            {
                // The cards stand in one row 100 apart at y = 100: i = 0 at x = -550 and i = 11 at
                // x = 550.
                GameObject card = Item(parts, names[i], i % 2 == 0 ? names[i] : names[i] + "-copy", -550f + 100f * i, 100f);
                logic.allActiveItems.Add(card);
                // Every card goes into both allActiveItems and firstElements; secondElements stays
                // empty.
                logic.firstElements.Add(card);
            }
        }

        // ------------------------------------------------------------ puzzle

        static void PuzzleLevel()
        {
            LevelParts parts = LevelFrame();
            // The puzzle does not use Logic<T>, so it gets no EndGame components and sets its
            // fields directly.
            GameLogicPuzzle logic = parts.GameController.AddComponent<GameLogicPuzzle>();
            for (int i = 1; i <= 4; i++)
            {
                // Tiles named "1" to "4" with sprites Tile1..Tile4 sit in a row at x = -50, 50,
                // 150 and 250.
                GameObject tile = Ui.Picture(i.ToString(), parts.Items, Ui.Sprite("Tile" + i), -150f + 100f * i, 0f).gameObject;
                tile.AddComponent<CanvasGroup>();
                logic.allActiveItems.Add(tile);
            }
            logic.items = parts.Items;
            logic.dialogWin = parts.EndDialog;
            logic.findText = parts.TextPanel.GetComponent<Text>();
            logic.scope = parts.Scope;
            // The field time is set by name through Ui.Set; its label starts at "00:00" under a
            // TimeHolder node at x = -300 in the gui panel.
            Ui.Set(logic, "time", Ui.Label("Time", Ui.Node("TimeHolder", parts.GuiPanel, -300f, 0f), "00:00"));
        }

        // ------------------------------------------------------------ spot the difference

        /// <summary>Two scrolled pictures with the same difference tiles on each side.</summary>
        static void DifferenceLevel()
        {
            LevelParts parts = LevelFrame();
            // ScrollToFinger and GameLogicDifference both sit on GameController; Side fills
            // follow's levelLeft and levelRight through its out parameter.
            ScrollToFinger follow = parts.GameController.AddComponent<ScrollToFinger>();
            GameLogicDifference logic = parts.GameController.AddComponent<GameLogicDifference>();
            logic.selectedElementsLeft = Side("Left", follow, "PickDiffLeft", out follow.levelLeft);
            logic.selectedElementsRight = Side("Right", follow, "PickDiffRight", out follow.levelRight);
            // The cycle prefab is a template holding only an Image.
            logic.cycle = Host.Prefab("Circle", root => root.AddComponent<Image>());
            logic.dialogWin = parts.EndDialog;
            logic.findText = parts.TextPanel.GetComponent<Text>();
            // The timer gets the same score, multiplier and bar that Logic<T> hands to the find
            // logic.
            DifferenceTimer timer = parts.GameController.AddComponent<DifferenceTimer>();
            timer.score = parts.Score;
            timer.multi = parts.Multi;
            timer.timerBar = parts.TimerBar;
        }

        /// <summary>
        /// Builds one side on its own canvas and returns its tiles in Differences order;
        /// DifferenceLevel calls it once with "Left" and once with "Right".
        /// </summary>
        static List<GameObject> Side(string side, ScrollToFinger follow, string pick, out ScrollRect view)
        {
            GameObject canvas = Ui.Canvas("LevelCanvas" + side);
            // Any side name other than "Left" puts the view at x = 320.
            GameObject scroll = Ui.Node("View", canvas, side == "Left" ? -320f : 320f, 60f, 620f, 560f);
            view = scroll.AddComponent<ScrollRect>();
            scroll.AddComponent<MouseOverControl>();
            // A scroll calls ScrollFingerLeft or ScrollFingerRight on the shared follow component.
            view.onValueChanged.AddPersistentListener(follow, "ScrollFinger" + side);
            GameObject picture = Ui.Node("Picture", scroll, 0f, 0f, 900f, 700f);
            // The 900 by 700 picture is larger than the 620 by 560 view, which leaves it room to
            // scroll.
            view.content = (RectTransform)picture.transform;
            picture.AddComponent<Image>();
            List<GameObject> tiles = new List<GameObject>();
            for (int i = 0; i < Differences.Length; i++)
            {
                GameObject tile = Ui.Node(Differences[i], picture, -300f + 300f * i, 100f * i, 40f, 40f);
                RectTransform rt = (RectTransform)tile.transform;
                // The anchors place tiles i = 0, 1, 2 at (0.2, 0.7), (0.5, 0.5) and (0.8, 0.3) of
                // the picture; both sides use the same values, so the tiles line up.
                rt.anchorMin = rt.anchorMax = new Vector2(0.2f + 0.3f * i, 0.7f - 0.2f * i);
                tile.AddComponent<Image>();
                PickDifferenceItem item = tile.AddComponent<PickDifferenceItem>();
                item.popUpScorePrefab = Host.Prefab("ScorePopup", root => root.AddComponent<Text>());
                // A tile's click calls pick, PickDiffLeft or PickDiffRight, on its own
                // PickDifferenceItem.
                tile.AddComponent<Button>().onClick.AddPersistentListener(item, pick);
                tiles.Add(tile);
            }
            return tiles;
        }

        // ------------------------------------------------------------ hidden object with a key

        /// <summary>A hidden-object level whose last find is a key, dragged to the lock to open the way on.</summary>
        static void KeyLevel(string name)
        {
            // The first set is only Umbrella and Lantern, so with SecondSet and Others no picture
            // repeats and no "-copy" sprite is used; the tutorial is off.
            LevelParts parts = HiddenLevel(name, new[] { "Umbrella", "Lantern" }, false);
            GameLogicFind logic = parts.GameController.GetComponent<GameLogicFind>();
            GameObject lockObject = Ui.Picture("Lock", parts.Items, Ui.Sprite("Locked"), 300f, -100f).gameObject;
            KeyElController keyHole = lockObject.AddComponent<KeyElController>();
            // The lock's KeyElController hears pointer enter and exit through Trigger; the method
            // names go as strings and must match exactly.
            Trigger(lockObject, EventTriggerType.PointerEnter, keyHole, "ElmenentEnter");
            Trigger(lockObject, EventTriggerType.PointerExit, keyHole, "ElmenentExit");
            // The key is an ordinary Item, so it starts non-interactable, and it goes into
            // allActiveItems and needItems but not firstElements.
            GameObject key = Item(parts, "Key", "Key", -400f, -100f);
            key.tag = "key";
            TransNeedEl drag = key.AddComponent<TransNeedEl>();
            // Dragging starts disabled; TransNeedEl gets the lock's transform and the Unlocked
            // sprite.
            drag.enabled = false;
            drag.locks = lockObject.transform;
            drag.locku = Ui.Sprite("Unlocked");
            logic.allActiveItems.Add(key);
            logic.needItems.Add(key);
            // panelUIPoint gets one KeySlot, matching the single needItems entry.
            logic.panelUIPoint.Add(Ui.Node("KeySlot", parts.GuiPanel, 450f, 0f, 64f, 64f));

            // TransitionNext starts disabled with an inactive hand picture and a hidden Next
            // button that calls Next on the buttons panel.
            TransitionNext next = parts.GameController.AddComponent<TransitionNext>();
            next.enabled = false;
            next.hand = Ui.Picture("Hand", parts.GuiPanel, Ui.Sprite("Hand"), 200f, 40f, false).gameObject;
            next.button = Ui.Button("NextButton", parts.GuiPanel, parts.Buttons, "Next", null, 200f, 0f).gameObject;
            next.button.SetActive(false);
            next.findText = parts.TextPanel;
        }

        /// <summary>An event trigger entry on the object that calls method on target.</summary>
        public static void Trigger(GameObject go, EventTriggerType type, Object target, string method)
        {
            // An EventTrigger already on the object is reused, so several calls share one
            // component; each call appends a new entry even if one of that type exists.
            EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddPersistentListener(target, method);
            trigger.triggers.Add(entry);
        }
    }
}
