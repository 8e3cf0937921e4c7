/*
 * Shows a localized dialog that asks the player to rate the game, and closes it after a fade.
 * OpenRateDialog activates the panel, fills its three texts, starts the fade-in and blocks clicks
 * with AppController.IgnoreClicking(true). CloseDialogCoroutine lifts that block 0.5 seconds after
 * the fade-out starts and then deactivates the panel. Rate builds the same rate link as
 * MenuButtons.LikeButton and closes the dialog whether or not a link was found.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using lannebex.domain;

public class RatePanelManager : MonoBehaviour {

	public GameObject Panel;
	public GameObject TextRate;
	public GameObject ButtonRate;
	public GameObject ButtonRateLater;

	private void SetupDialog()
	{
		// Each Text is searched for among the assigned object's children, so these fields may
		// point at containers rather than at the Text itself.
		Text rateText = TextRate.GetComponentInChildren<Text>();
		rateText.text = LanguageController.Instance.GetString("RateText");

		Text yesText = ButtonRate.GetComponentInChildren<Text>();
		yesText.text = LanguageController.Instance.GetString("YesRate");

		Text laterText = ButtonRateLater.GetComponentInChildren<Text>();
		laterText.text = LanguageController.Instance.GetString("btnLater");
	}


	public void OpenRateDialog()
	{
		gameObject.SetActive(true);
		// Activation comes first because SetupDialog and the fade component work on this object.
		SetupDialog();
		GetComponent<PanelFadeAnimationScript> ().openPanel = true;

		AppController.IgnoreClicking (true);
	}

	public void Rate()
	{
		// PlayerRatedGame is set before any link is looked up, so a failed lookup still records
		// the game as rated.
		AppController.Instance.PlayerRatedGame = 1;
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

        if(url != null)
        {
			AppController.Instance.PlayerRatedGame = 1;
            NortevikUtils.NortevikDebugOut("Open rate url: " + url);
            Application.OpenURL(url);
        }
        else
        {
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }

		// Closing runs on both branches, so the click block taken in OpenRateDialog is released
		// even when no link could be opened.
		CloseDialog ();
	}

	public void CloseDialog()
	{
		StartCoroutine (CloseDialogCoroutine ());
	}

	IEnumerator CloseDialogCoroutine()
	{
		GetComponent<PanelFadeAnimationScript> ().hidePanel = true;
		yield return new WaitForSeconds (0.5f);

		// Clicks stay blocked until the fade time has passed, so the player cannot press anything
		// behind the closing panel.
		AppController.IgnoreClicking (false);

		gameObject.SetActive (false);
		
		yield return null;
	}
}
