/*
 * Shows an offer dialog when a hint, a preview hint or a skip cannot be used, with texts and a
 * matching purchase id chosen by DialogType. OpenDialog records the type, fills the texts, logs an
 * analytics event and blocks clicks. The OK button closes the dialog and opens the shop through
 * GameButtonsPanel.Instance. The Cancel button closes it and may show a one-time bonus panel,
 * using the same PlayerPrefs keys as ShopPanelManager. Closing fades the dialog out and
 * deactivates it 0.8 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using lannebex.domain;
using UnityEngine.Analytics;

public class SuggestDialogManager : MonoBehaviour {

    public GameObject BackgroundImage;
    public GameObject Panel;
    public GameObject Text1;
    public GameObject Text2;
    public GameObject ButtonOk;
    public GameObject ButtonCancel;
    public GameObject ButtonWatchVideo;

    public GameObject instantHintBonusPanelPrefab;
    public GameObject photoHintBonusPanelPrefab;

	/// <summary>
	/// Kept after setup so ButtonCancelPressed knows which bonus panel may follow.
	/// </summary>
	private DialogType currentType;
	/// <summary>
	/// The product tied to the current type, sent with each analytics event; it is reset to null
	/// before every setup.
	/// </summary>
	private string IapItemId = null;

    public enum DialogType {
		[Description("FastHint")]
		FastHint,
		[Description("PreviewHint")]
        PreviewHint,
        [Description("Skip")]
		Skip
    }

    private void SetupDialog(DialogType type)
    {
        // Button labels are found among each button's children, so both buttons need a Text child.
        Text buttonOkText = ButtonOk.GetComponentInChildren<Text>();
        Text buttonCancelText = ButtonCancel.GetComponentInChildren<Text>();

		// Any type outside the three cases leaves the texts unchanged and IapItemId null.
		IapItemId = null;
        switch (type)
        {
			case DialogType.FastHint:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("The Hint is recharging; it takes some time");
				Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("Get an Instant Hint and always be fully armed!");
                buttonOkText.text = LanguageController.Instance.GetString("Get it!");

                buttonCancelText.text = LanguageController.Instance.GetString("btnLater");
				IapItemId = HdoPurchasing.IapId_FastHint;
				break;
			case DialogType.PreviewHint:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("Preview hints are used up");
                Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("Would you like to refill now?");
                buttonOkText.text = LanguageController.Instance.GetString("Get it!");

                buttonCancelText.text = LanguageController.Instance.GetString("btnLater");
				IapItemId = HdoPurchasing.IapId_PreviewHintPack;
				break;
			case DialogType.Skip:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("Time Machine is not armed");
                Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("Would you like to activate Time Machine now?");
                buttonOkText.text = LanguageController.Instance.GetString("Get it!");

                buttonCancelText.text = LanguageController.Instance.GetString("btnLater");
				IapItemId = HdoPurchasing.IapId_Skip;
				break;
        }
    }

    public void OpenDialog(DialogType type)
    {
        gameObject.SetActive(true);
        // A close still fading out must not hide the dialog that opens again.
        StopAllCoroutines();

        currentType = type;
        SetupDialog(currentType);

		// The location here is the scene name, while the bonus-panel events log the scene's build
		// index.
		Analytics.CustomEvent ("Open dialogue",
			new System.Collections.Generic.Dictionary<string, object>
			{
				{ "location", SceneManager.GetActiveScene().name },
				{ "dialogue", IapItemId }
			}
		);
			
		AppController.IgnoreClicking (true);
    }

	public void CloseDialog()
	{
		gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		StartCoroutine(CloseDialogAfterAnimation());

		// Clicks are released at once, before the fade-out and deactivation finish.
		AppController.IgnoreClicking (false);
	}

	private IEnumerator CloseDialogAfterAnimation()
	{
		yield return new WaitForSeconds(0.8f);
		gameObject.SetActive(false);
		yield return null;
	}

    /**
	 * Обработка нажатия на кнопку "ОК" (переход в магазин) в диалоге подсказки.
	 */
    public void ButtonOkPressed()
	{
		Debug.Log("HDO DialogResiser : ButtonOkPressed");

		Analytics.CustomEvent ("Button Ok pressed",
			new System.Collections.Generic.Dictionary<string, object>
			{
				{ "location", SceneManager.GetActiveScene().name },
				{ "dialogue", IapItemId }
			}
		);

		// The dialog starts closing first, and the shop then opens straight away above it.
		// GameButtonsPanel.Instance must be set, because this method has no fallback lookup.
		CloseDialog();

        //Переходим в магазин.
		GameButtonsPanel.Instance.ShopGO.GetComponent<ShopPanelManager> ().OpenShopDialog ();
		// The fade flags are raised only after OpenShopDialog has activated and filled the shop.
		GameButtonsPanel.Instance.ShopGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		GameButtonsPanel.Instance.ShopGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
	}

	/**
	 * Обработка нажатия на кнопку "Cancel" в диалоге подсказки.
	 */
	public void ButtonCancelPressed()
	{
        CloseDialog();

        //открываем панель полезных бонусов, повторно мы её не откроем до следующего запуска приложения.
        if (currentType == DialogType.FastHint && !PlayerPrefs.HasKey("isInstantHintBonusShown"))
        {
            // Only the fast-hint dialog can lead to the instant hint bonus, and only the
            // preview-hint dialog to the photo hint bonus. The Skip type never shows a bonus. The
            // keys are shared with ShopPanelManager, so a panel already shown from the shop is not
            // shown again from here.
            PlayerPrefs.SetInt("isInstantHintBonusShown", 1);
            
            // The panel is stretched over DialogCanvas in the same way as in ShopPanelManager, so
            // that object must exist in the scene.
            GameObject instantHintPanel = Instantiate(instantHintBonusPanelPrefab);
            instantHintPanel.name = "InstantHintBonusDialog";
            instantHintPanel.transform.SetParent(GameObject.Find("DialogCanvas").transform);
            instantHintPanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            instantHintPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			instantHintPanel.GetComponent<RectTransform>().localScale = Vector3.one;

			Analytics.CustomEvent ("Open InstantHintBonus dialog",
				new System.Collections.Generic.Dictionary<string, object>
				{
					{ "location", SceneManager.GetActiveScene().buildIndex }
				}
			);
        }
        else if(currentType == DialogType.PreviewHint && !PlayerPrefs.HasKey("isPhotoHintBonusShown"))
        {
            PlayerPrefs.SetInt("isPhotoHintBonusShown", 1);

			GameObject photoHintPanel = Instantiate (photoHintBonusPanelPrefab);
			photoHintPanel.name = "PhotoHintBonusDialog";
			photoHintPanel.transform.SetParent (GameObject.Find ("DialogCanvas").transform);
			photoHintPanel.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			photoHintPanel.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
			photoHintPanel.GetComponent<RectTransform>().localScale = Vector3.one;

			Analytics.CustomEvent ("Open PhotoHintBonus dialog",
				new System.Collections.Generic.Dictionary<string, object>
				{
					{ "location", SceneManager.GetActiveScene().buildIndex }
				}
			);
        }
	}

	public void ButtonWatchVideoPressed()
	{
		// Pressing this button only closes the dialog.
		CloseDialog();
	}
}
