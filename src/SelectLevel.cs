/*
 * Drives one level button on the level-selection screen. Start reads the button's index from the
 * object name and decides from AppController's progress whether the level is locked. It then shows
 * or hides the lock icon and highlights the button of the last played level. OpenSelectedLevel
 * either reports a locked level in a dialog, or plays a click and loads the level through a short
 * coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using lannebex.domain;

public class SelectLevel : MonoBehaviour
{
    /// <summary>
    /// This is the index taken from the button name; the game level it loads is this number plus 2
    /// (see LoadLevel).
    /// </summary>
    private int currentLevelNumber;
    private int countStar;
    private bool levelIsClosed = true;

    public GameObject whiteBackground;
    public GameObject lockImage;
    public GameObject starsImage;
    public GameObject activityIndicator;
    public Sprite oneStar;
    public Sprite twoStar;
    public Sprite threeStar;

    void Start()
    {
        // The name must be an integer wrapped in "Level" and "Button", e.g. "Level3Button" gives
        // 3. Any other remainder makes Int32.Parse throw.
        currentLevelNumber = Int32.Parse (name.Replace ("Level", string.Empty).Replace ("Button", string.Empty));
        int nextLevelNumber = currentLevelNumber + 2;

        // Example: with MaxPlayedLevel 5, button 3 gives 4 < 5 and is open, while button 4 gives 5
        // < 5, which is false, so it is locked. Any index of 0 or below is always open, because
        // nextLevelNumber is then at most 2.
        if (currentLevelNumber + 1 < AppController.Instance.MaxPlayedLevel || nextLevelNumber <= 2)
        {
            levelIsClosed = false;
        }
        else
        {
            levelIsClosed = true;
        }

        SetLevelClosed();

        // LastPlayedGameLevel counts in game-level numbers, so subtracting 2 maps it back to a
        // button index.
        if (currentLevelNumber == AppController.Instance.LastPlayedGameLevel - 2)
        {
            if (null != whiteBackground)
            {
                whiteBackground.SetActive(true);
            }
        }
        else
        {
            if (null != whiteBackground)
            {
                whiteBackground.SetActive(false);
            }
        }
    }

	void OnApplicationQuit()
	{
		StopAllCoroutines ();
	}

    public void OpenSelectedLevel()
    {
        // In debug builds, or once OpenAllLevels is set, the lock is cleared only when the button
        // is pressed, so the lock icon stays until then.
        if (AppController.isDebugBuild || AppController.Instance.OpenAllLevels)
        {
            levelIsClosed = false;
            SetLevelClosed();
        }
        
        if (levelIsClosed)
        {
			NortevikUtils.NortevikDebugOut ("HDO SelectLevel : OnPushSelected - level is closed");
            AppController.Instance.DisplayDialog("level_locked", "step_by_step_msg");
            return;
        }
        
        NortevikUtils.NortevikDebugOut("HDO SelectLevel : OnPushSelected");

		// Stopping earlier coroutines keeps a quick double press from starting two level loads.
		StopAllCoroutines ();
		GetComponent<AudioSource>().volume = AppController.Instance.SoundVolume;
        GetComponent<AudioSource>().Play();
		StartCoroutine (LoadLevel());
    }
    
    IEnumerator LoadLevel ()
	{
        activityIndicator.SetActive (true);
        // The short wait gives the activity indicator a frame to appear before MoveToLevel runs.
        yield return new WaitForSeconds (0.1f);
        AppController.Instance.MoveToLevel (currentLevelNumber + 2, false);
    }

    public void SetLevelClosed()
    {
        if (null != lockImage)
        {
            lockImage.SetActive(levelIsClosed);
        }
    }
}
