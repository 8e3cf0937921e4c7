/*
 * Shows a one-time tutorial of two hint bubbles, the photo hint first and then the hint. Each
 * bubble has blocker objects that cover the rest of the screen while clicks elsewhere are ignored.
 * Start launches the sequence only when the PlayerPrefs flag is missing, and the flag is written
 * as soon as the first wait ends, before either bubble appears. Update waits for the intro
 * canvases to disappear and, once the photo bubble has been hidden, starts the second step. Skip
 * buttons unlock two seconds after a bubble opens, and each close fades the bubble out before
 * clicks are re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using lannebex.domain;


public class HintInfoManager : MonoBehaviour
{
    public GameObject PhotoHintInfo;
    public List<GameObject> PhotoHintInfoBlockers;
    public GameObject HintInfo;
    public List<GameObject> HintInfoBlockers;
    public GameObject BlockToRemove, BlockToActivate;

    /// <summary>
    /// isHintInfoEnabled also acts as a once-only guard against Update starting the second step
    /// again.
    /// </summary>
    private bool isPhotoHintInfoEnabled = false, isHintInfoEnabled = false, readyToStart = false,
        readyToSkipPhotoHint = false, readyToSkipHint = false;

    private void Start ()
    {
		if (!PlayerPrefs.HasKey ("HintInfoPanelShown"))
        {
            StartCoroutine(ShowPhotoHintInfo());
        }
        else
        {
            gameObject.SetActive(false);
        }
	}

    private void Update()
    {
        // Start condition: neither the prescene canvas nor the zoom info panel is present; it is
        // checked every frame until met.
        if(!readyToStart && GameObject.Find("PresceneScriptCanvas") == null && GameObject.Find("ZoomInfoPanel") == null)
        {
            readyToStart = true;
        }

        // Fires when the photo bubble was shown and has since been deactivated by CloseTab;
        // ShowHintInfo sets isHintInfoEnabled at once, so this starts only one coroutine.
        if(isPhotoHintInfoEnabled && !isHintInfoEnabled && !PhotoHintInfo.activeInHierarchy)
        {
            StartCoroutine(ShowHintInfo());
        }
    }

    public void CloseTabHelper(string tabName, float time)
    {
        // Stops every coroutine on this component, including a pending show or skip unlock, before
        // starting the close.
        StopAllCoroutines();

        if(tabName == "PhotoHint")
        {
            StartCoroutine(CloseTab(PhotoHintInfoBlockers, PhotoHintInfo, time));
        }
        if (tabName == "Hint")
        {
            StartCoroutine(CloseTab(HintInfoBlockers, HintInfo, time));
        }
    }

    public void SkipPhotoHintButton()
    {
        if(readyToSkipPhotoHint)
        {
            CloseTabHelper("PhotoHint", 0f);
        }
    }

    public void SkipHintButton()
    {
        if (readyToSkipHint)
        {
            CloseTabHelper("Hint", 0f);
        }
    }

    private IEnumerator ShowPhotoHintInfo()
    {
        while (!readyToStart)
        {
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        PlayerPrefs.SetInt("HintInfoPanelShown", 1);

        // The photo bubble appears only if countScope is zero. Otherwise the hint step is tried at
        // once, and because isPhotoHintInfoEnabled stays false, Update never starts it again.
        if(GameButtonsPanel.Instance.countScope == 0)
        {
            AppController.IgnoreClicking(true);

            SetPanelActive(PhotoHintInfoBlockers, true);
            PhotoHintInfo.SetActive(true);
            PhotoHintInfo.GetComponent<PanelFadeAnimationScript>().openPanel = true;

            isPhotoHintInfoEnabled = true;

            yield return new WaitForSeconds(2f);
            readyToSkipPhotoHint = true;
        }
        else
        {
            TryToShowHintInfo();
        }
    }

    private IEnumerator ShowHintInfo()
    {
        isHintInfoEnabled = true;

        // Five seconds after the photo bubble closes, the hint bubble is tried, and it shows only
        // if countHint is zero.
        yield return new WaitForSeconds(5f);

        TryToShowHintInfo();
    }

    private void TryToShowHintInfo()
    {
        if (GameButtonsPanel.Instance.countHint == 0)
        {
            AppController.IgnoreClicking(true);

            SetPanelActive(HintInfoBlockers, true);
            HintInfo.SetActive(true);
            HintInfo.GetComponent<PanelFadeAnimationScript>().openPanel = true;

            // Stops the hint cooldown when a timer object exists, so the cooldown does not keep
            // running behind the bubble.
            if (GameObject.Find("timer") != null)
            {
                GameButtonsPanel.Instance.StopsHintBlockTimer();
                GameButtonsPanel.Instance.StopAllCoroutines();
            }

            StartCoroutine(PrepareToSkipHint());
        }
    }

    private IEnumerator PrepareToSkipHint()
    {
        yield return new WaitForSeconds(2f);
        readyToSkipHint = true;
    }

    /// <summary>
    /// Removes the blockers first, waits waitTime (0 from the skip buttons), and triggers the fade.
    /// After one more second it re-enables clicks and deactivates the bubble.
    /// </summary>
    private IEnumerator CloseTab(List<GameObject> tab, GameObject bubble, float waitTime)
    {
        SetPanelActive(tab, false);
        yield return new WaitForSeconds(waitTime);
        bubble.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        yield return new WaitForSeconds(1f);
        AppController.IgnoreClicking(false);
        bubble.SetActive(false);
    }

	public void SetPanelActive(List<GameObject> panel, bool value)
	{
        foreach (GameObject blocker in panel)
        {
            blocker.SetActive(value);
        }

        // Reference comparison: only the photo hint list also deactivates BlockToActivate, and it
        // does so whether value is true or false.
        if (panel == PhotoHintInfoBlockers)
        {
            BlockToActivate.SetActive(false);
        }
    }
}
