/*
 * Runs one find-the-objects round: it picks which scene objects the player must find, lists their
 * translated names on a word panel, makes the listed objects tappable, and watches time and taps
 * each frame. Start calls InitGameLogicFind when initOnStart is set. That method chooses
 * selectedItems from PlayerPrefs state and stored played names, appends needItems, shuffles, and
 * fills the panel through AddSelectedItemsToTextPanel. Items move from selectedItems to
 * activeItems as the panel takes their names, and index marks the next one to try. Update
 * refreshes the hint text, ends the game once selectedItemsCount is zero, drains the
 * score-multiplier timer, and answers runs of missed taps with a timed black overlay and a score
 * loss.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using lannebex.domain;
using UnityEngine.Events;

public class GameLogicFind : MonoBehaviour
{
    public float timeScore = 5f;
    public float maxTimeClick = 15f;
    public float maxCountBlack = 3f;
    public int maxCountPress = 6;
    public int selectedItemsCount = 10;
    public bool initOnStart;
    public bool isFindImage;

    /// <summary>
    /// Set in Awake, so the last instance woken is the one other scripts reach through this static
    /// handle.
    /// </summary>
    public static GameLogicFind Instance;
    public List<GameObject> nonselectedItems;
    public List<GameObject> allActiveItems;
    /// <summary>
    /// Items still waiting for a panel slot; in the first-visit branch it becomes the same list
    /// object as firstElements, so additions and removals on one show in the other.
    /// </summary>
    public List<GameObject> selectedItems;
    /// <summary>
    /// Items whose names are on the panel and whose Button and CanvasGroup were switched on to take
    /// taps.
    /// </summary>
    public List<GameObject> activeItems;
    /// <summary>
    /// Image names counted as played for this level; SavePlayedItemsToPrefs stores whatever it
    /// holds when called.
    /// </summary>
    private List<string> playedItemsNames;
    public List<GameObject> needPosition;
    public List<GameObject> panelUIPoint;
    /// <summary>
    /// Appended to every selection after the visit branch, and scanned once in Update for entries
    /// tagged key.
    /// </summary>
    public List<GameObject> needItems;
    [SerializeField]
    public List<GameObject> firstElements;
    [SerializeField]
    public List<GameObject> secondElements;

    public Text score;
    public Text multi;
    public Image timerBar;
    public Text scope;

    public GameObject textPrefab;
    public GameObject TextPanel;
    public GameObject canvas;
    public GameObject black;

    public bool pauseScoreTimer;
    public bool isStartTimer;
    public bool isStartClick;
    public bool ignoreClickCounting = false;
    public bool isNullItems;
    public bool isEndGame;
    bool isCheckNull;
    bool isCheckKey;

    /// <summary>
    /// Reset to 0.8 on every InitGameLogicFind call, when the multiplier timer runs out and on a
    /// penalty.
    /// </summary>
    public float countClick;
    public float scoreper;
    public int ItemsToFind;
    /// <summary>
    /// Position in selectedItems where the next panel fill resumes; it is kept across calls to
    /// AddSelectedItemsToTextPanel.
    /// </summary>
    public int index;
    public int pointNum;
    /// <summary>
    /// timeClick measures seconds since the first counted missed tap, countPress counts those taps,
    /// and countBlack measures how long the penalty overlay has been shown.
    /// </summary>
    public float timeClick;
    public float countBlack;
    public int countPress;
    int k;
    int j;
    int count;
    /// <summary>
    /// Last seen hint count, compared each frame so the scope text is rebuilt only when it changes.
    /// </summary>
    int keepPreviewHintCount;

    string str;
    /// <summary>
    /// Guards InitGameLogicFind so the selection runs once; later calls only re-arrange the panel.
    /// </summary>
    private bool logicInitialized;

    private void Awake()
    {
        Instance = this;
        logicInitialized = false;
    }

    private void Start()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : Start()");
        // Runs before initCatcher, so the word panel is filled before the background tap catcher is
        // attached.
        if (initOnStart) InitGameLogicFind();
        initCatcher();
    }

    /// <summary>
    /// Turns the parent of the object named Items into a full-area button that forwards taps to a
    /// BackCatcher. Nothing happens if no Items object exists or the parent already has a Button,
    /// so a second run adds no second listener. Transition None keeps the background from tinting
    /// when pressed.
    /// </summary>
    private void initCatcher() {
        GameObject itemsGameObject = GameObject.Find("Items");
        if (itemsGameObject != null) {
            GameObject BackGroundGameObject = itemsGameObject.transform.parent.gameObject;
            if (BackGroundGameObject != null) {
                if (BackGroundGameObject.GetComponent<Button>() == null)
                {
                    Button buttonBackGround = BackGroundGameObject.AddComponent<Button>();
                    BackCatcher backCatcher = BackGroundGameObject.AddComponent<BackCatcher>();
                    buttonBackGround.transition = Selectable.Transition.None;
                    buttonBackGround.onClick.AddListener(() => { backCatcher.OnBackgroundTap(); });
                }

            }
        }

    }

    /// <summary>
    /// Builds the round's item list. The PlayerPrefs value under FindGame plus the build index
    /// picks the source: no key gives firstElements, a value of 1 gives secondElements with both
    /// groups' names marked played, and any other value draws random items. A UnityException inside
    /// the try is logged, and the method still appends needItems, shuffles and fills the panel.
    /// </summary>
    public void InitGameLogicFind()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : InitGameLogicFind()");
        // Reset on every call, including the early return for a round that is already initialised.
        countClick = 0.8f;

        if (logicInitialized)
        {
            TextPanelWorker worker = TextPanel.GetComponent<TextPanelWorker>();
            worker.ArrangeWords();
            return;
        }
        logicInitialized = true;
        TextPanel.GetComponent<TextPanelWorker>().initTextPanelWorker();

        AppController.SetMaxPlayedItemsCountForLevel(SceneManager.GetActiveScene().buildIndex, allActiveItems.Count);
        ItemsToFind = AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemsToFind;
        // Add new game objects to active list 
        try
        {
            scope.text = GUIHelper.GetScopeString(-1);
            keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
            if (!PlayerPrefs.HasKey("FindGame" + SceneManager.GetActiveScene().buildIndex))
            {
                // Load the first element group for not seen scene
                selectedItems = firstElements;
                playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);
            }
            else
            {
                if (PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) == 1)
                {
                    Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");

                    selectedItems = secondElements;
                    playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);
                    playedItemsNames.AddRange(ItemsHelper.GetElementsImageNames(firstElements));
                }
                else
                {
                    Debug.Log("Add random items to active list");
                    Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");

                    // Random picks fill only the places the need items leave: with ItemsToFind 10
                    // and 2 need items, 8 are drawn.
                    AddRandomItemsToSelectedItems(this.ItemsToFind - this.needItems.Count());
                    
                }
            }
            NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : selectedItems - " + selectedItems.Count + " elements");

        }
        catch (UnityException e)
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : UnityException - " + e.Message);
        }

        // Need items join whichever group was picked, and selectedItemsCount takes the total that
        // Update tests against zero to end the game.
        selectedItems.AddRange(needItems);
        selectedItemsCount = selectedItems.Count;

        // Shuffled before filling, so the panel order does not follow the inspector order.
        ItemsHelper.RandomizeList(selectedItems);
        AddSelectedItemsToTextPanel();
    }

    /// <summary>
    /// Fills the panel from position index until it runs out of space or items. WasAdded for a
    /// single item moves index on; for a repeated name the matching items are removed from the list
    /// instead, so index stays and the next item moves into its slot. Ignored skips an item
    /// already listed.
    /// </summary>
    public void AddSelectedItemsToTextPanel()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : AddSelectedItemsToTextPanel");
        TextPanelWorker worker = TextPanel.GetComponent<TextPanelWorker>();
        // Filling TextPanelEl(s)
        if (index < selectedItems.Count)
        {
            TextPanelWorker.AddWordResult addAttempt;
            do
            {
                var itemName = selectedItems[index].gameObject.name;
                var localizedItemName = this.TranslateWord(selectedItems[index].gameObject.name);
                // Counted before adding, so the panel gets the number sharing this name. Example:
                // list A, B, B, C from index 0 adds A and moves to 1; both B entries are then
                // activated and removed, leaving A, C, and index 1 now points at C.
                int itemCount = GetSelectedItemCount(itemName);
                addAttempt = worker.TryAddWord(itemName, localizedItemName, itemCount);
                if (addAttempt == TextPanelWorker.AddWordResult.WasAdded)
                {
                    if (itemCount == 1)
                    {
                        selectedItems[index].gameObject.GetComponent<Button>().interactable = true;
                        selectedItems[index].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                        selectedItems[index].gameObject.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                        activeItems.Add(selectedItems[index].gameObject);
                        index++;
                    }
                    else
                    {
                        // Many items
                        ActivateSelectedItems(itemName);
                    }
                }
                else if (addAttempt == TextPanelWorker.AddWordResult.Ignored)
                {
                    index++;
                }
            } while (!(addAttempt == TextPanelWorker.AddWordResult.NoFreeSpace || index >= selectedItems.Count));
        }

        // Runs even when nothing new was added, for example when index is already past the end of
        // the list.
        worker.ArrangeWords();
    }

    /// <summary>
    /// Counts selectedItems entries with exactly this name, skipping null entries; returns 0 when
    /// none match.
    /// </summary>
    private int GetSelectedItemCount(string itemName) {
        int count = 0;
        for (int i = 0; i < selectedItems.Count; i++) {
            GameObject current = selectedItems[i];
            if (null != current && itemName.Equals(current.gameObject.name)) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Switches on every selectedItems entry named itemName, moves it to activeItems and takes it
    /// out of selectedItems.
    /// </summary>
    private void ActivateSelectedItems(string itemName)
    {
        // Hides every scene item that is neither in selectedItems nor already active (an earlier
        // group's items have left selectedItems), so an unlisted lookalike cannot be tapped.
        for (int i = 0; i < allActiveItems.Count; i++)
        {
            if (!selectedItems.Contains(allActiveItems[i]) && !activeItems.Contains(allActiveItems[i]))
            {
                allActiveItems[i].SetActive(false);
            }
        }
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : ActivateSelectedItems - " + itemName);
        // Walks backwards so RemoveAt cannot shift an entry that has not been checked yet.
        for (int i = selectedItems.Count - 1; i >=0; i--)
        {
            var item = selectedItems[i];
            if (null != item && itemName.Equals(item.gameObject.name))
            {
                selectedItems[i].gameObject.GetComponent<Button>().interactable = true;
                selectedItems[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                selectedItems[i].gameObject.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                activeItems.Add(selectedItems[i].gameObject);
                selectedItems.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Looks the name up with underscores removed, so red_apple is looked up as redapple, and falls
    /// back to the raw name when the lookup gives null or empty. The result is also left in the str
    /// field.
    /// </summary>
    public string TranslateWord(string name)
    {
        str = LanguageController.Instance.GetString(name.Replace("_", string.Empty));
        if (str == null || str == string.Empty)
        {
            str = name;
        }
        return str;
    }

    void Update()
    {
        if (keepPreviewHintCount != AppController.Instance.nortevikPlayer.FeaturePreviewHint)
        {
            keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
            this.scope.text = GUIHelper.GetScopeString(-1);
        }

        // isEndGame makes EndGame fire once, even though the count stays zero on later frames.
        if (selectedItemsCount == 0 && !isEndGame)
        {
            isEndGame = true;
            EndGameControllerSherlock.Instance.EndGame();
        }
        if (isNullItems && !isCheckNull)
        {
            // Skips destroyed entries, so "key" items after one are still enabled.
            foreach (GameObject t in needItems)
            {
                if (t == null)
                {
                    continue;
                }
                else if (t.tag == "key")
                {
                    t.gameObject.GetComponent<TransNeedEl>().enabled = true;
                }

            }
            // isCheckNull is never cleared, so the key scan runs at most once, on the first frame
            // isNullItems is set.
            isCheckNull = true;
        }

        if (timerBar != null && !pauseScoreTimer && isStartTimer)
        {
            // Fill is the remaining fraction: with scoreper 5 and timeScore 2.5 the bar is half
            // full, and it drains by real frame time.
            timerBar.fillAmount = timeScore / scoreper;
            timeScore -= Time.deltaTime;

            // On expiry the multiplier drops back to 1 and the timer stops until isStartTimer is
            // set again.
            if (timeScore <= 0)
            {
                timerBar.fillAmount = 0;
                multi.text = string.Empty;
                countClick = 0.8f;
                isStartTimer = false;
                AppController.Instance.ScoreMultiplierValue = 1;
            }
        }

        // While the penalty overlay is up no taps are counted; after maxCountBlack seconds, 3 by
        // default, it hides and the press window starts fresh.
        if (black.activeSelf)
        {
            countBlack += Time.deltaTime;
            if (countBlack > maxCountBlack)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : Update - black ends");
                black.SetActive(false);
                countPress = 0;
                timeClick = 0;
            }
        }
        else
        {
            // A release counts only inside the play area and off any active item, so taps on
            // findable items are not misses.
            if (Input.GetButtonUp("Fire1") && !ignoreClickCounting && GUIHelper.IsPlayArea(Input.mousePosition) &&
                !GUIHelper.IsActiveItem(Input.mousePosition))
            {
                // Without a mouse, the drag distance already stored on AppController is used; a
                // move over 10 counts as a drag, not a tap.
                if (Input.mousePresent) AppController.Instance.summaryTouchMoving = 
                    Vector3.Distance(Input.mousePosition, AppController.Instance.mouseDownPosition);
                if (AppController.Instance.summaryTouchMoving > 10)
                {
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : summaryTouchMoving = " + AppController.Instance.summaryTouchMoving);
                }
                else
                {
                    countPress++;
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : Update - countPress = " + countPress);
                }
            }

            // The window clock starts only after the first counted miss.
            if (countPress > 0)
            {
                timeClick += Time.deltaTime;
            }

            // Fewer than maxCountPress misses within maxTimeClick seconds clears the window: with
            // the defaults, 5 misses with the clock past 15 seconds reset both counters to 0.
            if (timeClick > maxTimeClick && countPress < maxCountPress)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : Update - timer ends && not enought clicks");
                countPress = 0;
                timeClick = 0;
            }

            // Reaching maxCountPress, 6 by default, triggers the penalty unless the score screen
            // is showing, in which case only the count is cleared; timeClick is left for the
            // overlay's end to reset.
            if (countPress >= maxCountPress)
            {
                EndScreenResiser endScreen = FindObjectOfType<EndScreenResiser>();
                if (endScreen != null && endScreen.gameObject.activeSelf ) {
                    NortevikUtils.NortevikDebugOut("Skip bonus - score dialog is opened");
                    countPress = 0;
                } else {
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFind : Update - PlayPenalty");
                    black.SetActive(true);
                    countBlack = 0;

                    AppController.Instance.AudioManager.PlayPenalty();
                    // Takes a flat 2000 points off and refreshes the score text.
                    AppController.Instance.ScoreValue -= 2000;
                    score.text = AppController.Instance.ScoreValue.ToString();

                    // The multiplier and its display are reset only when a timer bar exists.
                    if (timerBar != null)
                    {
                        countClick = 0.8f;
                        multi.text = string.Empty;
                        timerBar.fillAmount = 0;
                        AppController.Instance.ScoreMultiplierValue = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks maxItems objects for repeat visits. If enough unplayed objects exist, the first
    /// maxItems of them are used. Otherwise unplayed objects come first and then shuffled played
    /// ones; the first maxItems are split into name groups and singles. Whole groups go in first,
    /// capped at maxItems, then singles fill the rest.
    /// </summary>
    private void AddRandomItemsToSelectedItems(int maxItems)
    {
        selectedItems.Clear();
        // Replaces any earlier played list with the stored one for this level; the new picks'
        // names are appended to it at the end.
        playedItemsNames = AppController.GetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex);

        List<GameObject> playedObjs = new List<GameObject>();
        List<GameObject> unplayedObjs = new List<GameObject>();
        // Sorts allActiveItems by whether their image name is already in the played list.
        ItemsHelper.SplitItemsObjsByImageNames(playedItemsNames, allActiveItems, playedObjs, unplayedObjs);

        // Add unique objects
        ItemsHelper.RandomizeList(playedObjs);
        if (unplayedObjs.Count >= maxItems)
        {
            selectedItems.AddRange(unplayedObjs.GetRange(0, maxItems));
            // Add all names of that objs to played items
            ItemsHelper.AddUniqueObjectImageNamesToList(playedItemsNames, selectedItems);
            return;
        }

        // Group unplayedObjs and playedObjs
        List<GameObject> allObjects = new List<GameObject>();
        allObjects.AddRange(unplayedObjs);
        allObjects.AddRange(playedObjs);

        List<List<GameObject>> myGroups = new List<List<GameObject>>();
        List<GameObject> uniqueItems = new List<GameObject>();
        
        // Groups are looked up in all of allObjects, not only in the first maxItems, so a group
        // can pull in members from beyond that range. Example: maxItems 4 and allObjects A, B, C,
        // D, B give the group B, B first; singles A and C then fill the last two places, and D is
        // left out.
        List<GameObject> firstPartObjects = allObjects.GetRange(0, maxItems);
        while (firstPartObjects.Count > 0) {
            GameObject current = firstPartObjects[0];
            string realName = current.name;
            List<GameObject> elementsWithName = ItemsHelper.GetElementsWithName(allObjects, realName);
            if (elementsWithName.Count == 1)
            {
                uniqueItems.Add(current);
                firstPartObjects.Remove(current);
            }
            else {
               myGroups.Add(elementsWithName);
               ItemsHelper.RemoveListFromList(firstPartObjects, elementsWithName);
            }
        }
        if (myGroups.Count > 0)
        {
            for (int i = 0; i < myGroups.Count; i++)
            {
                for (int j = 0; j < myGroups[i].Count; j++)
                {
                    // Entries past maxItems are dropped, so a large group can be cut short at the
                    // cap.
                    if (selectedItems.Count < maxItems) {
                        selectedItems.Add(myGroups[i][j]);
                    }
                }
            }
        }
        int missingObjectsCount = maxItems - selectedItems.Count;
        if (missingObjectsCount > 0 && uniqueItems.Count > 0)
        {
            selectedItems.AddRange(uniqueItems.GetRange(0, missingObjectsCount));
        }
        // Add all names of that objs to played items
        ItemsHelper.AddUniqueObjectImageNamesToList(playedItemsNames, selectedItems);
    }

    /// <summary>
    /// Writes the current played-name list under this level's build index; nothing is stored until
    /// this is called.
    /// </summary>
    public void SavePlayedItemsToPrefs() {
        AppController.SetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex, playedItemsNames);
    }

    /// <summary>
    /// Returns the sprite of the first activeItems entry with this exact name, or null when none
    /// matches.
    /// </summary>
    public Sprite GetSpriteFromSelectedItemsByItemName(string itemName) {
        foreach (GameObject go in activeItems)
        {
            if (null != go && go.name.Equals(itemName))
            {
                return go.GetComponent<Image>().sprite;
            }
        }
        return null;
    }
}
