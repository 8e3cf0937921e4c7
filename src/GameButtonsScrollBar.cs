/*
 * Handles the in-level menu bar buttons. ShopInGame logs an analytics event and returns to the
 * menu through GameButtonsPanel.Instance, and MapInGame loads build index 1. JumpTimeInGame either
 * shakes the given element and then loads the next scene, or clears the panel's overlays and opens
 * the skip offer dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameButtonsScrollBar : MonoBehaviour
{
    public   static  GameButtonsScrollBar Instance;
	public    GameObject  DialogGO;

    //---------------------------
    //FOR scrollBar
    //---------------------------
    RectTransform scrollBar;

    Vector3       startPos;
    Vector3      needPos;

    private bool  pressMission = false;
    private bool  moveScrollBar = false;

    //---------------------------

    void Awaker()
    {

        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

        if (this.scrollBar  != null)
        {
            startPos = scrollBar.anchoredPosition;
            // needPos keeps x and sets y to 75 in anchored units.
            needPos = new Vector3(scrollBar.anchoredPosition.x, 75, 0);
        }
    }

    public void ShopInGame()
    {
        string eventName = "Open shop";
        // The location is the active scene's build index, sent in a custom analytics event named
        // "Open shop".
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "location", SceneManager.GetActiveScene().buildIndex },

        };

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

        // The shop leads through Menu, which plays the button sound and loads build index 1.
        GameButtonsPanel.Instance.Menu();
    }

    public void MapInGame()
    {
        lannebex.domain.AppController.Instance.AudioManager.PlayMenuButton ();
		lannebex.domain.AppController.Instance .MoveToLevel (1, false);
    }


    /// <summary>
    /// Do next level action. If user has enough count of time trap, than do soft level jump.
    /// In other cases - suggest user to buy time trap.
    /// (This is analog for skip action)
    /// </summary>
    /// <param name="_rect">RectTransform to do animation</param>
    public void JumpTimeInGame(RectTransform _rect)
    {
        lannebex.domain.AppController.Instance.AudioManager.PlayMenuButton ();

        // With the skip feature, the level change waits for the shake to finish; without it the
        // skip dialog opens, or nothing happens if DialogGO is unset.
        if (lannebex.domain.AppController.Instance.nortevikPlayer.FeatureSkip)
        {
            ShakeDisplay(_rect);
        }
        else if (null != DialogGO)
        {
            GameButtonsPanel.Instance.closeMenuIfNeeded();
            GameButtonsPanel.Instance.removeWordsHighlightingIfNeeded();

            DialogGO.GetComponent<SuggestDialogManager>().OpenDialog(SuggestDialogManager.DialogType.Skip);
            DialogGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
            DialogGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
        }
    }

    private IEnumerator MoveScrollBar(Vector3 toPosition)
    {

        float distance = Vector3.Distance(scrollBar.transform.position, toPosition);
        while (distance > 0.1f)
        {
            distance = Vector3.Distance(scrollBar.transform.position, toPosition);
            // Moves at 500 units per second; the coroutine ends within 0.1 of the target without
            // snapping to it.
            scrollBar.transform.position = Vector3.MoveTowards(scrollBar.transform.position, toPosition, Time.deltaTime * 500);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        moveScrollBar = false;

        yield return new WaitForSeconds(Time.deltaTime);
    }

	//Also for maps
	private void ShakeDisplay(Transform _trans)
	{
		// DOTween shake of 3 seconds, strength 5, vibrato 30, randomness 90, no snapping, fading
		// out; OnComplete then loads the next level.
		_trans.DOShakePosition(3, 5, 30, 90, false, true).OnComplete(MoveToNextLvl);
	}

	private void MoveToNextLvl()
	{
		// Loads the next scene in build order after the active one.
		lannebex.domain.AppController.Instance .MoveToLevel (SceneManager.GetActiveScene ().buildIndex+1, false);
	}

}
