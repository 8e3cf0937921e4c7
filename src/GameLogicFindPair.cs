/*
 * Runs one pair-finding round: it chooses groups of objects that share a name or sprite, lists
 * each name once on the word panel and makes every member tappable. InitGameLogicFind picks
 * selectedItems from PlayerPrefs state, prunes allActiveItems down to the selection with
 * RemoveInactiveItems, appends needItems, shuffles and fills the panel. Each name the panel takes
 * moves all its members from selectedItems to activeItems. Update refreshes the hint text, ends
 * the game once activeItems is empty after initialisation, drains the multiplier timer, and
 * answers runs of missed taps with a timed black overlay.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using lannebex.domain;

public class GameLogicFindPair : MonoBehaviour
{
    public float timeScore = 5f;
    public float maxTimeClick = 15f;
    public float maxCountBlack = 3f;
    public int maxCountPress = 6;
    public bool initOnStart;

    /// <summary>
    /// Set in Awake, so the last instance woken is the one reached through this static handle.
    /// </summary>
    public static GameLogicFindPair Instance;
    public List<GameObject> nonselectedItems;
    /// <summary>
    /// Pruned by RemoveInactiveItems, so after initialisation it holds only objects that were
    /// selected.
    /// </summary>
    public List<GameObject> allActiveItems;
    /// <summary>
    /// Becomes the same list object as firstElements or secondElements in the first two visit
    /// branches, so removals from it change that group too.
    /// </summary>
    public List<GameObject> selectedItems;
    /// <summary>
    /// Items whose names the panel holds; Update ends the game when this list is empty.
    /// </summary>
    public List<GameObject> activeItems;
    private List<string> playedItemsNames;
    public List<GameObject> needPosition;
    public List<GameObject> panelUIPoint;
    public List<GameObject> needItems;
    public GameObject oldItem;
    public GameObject newItem;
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

    public float countClick;
    public float scoreper;
    public int ItemsToFind;
    /// <summary>
    /// Position in selectedItems where the panel fill resumes; it moves only when a word is
    /// ignored.
    /// </summary>
    public int index;
    public int pointNum;
    public float timeClick;
    public float countBlack;
    public int countPress;
    int k;
    int j;
    int count;
    int keepPreviewHintCount;

    string str;
    /// <summary>
    /// Gates the end-of-game test in Update as well as repeat calls to InitGameLogicFind.
    /// </summary>
    private bool logicInitialized;

    private void Awake()
    {
        Instance = this;
        logicInitialized = false;
    }

    private void Start()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Start()");
        if (initOnStart) InitGameLogicFind();
        initCatcher();
    }

    /// <summary>
    /// Adds a Button and BackCatcher to the parent of the Items object, with no press tint; when a
    /// Button is already there, nothing is added.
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
    /// No key selects firstElements, a stored 1 selects secondElements, and any other value draws
    /// random groups. A UnityException is logged and the append, shuffle and fill still run.
    /// </summary>
    public void InitGameLogicFind()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : InitGameLogicFind()");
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
                // Remove useless items
                RemoveInactiveItems(0);
                // At this point selectedItems holds only the chosen group; need items are appended
                // after the pruning.
                playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);
            }
            else
            {
                if (PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) == 1)
                {
                    Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");

                    selectedItems = secondElements;
                    // Remove useless items
                    RemoveInactiveItems(0);
                    playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);
                    playedItemsNames.AddRange(ItemsHelper.GetElementsImageNames(firstElements));
                }
                else
                {
                    Debug.Log("Add random items to active list");
                    Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");

                    // Asks for ItemsToFind minus the need items; the random picker treats twice
                    // this number as its limit on added objects.
                    AddRandomItemsToSelectedItems(this.ItemsToFind - this.needItems.Count());
                }
            }
            NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : selectedItems - " + selectedItems.Count + " elements");

        }
        catch (UnityException e)
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : UnityException - " + e.Message);
        }
        
        selectedItems.AddRange(needItems);

        ItemsHelper.RandomizeList(selectedItems);
        AddSelectedItemsToTextPanel();
    }

    /// <summary>
    /// Walks allActiveItems from index, hiding and removing each object not in selectedItems. After
    /// a removal, index is stepped back so the object that shifts into the same slot is checked
    /// next. Example: A, X, B with A and B selected keeps A, removes X so B moves to slot 1, then
    /// checks and keeps B. Each position costs one recursive call.
    /// </summary>
    private void RemoveInactiveItems(int index) {
        if (index < allActiveItems.Count)
        {
            if (!selectedItems.Contains(allActiveItems[index]))
            {
                allActiveItems[index].SetActive(false);
                allActiveItems.Remove(allActiveItems[index]);
                // Current item is destroyed
                index--;
            }
            index++;
            RemoveInactiveItems(index);
        }
    }

    /// <summary>
    /// Fills the panel from index until TryAddWord reports no free space or the list runs out,
    /// passing the count of same-named items with each word. Example: P, Q, P, Q from index 0 adds
    /// P and removes both P entries, so index 0 now holds Q.
    /// </summary>
    public void AddSelectedItemsToTextPanel()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : AddSelectedItemsToTextPanel");
        TextPanelWorker worker = TextPanel.GetComponent<TextPanelWorker>();
        // Filling TextPanelEl(s)
        if (index < selectedItems.Count)
        {
            TextPanelWorker.AddWordResult addAttempt;
            do
            {
                var itemName = selectedItems[index].gameObject.name;
                var localizedItemName = this.TranslateWord(selectedItems[index].gameObject.name);
                int itemCount = GetSelectedItemCount(itemName);
                addAttempt = worker.TryAddWord(itemName, localizedItemName, itemCount);
                if (addAttempt == TextPanelWorker.AddWordResult.WasAdded)
                {
                    // Every WasAdded activates and removes all same-named items, so index moves
                    // only on Ignored.
                    ActivateSelectedItems(itemName);
                }
                else if (addAttempt == TextPanelWorker.AddWordResult.Ignored)
                {
                    index++;
                }
            } while (!(addAttempt == TextPanelWorker.AddWordResult.NoFreeSpace || index >= selectedItems.Count));
        }

        worker.ArrangeWords();
    }

    /// <summary>
    /// Counts selectedItems entries with exactly this name, skipping nulls; returns 0 when none
    /// match.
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
    /// Switches on every entry named itemName, moves it to activeItems and removes it from
    /// selectedItems, walking backwards so removal skips nothing.
    /// </summary>
    private void ActivateSelectedItems(string itemName)
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : ActivateSelectedItems - " + itemName);
        for (int i = selectedItems.Count - 1; i >= 0; i--)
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
    /// Looks the name up with underscores removed and falls back to the raw name when the result is
    /// null or empty; the result is also kept in str.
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

        // The end test uses activeItems, which is empty until the panel has activated at least one
        // item, so it waits until the logic has been initialised.
        if (logicInitialized && activeItems.Count == 0 && !isEndGame)
        {
            isEndGame = true;
            EndGameControllerSherlock.Instance.EndGame();
        }
        // isCheckNull is never cleared, so this key scan runs at most once; null entries are
        // skipped.
        if (isNullItems && !isCheckNull)
        {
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
            isCheckNull = true;
        }

        if (timerBar != null && !pauseScoreTimer && isStartTimer)
        {
            // Fill is timeScore over scoreper: 2.5 of 5 seconds left shows half a bar.
            timerBar.fillAmount = timeScore / scoreper;
            timeScore -= Time.deltaTime;

            if (timeScore <= 0)
            {
                timerBar.fillAmount = 0;
                multi.text = string.Empty;
                // On expiry countClick drops to 0, the timer stops and the multiplier returns to
                // 1.
                countClick = 0;
                isStartTimer = false;
                AppController.Instance.ScoreMultiplierValue = 1;
            }
        }

        // While the overlay shows, taps are not counted; after maxCountBlack seconds it hides and
        // both press counters restart.
        if (black.activeSelf)
        {
            countBlack += Time.deltaTime;
            if (countBlack > maxCountBlack)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - black ends");
                black.SetActive(false);
                countPress = 0;
                timeClick = 0;
            }
        }
        else
        {
            // Counts a release only in the play area and off active items; without a mouse, the
            // stored drag distance decides, and a move over 10 is a drag, not a tap.
            if (Input.GetButtonUp("Fire1") && !ignoreClickCounting && GUIHelper.IsPlayArea(Input.mousePosition) &&
                !GUIHelper.IsActiveItem(Input.mousePosition))
            {
                if (Input.mousePresent) AppController.Instance.summaryTouchMoving =
                    Vector3.Distance(Input.mousePosition, AppController.Instance.mouseDownPosition);
                if (AppController.Instance.summaryTouchMoving > 10)
                {
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : summaryTouchMoving = " + AppController.Instance.summaryTouchMoving);
                }
                else
                {
                    countPress++;
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - countPress = " + countPress);
                }
            }

            if (countPress > 0)
            {
                timeClick += Time.deltaTime;
            }

            // Fewer than maxCountPress misses once timeClick passes maxTimeClick clears the
            // window.
            if (timeClick > maxTimeClick && countPress < maxCountPress)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - timer ends && not enought clicks");
                countPress = 0;
                timeClick = 0;
            }

            // At maxCountPress misses the penalty applies unless the score screen is active:
            // overlay on, 2000 points off, and the multiplier reset when a timer bar exists.
            if (countPress >= maxCountPress)
            {
                EndScreenResiser endScreen = FindObjectOfType<EndScreenResiser>();
                if (endScreen != null && endScreen.gameObject.activeSelf)
                {
                    NortevikUtils.NortevikDebugOut("Skip bonus - score dialog is opened");
                    countPress = 0;
                }
                else
                {
                    NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - PlayPenalty");
                    black.SetActive(true);
                    countBlack = 0;

                    AppController.Instance.AudioManager.PlayPenalty();
                    AppController.Instance.ScoreValue -= 2000;
                    score.text = AppController.Instance.ScoreValue.ToString();
                    if (timerBar != null)
                    {
                        countClick = 0f;
                        multi.text = string.Empty;
                        timerBar.fillAmount = 0;
                        AppController.Instance.ScoreMultiplierValue = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws whole sprite-name groups. allObjects is the same list object as allActiveItems, so
    /// anything RandomizeList does to it happens to allActiveItems. For each object not yet
    /// selected, every object with the same sprite name is added, itself included, while fewer than
    /// twice maxItems have been added; the Contains test stops a group from being added again when
    /// its other members come up. Groups go in whole, so the total can pass the limit: with
    /// maxItems 3 and 5 added, a pair brings it to 7.
    /// </summary>
    private void AddRandomItemsToSelectedItems(int maxItems)
    {
        selectedItems.Clear();
        // SavePlayedItemsToPrefs writes this list back; nothing in this method adds the new picks
        // to it.
        playedItemsNames = AppController.GetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex);
        Debug.Log("playedItemsNames.count = " + playedItemsNames.Count);

        List<GameObject> allObjects = allActiveItems;
        ItemsHelper.RandomizeList(allObjects);

        int addedCount = 0;
        for (int i = 0; i < allObjects.Count; i++)
        {
            if (addedCount < maxItems * 2 && !selectedItems.Contains(allObjects[i])) {
                string spriteName = GUIHelper.GetSpriteName(allObjects[i]);
                foreach (GameObject go in allObjects) {
                    if (GUIHelper.GetSpriteName(go) == spriteName)
                    {
                        selectedItems.Add(go);
                        addedCount++;
                    }
                }
            }
        }
        // Prunes the scene to the picked groups before the need items are appended.
        RemoveInactiveItems(0);
    }

    /// <summary>
    /// Writes the current played-name list under this level's build index.
    /// </summary>
    public void SavePlayedItemsToPrefs()
    {
        AppController.SetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex, playedItemsNames);
    }

    /// <summary>
    /// Searches selectedItems, which entries leave once their name is on the panel, so activated
    /// items are not found here; returns the first exact match's sprite or null.
    /// </summary>
    public Sprite GetSpriteFromSelectedItemsByItemName(string itemName)
    {
        foreach (GameObject go in selectedItems)
        {
            if (null != go && go.name.Equals(itemName))
            {
                return go.GetComponent<Image>().sprite;
            }
        }
        return null;
    }
}
