/*
 * Runs the shop panel. On first open it fills one prepared row for each configured purchase
 * product. Row clicks and the restore button are passed to the purchasing object on AppController.
 * On close the panel fades out, may show a one-time bonus offer, and then deactivates. Static
 * helpers find the live shop, first through GameButtonsPanel.Instance and otherwise by the object
 * name "Shop", so purchase code can mark rows as owned or lock every row while a purchase runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using lannebex.domain;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class ShopPanelManager : MonoBehaviour 
{
    public GameObject ButtonClose;
    public GameObject ButtonRestore;

    public GameObject ActivityIndicator;

    public GameObject instantHintBonusPanelPrefab;
    public GameObject photoHintBonusPanelPrefab;

    /**
     * Список строк магазина. 
     */
    public List<GameObject> shopItemsList;

    /// <summary>
    /// Set once the rows are filled, so later opens reuse the rows and do not add their click
    /// listeners a second time.
    /// </summary>
    bool wasOpenedBefore = false;

    // Use this for initialization
    void Start () 
    {
        hideActivityIndicator();
    }

    // Установка состояния диалога
    void SetupShopDialog()
    {
        wasOpenedBefore = true;

        Text restoreText = ButtonRestore.GetComponentInChildren<Text>();
        // When the button has a Text child, it is hidden on every platform except the macOS
        // player. Its label is set only while that Text component is enabled, with any "##"
        // removed from the localized string.
        if (Application.platform != RuntimePlatform.OSXPlayer && restoreText != null)
        {
            ButtonRestore.SetActive(false);
        }

        if (restoreText != null && restoreText.enabled)
        {
            restoreText.text = LanguageController.Instance.GetString("Restore purchases").Replace("##", string.Empty);
        }

        // Rows are filled in the order of configuredIaps. shopItemsList must hold at least as many
        // rows as there are products, or the index runs past the end of the list and throws.
        int indexer = 0;
		foreach (HdoProduct product in AppController.Instance.nortevikPurchasing.configuredIaps)
		{
            SetupItem(shopItemsList[indexer++], false, product);
        }
    }

    void SetupItem(GameObject shopItem, bool isHighlited, HdoProduct product)
    {
		Debug.Log("Start setup item " + product.Title);
		shopItem.SetActive(true);

        string price = product.Price;
        string heading = product.Title;
        string description = product.Description;
        bool isPurchased = product.Owned;
		// Store ownership is widened by the features the player already holds, and the first
		// matching branch marks the product as owned. The preview hint pack counts as owned only
		// above 999 hints. The combined pack counts as owned only when fast hint, skip and that
		// hint count are all present.
		if (product.ProductId.Equals(HdoPurchasing.IapId_FastHint) && AppController.Instance.nortevikPlayer.FeatureFastHint)
		{
			Debug.Log ("TIMETRAP : ShopResiser : FastHint is already enabeled");
			isPurchased = true;
		}
		else if (product.ProductId.Equals(HdoPurchasing.IapId_UnlockNoAds) && AppController.Instance.nortevikPlayer.FeatureUnlockNoAds)
		{
			Debug.Log ("TIMETRAP : ShopResiser : Unlock No Ads is already enabeled");
			isPurchased = true;
		}
		else if(product.ProductId.Equals(HdoPurchasing.IapId_Skip) && AppController.Instance.nortevikPlayer.FeatureSkip)
		{
			Debug.Log ("TIMETRAP : ShopResiser : Skip is already enabeled");
			isPurchased = true;
		}
		else if(product.ProductId.Equals(HdoPurchasing.IapId_PreviewHintPack) && AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
		{
			Debug.Log ("TIMETRAP : ShopResiser : PreviewHint is already enabeled forever");
			isPurchased = true;
		}
		
		else if(product.ProductId.Equals(HdoPurchasing.IapId_GoldMaster) && AppController.Instance.nortevikPlayer.FeatureFastHint && AppController.Instance.nortevikPlayer.FeatureSkip && AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
		{
			Debug.Log ("TIMETRAP : ShopResiser : LakeABoss is already enabeled by promo");
			isPurchased = true;
		}

		if (isPurchased)
		{
			Debug.Log ("TIMETRAP : ShopResiser : marked as purchased: " + product.ProductId);
        }
        string imageName = product.ProductId;
        // Icons are named without the "IAP_" prefix, e.g. a product id "IAP_Skip" loads the icon
        // "Skip".
        if(imageName.StartsWith("IAP_"))
        {
            imageName = imageName.Substring(4);
        }
        
        shopItem.GetComponent<ShopItemScript>().SetupShopItem(isPurchased, product.ProductId, heading, description, price, imageName);
		// The listener checks IsPurchased at click time, so a row marked as owned later through
		// SetItemIsPurchased stops starting purchases without its listener being removed.
		shopItem.GetComponent<Button>().onClick.AddListener(
			 () =>
				{
					if  ( shopItem.GetComponent<ShopItemScript>().IsPurchased == false)
					{
						Debug.Log ("Add onClick Listener to " + product.Title);
						ShopItemClick (product.ProductId);
					}
					else
					{
						Debug.Log ("TIMETRAP : ShopResiser : onClick - " + product.ProductId + " is already purchased");
					}
				}
		);
		Debug.Log ("End setup item " + product.Title); 
    }

	public void ShopItemClick (string itemID)
	{
		Debug.Log("TIMETRAP ShopResiser : ShopItemClick - " + itemID);
        // A purchase is refused with an error dialog when the device reports no network.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("TIMETRAP ShopResiser : Network Not Reachable");
            AppController.Instance.DisplayDialog("alert_error", "No internet connection!");
            return;
        }

		AppController.Instance.nortevikPurchasing.BuyItem(itemID);
	}

	// Открытие панели
	public void OpenShopDialog ()
	{
		gameObject.SetActive (true);
        // A close still fading out must not hide the shop that opens again.
        StopAllCoroutines();
        // Hides an indicator that may still be showing from an earlier purchase.
        hideActivityIndicator();
        // Rows are set up only on the first open; after that their state changes only through
        // SetItemIsPurchased and enableItems.
        if (!wasOpenedBefore)
        {
            SetupShopDialog();
        }

		// Clicks outside the shop stay blocked until CloseDialog releases them.
		AppController.IgnoreClicking (true);
	}

	// Закрытие панели.
	public void CloseDialog ()
	{
		gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        hideActivityIndicator();
		Debug.Log("TIMETRAP ShopResiser : CloseDialog");
		// The click block is released at once, before the fade-out and deactivation finish.
		AppController.IgnoreClicking(false);
		StartCoroutine(CloseDialogAfterAnimation());
	}

	private IEnumerator CloseDialogAfterAnimation()
	{
		// Waits 0.8 seconds for the fade-out before showing any bonus panel and deactivating the
		// shop. Reopening the shop within that time stops this coroutine through StopAllCoroutines
		// in OpenShopDialog.
		yield return new WaitForSeconds(0.8f);

		//открываем панель полезных бонусов, повторно мы её не откроем до следующего запуска приложения.
        if (!PlayerPrefs.HasKey("isInstantHintBonusShown") && !AppController.Instance.nortevikPlayer.FeatureFastHint)
		{
            // The PlayerPrefs key is written before the panel is created, so each bonus panel is
            // offered at most once while the key is stored. The fast-hint offer is skipped for
            // players who already own fast hint, and at most one panel appears per close.
            PlayerPrefs.SetInt("isInstantHintBonusShown", 1);

			// The panel is parented to the object named DialogCanvas and stretched to fill it by
			// zeroing both offsets, so DialogCanvas must exist in the scene.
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
        else if (!PlayerPrefs.HasKey("isPhotoHintBonusShown"))
        {
            PlayerPrefs.SetInt("isPhotoHintBonusShown", 1);

			GameObject photoHintPanel = Instantiate (photoHintBonusPanelPrefab);
			photoHintPanel.name = "PhotoHintBonusDialog";
			photoHintPanel.transform.SetParent (GameObject.Find ("DialogCanvas").transform);
			photoHintPanel.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			photoHintPanel.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
			photoHintPanel.GetComponent<RectTransform> ().localScale = Vector3.one;

			Analytics.CustomEvent ("Open PhotoHintBonus dialog",
				new System.Collections.Generic.Dictionary<string, object>
				{
					{ "location", SceneManager.GetActiveScene().buildIndex }
				}
			);
        }

		// Deactivation comes last because the coroutine stops running once this object is
		// inactive.
		gameObject.SetActive(false);

		yield return null;
	}

	/**
	 * Обработка нажатия на кнопку "Восстановить" в диалоге магазина.
	 */
	public void ButtonRestorePressed()
	{
		Debug.Log("TIMETRAP ShopResiser : ButtonRestorePressed");
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            AppController.Instance.DisplayDialog("alert_error", "No internet connection!");
            return;
        }
        
		// Restoring purchases also needs a network; without one, the same error dialog as for a
		// purchase is shown.
		AppController.Instance.nortevikPurchasing.RestoreTransactions();     
	}

	/**
	 * Обработка нажатия на кнопку "Закрыть" в диалоге магазина.
	 */
	public void ButtonClosePressed()
	{
		CloseDialog();
	}

	/**
	 * Извещене если куплена строка.
	 */
	void SetItemIsPurchased(string itemID, bool isPurchased)
	{
		// Only the first row with a matching ItemID is updated. Rows never set up still hold an
		// empty ItemID, so they do not match a product id.
		for (int i = 0; i < shopItemsList.Count; i++)
		{
			GameObject go = shopItemsList[i];
			ShopItemScript itemScript = go.GetComponent<ShopItemScript>();
			if (itemScript.ItemID.Equals(itemID))
			{
				itemScript.SetIsPurchased(isPurchased);
				Debug.LogWarning("TIMETRAP : SetItemIsPurchased - " + itemID + ":" + isPurchased);
				break;
			}
		}
	}

	/// <summary>
	/// The shop held by GameButtonsPanel takes priority. Without it, GameObject.Find sees only an
	/// active object named "Shop", so a hidden shop is not found and only a warning is logged.
	/// </summary>
	public static void findDialogueAndSetItemIsPurchased (string itemID, bool isPurchased)
	{
		ShopPanelManager manager = null;
        if (null != GameButtonsPanel.Instance)
        {
            manager = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopPanelManager>();
        }
        else
        {
            GameObject dialog = GameObject.Find("Shop");
			if (null != dialog)
			{
				manager = dialog.GetComponent<ShopPanelManager>();
			}
        }
		
		if (manager != null)
		{
			manager.SetItemIsPurchased(itemID, isPurchased);

			//Это критичные действия, так что ставим сразу все, что у нас точно есть, и так как уже куплено, все отключаем.
			if (AppController.Instance.nortevikPlayer.FeatureFastHint)
			{
				// After the requested row, each feature the player holds is marked as owned again.
				// This overrides an itemID passed with isPurchased set to false for any item the
				// player still owns.
				manager.SetItemIsPurchased(HdoPurchasing.IapId_FastHint, true);
			}
			if (AppController.Instance.nortevikPlayer.FeatureUnlockNoAds)
			{
				manager.SetItemIsPurchased(HdoPurchasing.IapId_UnlockNoAds, true);
			}
			if (AppController.Instance.nortevikPlayer.FeatureSkip)
			{
				manager.SetItemIsPurchased(HdoPurchasing.IapId_Skip, true);
			}
			if (AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
			{
				manager.SetItemIsPurchased(HdoPurchasing.IapId_PreviewHintPack, true);
			}
		}
		else
		{
			Debug.LogWarning("TIMETRAP : ShopResiser : findDialogueAndSetItemIsPurchased : Can't find dialogue");
		}
	}

	public void showActivityIndicator()
    {
        if (ActivityIndicator != null)
        {
            ActivityIndicator.SetActive(true);
        }
        else
        {
			Debug.LogError("TIMETRAP : ShopResiser : showActivityIndicator: can't find the AI object");
        }
	}

    public void hideActivityIndicator()
    {
        if (ActivityIndicator != null)
        {
            ActivityIndicator.SetActive(false);
        }
	}

	/// <summary>
	/// Passing false locks every row that has a Button and shows the activity indicator. Passing
	/// true unlocks the rows and hides it.
	/// </summary>
	public void enableItems (bool value)
	{
		Debug.LogWarning("TIMETRAP : ShopResiser : findDialogueAndEnableItems: " + value);

		if (value != true)
		{
			showActivityIndicator();
		}

		for (int i = 0; i < shopItemsList.Count; i++)
		{
			GameObject go = shopItemsList[i];
			// Покупки можно отключать по стадии запроса строк из магазина.
			if (go.GetComponent<Button>() != null)
			{
				go.GetComponent<Button>().interactable = value;
			}
        }

		if (value == true)
		{
			hideActivityIndicator();
		}
	}

	//Вспомогательный метод для отключения всех элементов покупок в магазине, при начале закупки, и включение при ее окончании.

	public static void findDialogueAndEnableItems (bool value)
	{
		// Finds the shop the same way as findDialogueAndSetItemIsPurchased; if no shop is found,
		// nothing happens and nothing is logged beyond this line.
		Debug.LogWarning("TIMETRAP : ShopResiser(static) : findDialogueAndEnableItems: " + value);

		ShopPanelManager manager = null;
        if (null != GameButtonsPanel.Instance)
        {
            manager = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopPanelManager>();
        }
        else
        {
			GameObject dialog = GameObject.Find("Shop");
			if (null != dialog)
			{
				manager = dialog.GetComponent<ShopPanelManager>();
			}
		}
		
		if (manager != null)
		{
			manager.enableItems(value);
		}
	}
}
