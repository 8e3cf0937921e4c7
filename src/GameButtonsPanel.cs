/*
 * Runs the in-level hint buttons and level navigation. Start works out the game mode from the
 * components on the GameController object. Hits then picks a target for that mode, lassoes it and
 * scrolls the view to it, or rotates a puzzle piece upright, and locks the hint button. The lock
 * is the useHints flag, which the HintBlockTimer coroutine releases when its countdown in timeout
 * runs past zero; a press while locked opens an offer dialog instead. OnButtonClickScope and
 * textItemClick form a two-step preview: the first highlights the word list, the second shows the
 * tapped item's picture and charges one preview.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameButtonsPanel : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it points at the most recently awoken panel; GameButtonsScrollBar calls
	/// into the panel through it.
	/// </summary>
	public static GameButtonsPanel Instance;

    //hint type
    public enum HintsType
    {
        find,
        puzzle,
        difference,
        findpair,
        /// <summary>
        /// Set when the scene has no GameController; Hits then only logs and never locks the
        /// button.
        /// </summary>
        other
    }

    //hint objects
    [SerializeField]
    private   GameObject          prefabOval;

    /// <summary>
    /// Target chosen by the latest Hits call; PuzzleRotateHits reads it on every step of its
    /// rotation.
    /// </summary>
    private   GameObject          hintObj;
    /// <summary>
    /// Lasso instance currently on screen, or null; DeleteOval destroys it and resets it to null.
    /// </summary>
    private   GameObject          tmpOval;
    [SerializeField]
    public    GameObject          scrollMenu;
    [SerializeField]
    public    GameObject          photoHintBG;
    [SerializeField]
    private   GameObject          _btnHint;
	public    GameObject          DialogGO;
    public    GameObject          ShopGO;
    Sprite                        _spriteEnableHint;
    public Sprite hintButtonEmptySprite;
    public Sprite hintButtonSprite;

	public GameObject activityIndicator;

    Text lightText;
	//---------------------------
	//FOR scrollBar
	//---------------------------
	Vector3 startPos;
    Vector3 needPos;

	public Sprite sprite;
    Image img;
	float startRotate;
	int   endRotate;

	/// <summary>
	/// Incremented once for each Hits call that sets the hint lock.
	/// </summary>
	public int countHint;
	/// <summary>
	/// Incremented on each textItemClick, that is, once per preview picture opened.
	/// </summary>
	public int countScope;

	/// <summary>
	/// True while the scroll menu is at needPos; it is flipped as soon as a move starts, not when
	/// the move ends.
	/// </summary>
	bool  pressMission;
    /// <summary>
    /// True while MoveScrollBar runs; MenuOpenOrClose ignores presses until it is cleared.
    /// </summary>
    bool              moveScrollBar;
    /// <summary>
    /// True while LightItem's word highlight is on; DarkItem clears it, and so does CloseLight in
    /// puzzle mode.
    /// </summary>
    bool              lightItem;

    public HintsType  hintsType;
    /// <summary>
    /// Hint lock: set when a hint is given and cleared only by StopsHintBlockTimer; while it is
    /// true, Hits offers the fast-hint dialog instead.
    /// </summary>
    bool              useHints = false;
    /// <summary>
    /// Seconds left on the hint lock; HintBlockTimer displays it and counts it down.
    /// </summary>
    public int        timeout  = 0;

    /// <summary>
    /// Picture currently lassoed; the lasso sits under the picture's parent rather than under the
    /// picture, so Update re-aligns it after a screen resize.
    /// </summary>
    GameObject        hintedObject;
	//---------------------------
	void Awake(){

		Instance = this;

	}

	// Use this for initialization
	 void Start()

	{

        // Menu positions are captured only when a scroll menu is assigned; needPos keeps the
        // menu's x and moves it to half the main panel height, and startPos is where
        // MenuOpenOrClose returns it.
        if (this.scrollMenu != null)
        {
            // The resizer runs before startPos is read, so the resting position already includes
            // any change it makes.
            if (null!=this.scrollMenu.GetComponent<PopupMenuPanelResizer>())
            {
                scrollMenu.GetComponent<PopupMenuPanelResizer>().InitPopupMenuPanelResizer();
            }

            startPos = scrollMenu.transform.position;
            needPos  = new Vector3(scrollMenu.transform.position.x, lannebex.domain.AppController.Instance.GUIParams.MainPanelHeight / 2, 0);
            _spriteEnableHint = _btnHint.GetComponent<Image>().sprite;
        }

        //set hint type
        GameObject oGameController;

        // The game-logic components on GameController are tested in this order: find, puzzle,
        // findpair, difference; if none matches, hintsType keeps the value it already had.
        oGameController = GameObject.Find("GameController");
        if (oGameController == null)
        {
            // Returning here skips only mode detection; the menu setup above has already run.
            hintsType = HintsType.other;
            return;
        }

        if (oGameController.GetComponent<GameLogicFind>() != null)
        {
            this.hintsType = HintsType.find;
        }
        else
        if (oGameController.GetComponent<GameLogicPuzzle>() != null)
        {
            this.hintsType = HintsType.puzzle;
        }
        else
        if (oGameController.GetComponent<GameLogicFindPair>() != null)
        {
            this.hintsType = HintsType.findpair;
        }
        else
        if (oGameController.GetComponent<GameLogicDifference>() != null)
        {
            this.hintsType = HintsType.difference;
        }
	}

	/// <summary>
	/// Screen size last seen by HintAdjustment; both start at 0, so the first Update runs it.
	/// </summary>
	private float _ScreenWidth;
	private float _ScreenHeight;
	void Update()
	{
		// The size is polled every frame because the picture lasso is not a child of its picture
		// and does not follow layout changes on its own.
		if (_ScreenWidth != Screen.width || _ScreenHeight != Screen.height)
		{
			HintAdjustment();
		}
	}

	void HintAdjustment()
	{
		_ScreenWidth = Screen.width;
		_ScreenHeight = Screen.height;
		// Only a picture hint sets hintedObject; a word lasso is parented to its word and needs no
		// re-alignment. z stays at 1, as in DoHintObj.
		if (hintedObject != null && tmpOval != null)
		{
			tmpOval.GetComponent<RectTransform>().position = new Vector3(hintedObject.GetComponent<RectTransform>().position.x, hintedObject.GetComponent<RectTransform>().position.y, 1);
		}
	}
		
	void OnApplicationQuit()
	{
		NortevikUtils.NortevikDebugOut("***** GameButtonPanel:OnApplicationQuit");
		// Stops every coroutine started on this panel, including a running hint countdown.
		StopAllCoroutines();
	}

    //FOR UI BUTTON 
    public void Replay()
    {
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Replay");

		// Reloads the active scene by its build index.
		lannebex.domain.AppController.Instance .MoveToLevel (SceneManager.GetActiveScene().buildIndex, true);
	}

	public void Next()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");

		// Loads the next scene in build order, so index 5 leads to 6.
		lannebex.domain.AppController.Instance .MoveToLevel (SceneManager.GetActiveScene().buildIndex + 1, true);
	}

	public void MenuButtonClickAfterLevelEnd()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : MenuButtonClickAfterLevelEnd");

		// Build index 1 is the target of every menu and map button in these scripts.
		lannebex.domain.AppController.Instance .MoveToLevel (1, true);
	}

	public void Menu()
	{
        lannebex.domain.AppController.Instance.AudioManager.PlayMenuButton ();
		lannebex.domain.AppController.Instance .MoveToLevel (1, false);
	}

    private void MenuOpenOrClose()
    {
        // A press during a move is ignored, because moveScrollBar stays true until MoveScrollBar
        // finishes; two coroutines would otherwise compete over the position.
        if ((pressMission == false) && (moveScrollBar == false))
        {
            moveScrollBar = true;

            StartCoroutine(MoveScrollBar(needPos));

            pressMission = true;
        }
        else
        if ((pressMission == true) && (moveScrollBar == false))
        {
            moveScrollBar = true;

            StartCoroutine(MoveScrollBar(startPos));

            pressMission = false;
        }
    }

    public void closeMenuIfNeeded()
    { 
    
    }

    /// <summary>
    /// Undoes the preview state: the word highlight from OnButtonClickScope and the picture shown
    /// by textItemClick.
    /// </summary>
    public void removeWordsHighlightingIfNeeded()
    { 
        if (lightItem)
        {
            DarkItem();
        }
        if ((photoHintBG != null) && (photoHintBG.activeSelf))
        {
            photoHintBG.SetActive(false);
        }
    }

    public void HandleAndroidBackButtonPress()
    {
        closeMenuIfNeeded();
        removeWordsHighlightingIfNeeded();
    }

    /// <summary>
    /// Scrolls the level view toward the target, then attaches a lasso that DeleteOval removes 3
    /// seconds later.
    /// </summary>
    private void DoHintObj(GameObject ObjToBeHinted)
    {
        ScrollMoveToObj (ObjToBeHinted);
        tmpOval = Instantiate(prefabOval);
        tmpOval.name = "HintLasso"; 

        // An object without PickItem is treated as a list word: the lasso becomes the word's
        // child, centred at z 1.
        if (ObjToBeHinted.GetComponent<PickItem>() == null) // word
        {
            tmpOval.transform.SetParent(ObjToBeHinted.transform);
            tmpOval.GetComponent<RectTransform>().localScale = Vector3.one;
            tmpOval.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
        }
        else // picture
        {
            // hintedObject is recorded so that HintAdjustment can keep the lasso over the picture
            // after a resize.
            hintedObject = ObjToBeHinted;
            ObjToBeHinted.GetComponent<PickItem>().lassoGO  = tmpOval; 
            tmpOval.transform.SetParent(ObjToBeHinted.transform.parent); // parent is rect, because child cant rotate
            tmpOval.GetComponent<RectTransform>().localScale = Vector3.one;
            // The world position is copied because the lasso's parent is not the picture's own
            // transform.
            tmpOval.GetComponent<RectTransform>().position = new Vector3(ObjToBeHinted.GetComponent<RectTransform>().position.x, ObjToBeHinted.GetComponent<RectTransform>().position.y, 1);
        }
        // Invoke finds the method by its name, so renaming DeleteOval would silently stop the
        // lasso from being removed.
        Invoke("DeleteOval", 3f);
    }

    /// <summary>
    /// Show random remain item, which not in hide-zone yet.
    /// Item will be animated for some seconds.
    /// </summary>
    public void Hits(Text _timerText)
    {
        // scrollbar closing if needed
        closeMenuIfNeeded();
        // Clearing the overlays first keeps a highlighted list or a preview picture from covering
        // the hint.
        removeWordsHighlightingIfNeeded();

        // A new hint can start only after HintBlockTimer has released the lock.
        if (!this.useHints)
        {
            lannebex.domain.AppController.Instance.AudioManager.PlayHint();
            // Reset so that the null check after the findpair branch cannot reuse an earlier
            // target.
            this.hintObj = null;

            if (this.hintsType == HintsType.find)
            {
                // Every active item with a live GameObject is a candidate, and one is picked at
                // random.
                List<GameObject> hintObjList = new List<GameObject>();

                for (int i = 0; i < GameLogicFind.Instance.activeItems.Count; i++)
                {
                    GameObject hitObj = GameLogicFind.Instance.activeItems[i].gameObject;
                    if (hitObj != null)
                    {
                        hintObjList.Add(hitObj);
                    }

                }

                int randindex = 0;
                // if Hints count more than 0
                if (hintObjList.Count > 0)
                {
                    this.useHints = true;
                    // Random.Range with ints excludes the upper bound, so with 4 candidates
                    // randindex is 0 to 3.
                    randindex = UnityEngine.Random.Range(0, hintObjList.Count);
                    // set hintObj
                    this.hintObj = hintObjList[randindex].gameObject;
                }

                if (this.useHints && this.hintObj != null)
                {
                    this.DoHintObj(this.hintObj);
                }
            }
            else if (this.hintsType == HintsType.puzzle)
            {
                // If every piece already sits at 0 degrees there is nothing to hint, so useHints
                // stays false, as in the find branch.
                List<GameObject> hintObjList = new List<GameObject>();

                // Only pieces whose z rotation is not exactly 0 qualify.
                for (int i = 0; i < GameLogicPuzzle.Instance.allActiveItems.Count; i++)
                {
                    GameObject hitObj = GameLogicPuzzle.Instance.allActiveItems[i].gameObject;
                    if (hitObj != null)
                    {
                        if (GameLogicPuzzle.Instance.allActiveItems[i].gameObject.transform.eulerAngles.z != 0)
                        {
                            hintObjList.Add(hitObj);
                        }
                    }
                }
                if (hintObjList.Count > 0)
                {
                    this.useHints = true;
                    int randindex = UnityEngine.Random.Range(0, hintObjList.Count);
                    this.hintObj = hintObjList[randindex].gameObject;
                    // The coroutine turns the piece back; puzzle mode uses neither the lasso nor
                    // the scroll.
                    StartCoroutine(PuzzleRotateHits());
                }
            }
            else if (this.hintsType == HintsType.difference)
            {
                // Difference mode leaves the visual hint to GameLogicDifference and keeps only the
                // lock and the timer here.
                if (GameLogicDifference.Instance.countDiff != 0)
                {
                    this.useHints = true;
                    GameLogicDifference.Instance.DifferenceHint();
                }
            }
            else if (this.hintsType == HintsType.findpair)
            {
                // With a first card open (newItem), the loop looks for another active item with
                // the same sprite name; it runs to the end, so the last match wins.
                if (GameLogicFindPair.Instance.newItem != null)
                {
                    for (int i = 0; i < GameLogicFindPair.Instance.activeItems.Count; i++)
                    {
                        GameObject hitObj = GameLogicFindPair.Instance.activeItems[i].gameObject;
                        if ((GUIHelper.GetSpriteName(hitObj) == GUIHelper.GetSpriteName(GameLogicFindPair.Instance.newItem)) && hitObj != GameLogicFindPair.Instance.newItem)
                        {
                            this.useHints = true;
                            this.hintObj = hitObj;
                        }
                    }
                }
                else
                {
                    // With no card open, the first live active item is hinted; the loop stops as
                    // soon as useHints turns true.
                    for (int i = 0; (!this.useHints) && (i < GameLogicFindPair.Instance.activeItems.Count); i++)
                    {
                        GameObject hitObj = GameLogicFindPair.Instance.activeItems[i].gameObject;
                        if (hitObj != null)
                        {
                            this.useHints = true;
                            this.hintObj = hitObj;
                        }
                    }
                }

                if (this.useHints && this.hintObj != null)
                {
                    this.DoHintObj(this.hintObj);
                }

            }
            // TRANSITION LEVEL
            else
            {
                // No lock is set here, so the button stays usable and no countdown starts.
                NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Hint for Transiton scene");
            }

            // do hint animation 
            if (this.useHints)
            {
                // The empty sprite shows the lock; StopsHintBlockTimer restores hintButtonSprite.
                _btnHint.GetComponent<Image>().sprite = hintButtonEmptySprite;

                countHint++;
                timeout = 10;
                // Lock length in seconds: 4 with fast hints, 5 in a debug build, otherwise the TAG
                // value; if that value does not parse as an int, 30.
                if (lannebex.domain.AppController.Instance.nortevikPlayer.FeatureFastHint)
                {
                    timeout = 4;
                }
                else if (lannebex.domain.AppController.isDebugBuild)
                {
                    timeout = 5;
                }
                else if (!int.TryParse(lannebex.domain.AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_HintTimeout), out timeout))
                {
                    timeout = 30;
                }
                // sub that, tab shows from 3 sec 
                if (GameObject.Find("HintInfoTab") != null)
                {
                    timeout = 3;
                    GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().CloseTabHelper("Hint", 0);
                }

                // The countdown releases the lock when it ends.
                StartCoroutine(HintBlockTimer(_timerText));
            }
        }
        else
        {
            // Locked press: players with fast hints get nothing, and others see the fast-hint
            // offer if DialogGO is set.
            if (!lannebex.domain.AppController.Instance.nortevikPlayer.FeatureFastHint
                && null != DialogGO)
            {
                closeMenuIfNeeded();
                removeWordsHighlightingIfNeeded();

                DialogGO.GetComponent<SuggestDialogManager>().OpenDialog(SuggestDialogManager.DialogType.FastHint);
                DialogGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
                DialogGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
            }
        }
    }

	/// <summary>
	/// Scrolls the level ScrollRect so that the target's anchor centre becomes the normalized
	/// scroll position.
	/// </summary>
	public void ScrollMoveToObj(GameObject hitObj){

		GameObject scrollCanvas = GameObject.Find ("LevelCanvas");
		if (this.hintsType == HintsType.difference){
			// Difference levels scroll the left canvas and raise GameLogicDifference.moving, which
			// moveScroll clears when it ends.
			scrollCanvas = GameObject.Find ("LevelCanvasLeft");
			if (scrollCanvas && GameLogicDifference.Instance){
				GameLogicDifference.Instance.moving = true;
			}
		}
        if (scrollCanvas != null)
        {
            NortevikUtils.NortevikDebugOut ("TIMETRAP GameButtonsPanel : ScrollMoveToObj - Pick " + hitObj.name + "\nPosition: " + hitObj.transform.position.ToString() + "\nlocalPosition: " + hitObj.transform.localPosition.ToString() + "\n");

			ScrollRect scroll = scrollCanvas.GetComponentInChildren<ScrollRect> ();
			RectTransform rect = hitObj.GetComponent<RectTransform> ();
			// Anchor midpoint as a 0-1 fraction of the parent: anchors (0.2,0.4) and (0.4,0.6)
			// give (0.3,0.5). The object's anchors must mark its place in the scroll content.
			Vector2 localEndPosition = (rect.anchorMin + rect.anchorMax) /2f ;
			StartCoroutine(moveScroll(scroll, scroll.normalizedPosition, localEndPosition, 1f));


        }
        else
        {
			NortevikUtils.NortevikDebugError ("TIMETRAP GameButtonsPanel : ScrollMoveToObj - LevelCanvas == null");
        }
    }
	/// <summary>
	/// Interpolates normalizedPosition over time seconds of frame time, one step per frame.
	/// </summary>
	IEnumerator moveScroll(ScrollRect scroll, Vector2 startPosition, Vector2 endPosition, float time){
		float elapsedTime = 0;
		while(elapsedTime < time){
			Vector2 newPosition = Vector2.Lerp(startPosition, endPosition,(elapsedTime/time));
			scroll.normalizedPosition = newPosition;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// Cleared whenever any scroll finishes, not only in difference mode.
		if (GameLogicDifference.Instance){
			GameLogicDifference.Instance.moving = false;
		}

	}	

	IEnumerator PuzzleRotateHits()
	{
        // Each step adds angleStep degrees, and the loop stops once z is within one step of 0 from
        // either side; with step 10 and z 270 it goes 280, ..., 350, then stops and snaps to 0.
        float angleStep = lannebex.domain.AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed;
        while (hintObj.transform.eulerAngles.z > angleStep && hintObj.transform.eulerAngles.z < (360 - angleStep))
		{
            hintObj.transform.eulerAngles = new Vector3(0, 0, hintObj.transform.eulerAngles.z + lannebex.domain.AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed);
			// The wait is 0.3 of the last frame time, so each step takes about one frame.
			yield return new WaitForSeconds(Time.deltaTime * 0.3f);
		}

        hintObj.transform.rotation = Quaternion.Euler(0, 0, 0);
		// Piece names must be 1-based integers: piece "3" sets puzzlesRot[2], and int.Parse throws
		// on any other name.
		GameLogicPuzzle.Instance.puzzlesRot[int.Parse(hintObj.name) - 1] = 1;

		// The rotation check runs only after the piece has been marked upright.
		GameLogicPuzzle.Instance.CheckPuzzleRotation();
	}

	/// <summary>
	/// Called through the Invoke in DoHintObj; it clears hintedObject so HintAdjustment stops
	/// moving a lasso that no longer exists.
	/// </summary>
	void DeleteOval(){
		if (tmpOval){
			if (hintedObject){
				hintedObject.GetComponent<PickItem>().lassoGO = tmpOval;
				hintedObject = null;
			}
			Destroy(tmpOval);
			tmpOval = null;
		}
	}

    /// <summary>
    /// Display scope where needed item is hiding (need for item finding level)
    /// </summary>
    public void OnButtonClickScope()
    {
        // close menu
        closeMenuIfNeeded();
        // The player's remaining previews; an open tutorial tab lets the preview run even at 0.
        int previewCount = lannebex.domain.AppController.Instance.nortevikPlayer.FeaturePreviewHint;
        GameObject PreviewInfoTab = GameObject.Find("PhotoHintInfoTab");
        // do it if count >0
        if (previewCount > 0 || PreviewInfoTab != null)
        {
            // Only find levels act on the press; other modes ignore it while a preview is
            // available.
            if (this.hintsType == HintsType.find)
            {
                // The button toggles: the first press highlights the words, the second removes the
                // highlight.
                if (!lightItem)
                {

                    LightItem(); // display words highlighting

                    lightText = transform.GetChild(0).GetComponent<Text>();

                    // show tab before anything 
                    if (PreviewInfoTab != null)
                    {
                        PreviewInfoTab.GetComponentInChildren<Text>().text = LanguageController.Instance.GetString("Select an object to hint");
                        PreviewInfoTab.GetComponentInChildren<Text>().gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
                        PreviewInfoTab.transform.rotation = Quaternion.Euler(0, 180, 0);
                        GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().BlockToRemove.SetActive(false);
                        GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().BlockToActivate.SetActive(true);
                    }

                }
                else
                {
                    DarkItem();
                }
            }
        }
        else
        {
            NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : FeaturePreviewHint == 0");
            // No previews left and no tutorial tab, so the preview-hint dialog opens.
            if (null != DialogGO)
            {
                closeMenuIfNeeded();
                removeWordsHighlightingIfNeeded();

                DialogGO.GetComponent<SuggestDialogManager>().OpenDialog(SuggestDialogManager.DialogType.PreviewHint);
                DialogGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
                DialogGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
            }
            else
            {
                NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : ERROR - DialogGO == null");
            }
        }
    }
    /// <summary>
    /// The text panel comes from GameLogicFindPair when it exists and from GameLogicFind otherwise;
    /// one of the two must be present.
    /// </summary>
    private void LightItem()
    {
        lightItem = true;

		if (GameLogicFindPair.Instance == null){
			GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlightWords(lightItem);
		}else{
			GameLogicFindPair.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlightWords(lightItem);
		}
    }

    /// <summary>
    /// Same panel choice as LightItem, with the highlight turned off.
    /// </summary>
    public void DarkItem()
    {
        lightItem = false;

		if (GameLogicFindPair.Instance == null){
			GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlightWords(lightItem);
		}else{
			GameLogicFindPair.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlightWords(lightItem);
		}
    }


    /// <summary>
    /// Open item by tapping on it after button "catch whare object hidden".
    /// This item will be displayed with item opening animation.
    /// </summary>
    /// <param name="itemName">Item name.</param>
    public void textItemClick(string itemName)
    {
        // Second step of the preview: the picture of the tapped word is shown over the level.
        countScope++;

        DarkItem();
        photoHintBG.SetActive(true);
        // if PhotoHintInfoTab is shown than count not change
        if (GameObject.Find("PhotoHintInfoTab") != null)
        {
            //close tab and improve count of count hint
            GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().CloseTabHelper("PhotoHint", 0);
        }
        else
        {
            int previewCount = lannebex.domain.AppController.Instance.nortevikPlayer.FeaturePreviewHint;
            // use formating that display PRO at the end
            GameLogicFind.Instance.scope.text = GUIHelper.GetScopeString(previewCount - 1);
            lannebex.domain.AppController.Instance.nortevikPlayer.TakePreviewHint(1);
        }
        // The backdrop takes the icons canvas size so that it covers the canvas.
        GameObject iconsCanvas = GameObject.Find("IconsCanvas");
        if (null != iconsCanvas)
        {
            photoHintBG.GetComponent<RectTransform>().sizeDelta = iconsCanvas.GetComponent<RectTransform>().sizeDelta;
        }

        // Child index 1 of photoHintBG must hold the preview Image.
        Image img = photoHintBG.transform.GetChild (1).gameObject.GetComponent<Image> ();
		img.sprite = GameLogicFind.Instance.GetSpriteFromSelectedItemsByItemName(itemName);
		img.SetNativeSize();

		RectTransform imgRect = photoHintBG.transform.GetChild(1).gameObject.GetComponent<RectTransform>();
		// Small sprites are enlarged after SetNativeSize: if either side is under 60 the size
		// doubles (50x120 becomes 100x240); otherwise, if either side is under 100, it grows by
		// half (80x150 becomes 120x225); 100x100 and larger keep their native size.
		if (imgRect.sizeDelta.x<60 || imgRect.sizeDelta.y<60)
		{
			imgRect.sizeDelta *=2;
		}else
		if (imgRect.sizeDelta.x<100 || imgRect.sizeDelta.y<100)
		{
			imgRect.sizeDelta *=1.5f;
		}

    }
    /// <summary>
    /// Moves scrollMenu at MenuSpeed units per second until it is within 0.1, then snaps it exactly
    /// and frees the lock for MenuOpenOrClose.
    /// </summary>
    private IEnumerator MoveScrollBar(Vector3 toPosition)
    {

        float distance = Vector3.Distance(scrollMenu.transform.position, toPosition);
        // distance is measured before each move, so the loop runs one extra step after arrival;
        // the snap below settles the final position.
        while (distance > 0.1f)
        {
            distance = Vector3.Distance(scrollMenu.transform.position, toPosition);
            scrollMenu.transform.position = Vector3.MoveTowards(scrollMenu.transform.position, toPosition, Time.deltaTime * lannebex.domain.AppController.Instance.GUIParams.Timings.MenuSpeed);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        scrollMenu.transform.position = toPosition;
        moveScrollBar = false;

        yield return new WaitForSeconds(Time.deltaTime);
    }
    /// <summary>
    /// Hides the preview picture in find and puzzle modes; puzzle mode also clears the highlight
    /// flag, and other modes do nothing.
    /// </summary>
    public void CloseLight()
    {
        if (this.hintsType == HintsType.find)
        {
            photoHintBG.SetActive(false);
        }
		else
		if (this.hintsType == HintsType.puzzle)
        {

            photoHintBG.SetActive(false);
            lightItem = false;
        }
    }

	/// <summary>
	/// Counts from timeout down to 0, one value per second, so a timeout of 3 shows 3, 2, 1, 0 and
	/// ends after about 4 seconds.
	/// </summary>
	IEnumerator HintBlockTimer(Text timer){

		timer.gameObject.SetActive(true);

		while (timeout >= 0)
		{
			// The custom format "00:00" prints 30 as "00:30".
			timer.text = timeout.ToString("00:00");
			timeout --;

			yield return  new WaitForSeconds(1);
		}

		timer.gameObject.SetActive(false);
		// Releases the lock and restores the hint button image.
		StopsHintBlockTimer ();
	}

	public void StopsHintBlockTimer()
	{
		_btnHint.GetComponent<Image>().sprite = hintButtonSprite;
		useHints = false;
	}
}
