/*
 * Handles the menu's button presses. It plays a click sound at the app's sound volume, opens the
 * shop and options panels, opens a rating link in the store, hides dialogs after a short fade, and
 * quits the app. Most handlers read or change shared state through AppController.Instance, so that
 * object must exist before any handler runs. A panel is shown by raising resetPanel and openPanel
 * on its PanelFadeAnimationScript. It is hidden by raising hidePanel, and a coroutine then
 * deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections;
using DG.Tweening;
using lannebex.domain;

public class MenuButtons : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}

	public void PlayClick ()
	{
		// The volume is set again on every click, so a change to the sound setting applies from
		// the next press.
		GetComponent<AudioSource>().volume = AppController.Instance.SoundVolume;
		GetComponent<AudioSource>().Play ();
	}

	public void ShopButton (GameObject ShopGO)
	{
		Analytics.CustomEvent ("Open shop",
			new System.Collections.Generic.Dictionary<string, object>
			{
				{ "location", "Map"}
			}
		);

		// The shop's own open method runs before the fade flags are raised, because OpenShopDialog
		// activates the object and fills its rows on first use.
		ShopGO.GetComponent<ShopPanelManager>().OpenShopDialog();
		ShopGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		ShopGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
	}

	public void OptionsButton (GameObject OptionsGO)
	{
		// Each press adds one to a counter kept on AppController. From the fifth press on,
		// OpenAllLevels is set, and SelectLevel.OpenSelectedLevel reads it to treat the pressed
		// level as open.
		AppController.Instance.trickCounter ++;
		if( AppController.Instance.trickCounter >= 5 )
		{
			NortevikUtils.NortevikDebugWarning("All levels are opened now");
			AppController.Instance.OpenAllLevels = true; 
		}

		OptionsGO.SetActive(true);
		OptionsGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		OptionsGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
	}

	public void FacebookButton ()
	{
        Application.OpenURL("https://www.facebook.com/ExampleGamesPage");
	}

	public void LikeButton ()
	{
        string url = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_RateURL);
        if (url == null)
        {
            if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
            {
                url = "market://details?id=" + Application.identifier;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
            {
                url = "samsungapps://ProductDetail/" + Application.identifier;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
            {
                url = "amzn://apps/android?p=" + Application.identifier;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
            {
                url = "amzn://apps/android?p=" + Application.identifier;
            }
        }

        if (url != null)
        {
            // PlayerRatedGame is set to 1 only when a link is actually opened.
            AppController.Instance.PlayerRatedGame = 1;
            NortevikUtils.NortevikDebugOut("Open rate url: " + url);
            Application.OpenURL(url);
        }
        else
        {
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }
	}

	public void BackButton (GameObject dialog)
	{
        dialog.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        // hidePanel starts the fade-out, and the coroutine deactivates the dialog 0.5 seconds
        // later so the fade can play. This component's object must stay active for the coroutine
        // to run.
        StartCoroutine(CloseDialog(dialog));
	}

    private IEnumerator CloseDialog(GameObject dialog)
    {
        yield return new WaitForSeconds(0.5f);
        dialog.SetActive(false);
        yield return null;
    }

	public void ExitButton ()
	{
		Application.Quit();
	}
}
