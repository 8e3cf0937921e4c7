/*
 * Connects the game's shop to Unity IAP. Start loads each offered product's record from
 * PlayerPrefs, or saves the hardcoded default there, and only then builds the purchasing
 * configuration, because startInitialization registers just the products found in the configured
 * list. When the store answers, OnInitialized overwrites those records with localized store data,
 * saves them back, and re-applies the features of owned items through the player. BuyItem starts a
 * purchase and disables the shop dialogue's items, and ProcessPurchase or OnPurchaseFailed
 * re-enables them. The controller and extensions fields are set only on successful initialization,
 * and BuyItem depends on them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

using lannebex.domain;



/// <summary>
/// Receives Unity IAP callbacks through IStoreListener: OnInitialized or OnInitializeFailed after
/// UnityPurchasing.Initialize, and ProcessPurchase or OnPurchaseFailed after each InitiatePurchase.
/// </summary>
public class HdoPurchasing : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized. Once it is non-null, startInitialization returns at once and
    /// BuyItem can look up store products.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// True from UnityPurchasing.Initialize until either init callback runs, so a second
    /// startInitialization call made while waiting does nothing.
    /// </summary>
    private bool initInProcess = false;
    /// <summary>
    /// Set by OnInitializeFailed together with failureReason and cleared on success; the purchase
    /// paths check IsInitialized instead.
    /// </summary>
    private bool InitializationFailed=false;
    private InitializationFailureReason failureReason;

    // ids
    public static string IapId_UnlockNoAds = "IAP_UnlockNoAds";
    /// <summary>
    /// Generic product ids, shared with HdoPlayer's default tag table. They are the PlayerPrefs
    /// keys for product records and the ids registered with the builder, which maps them to
    /// per-store ids.
    /// </summary>
    public static string IapId_FastHint = "IAP_FastHint";
    public static string IapId_Skip = "IAP_Skip";
    public static string IapId_PreviewHint = "IAP_PreviewHint";
    public static string IapId_PreviewHintPack = "IAP_PreviewHintPack";
    public static string IapId_GoldMaster = "IAP_GoldMaster";
    public static string IapId_LikeABoss = "IAP_LikeABoss";
    //

    private List<HdoProduct> _configuredIapsList = new List<HdoProduct>();
    /// <summary>
    /// Builds a new array on each read, but the HdoProduct objects are the ones stored in the list,
    /// so changing a field through it changes the record that OnInitialized and ProcessPurchase
    /// use.
    /// </summary>
    public HdoProduct[] configuredIaps { get { return (_configuredIapsList.ToArray()); } }

    /// <summary>
    /// Linear scan that returns the last record whose ProductId matches, or null when none does;
    /// startInitialization relies on that null to skip products that were never configured.
    /// </summary>
    public HdoProduct productById(string productId)
    {
        HdoProduct product = null;
        foreach (var p in _configuredIapsList )
        {
            if (p.ProductId == productId) {
                product = p;
            }
        }
        return product;
    }

    void Start()
    {
        // These defaults take effect only the first time a product id is seen. After that
        // configIap loads the saved record instead, so editing a title or price here does not
        // change an existing install.
        configIap(IapId_GoldMaster, new HdoProduct(IapId_GoldMaster, "Master Pack: All-included", "Time Machine, Instant Hint and UNLIMITED Preview Hint", "$2.99", false, true));
        configIap(IapId_FastHint, new HdoProduct(IapId_FastHint, "Instant Hint", "Make the hint rechargeable in a few seconds", "$0.99", false, true));
        configIap(IapId_PreviewHintPack, new HdoProduct(IapId_PreviewHintPack, "Preview Hints Pack", "10 x  Preview Hints", "$0.99", false, true));
        // UnlockNoAds is not configured on a macOS player, so startInitialization never registers
        // it there and productById returns null for it.
        if (Application.platform != RuntimePlatform.OSXPlayer ) {
            configIap(IapId_UnlockNoAds, new HdoProduct(IapId_UnlockNoAds, "Unlock Full Story", "Every location is opened And no Ads anymore!", "$0.99", false, true));
        }
        
        // actualize settings
        PlayerPrefs.Save();

        // Must run after every configIap call, because the builder only receives products already
        // present in the list.
        startInitialization();
    }


    /// <summary>
    /// Adds one record to the list, preferring the JSON saved under productId. Whichever source is
    /// used, ProductId is reset to the key, so a stored record cannot rename the product. Calling
    /// it twice for one id adds two records, and productById then returns the second.
    /// </summary>
    private void configIap(string productId, HdoProduct defaultConfig)
    {
        string jsonIapConfig;
        if (PlayerPrefs.HasKey(productId))
        {
            jsonIapConfig = PlayerPrefs.GetString(productId);
            HdoProduct alreadySavedConfig = HdoProduct.HdoProductFromJSON(jsonIapConfig);
            alreadySavedConfig.ProductId = productId;
            _configuredIapsList.Add(alreadySavedConfig);
        }
        else
        {
            // First sight of this id: the default is serialized and saved, so later launches load
            // it through the branch above.
            jsonIapConfig = JsonUtility.ToJson(defaultConfig);
            PlayerPrefs.SetString(productId, jsonIapConfig);
            PlayerPrefs.Save();
            defaultConfig.ProductId = productId;
            _configuredIapsList.Add(defaultConfig);
        }

        NortevikUtils.NortevikDebugWarning("TIMETRAP : HdoPurchasing : IAP Config : " + jsonIapConfig);
    }



    /// <summary>
    /// Both references are assigned together in OnInitialized, so this is false before
    /// initialization finishes and after it fails.
    /// </summary>
    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    private void startInitialization()
    {
        // Already initialized; a repeat call must not register the products again.
        if (null != controller)
        {
            return;
        }

        if (initInProcess)
        {
            return;
        }
        initInProcess = true;

        NortevikUtils.NortevikDebugOut("TIMETRAP : HdoPurchasing : start initialization");
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // A product is registered only if it was configured. FastHint, UnlockNoAds and GoldMaster
        // are non-consumable, so the store keeps their receipts, while PreviewHintPack is
        // consumable and can be bought again.
        if(null != productById(IapId_FastHint)) { 
            // IDs maps the generic id to the id each named store uses for this product; any store
            // not listed keeps the generic id.
            var iDs = new IDs
            {
                { "com.zenvozo.Sherlock.FastHint", WinRT.Name },
                { "com.zenvozo.holmes.fasthint", GooglePlay.Name },
                { "com.zenvozo.holmes.fasthint", SamsungApps.Name },
                { "com.zenvozo.holmes.fasthint", AmazonApps.Name },
                { "com.zenvozo.holmes.fasthint", MacAppStore.Name}
            };
            builder.AddProduct(IapId_FastHint, ProductType.NonConsumable, iDs);
        }


        if (null != productById(IapId_UnlockNoAds))
        {
            var iDs = new IDs
            {
                { "com.zenvozo.Sherlock.UnlockNoAds", WinRT.Name },
                { "com.zenvozo.holmes.unlocknoads", GooglePlay.Name },
                { "com.zenvozo.holmes.unlocknoads", SamsungApps.Name },
                { "com.zenvozo.holmes.unlocknoads", AmazonApps.Name }
            };
            builder.AddProduct(IapId_UnlockNoAds, ProductType.NonConsumable, iDs);
        }

        if (null != productById(IapId_GoldMaster))
        { 
        builder.AddProduct(IapId_GoldMaster, ProductType.NonConsumable,
                          new IDs{
                    {"com.zenvozo.Sherlock.GoldMaster",WinRT.Name },
                    {"com.zenvozo.holmes.goldmaster",GooglePlay.Name },
                    {"com.zenvozo.holmes.goldmaster",SamsungApps.Name},
                    {"com.zenvozo.holmes.goldmaster",AmazonApps.Name},
                    {"com.zenvozo.holmes.goldmaster", MacAppStore.Name}
                          }
                          );
        }

        if (null != productById(IapId_PreviewHintPack))
        {
        builder.AddProduct(IapId_PreviewHintPack, ProductType.Consumable, new IDs{
                    { "com.zenvozo.Sherlock.PreviewHintPack", WinRT.Name },
                    {"com.zenvozo.holmes.previewhintpack",GooglePlay.Name },
                    { "com.zenvozo.holmes.previewhintpack", SamsungApps.Name},
                    { "com.zenvozo.holmes.previewhintpack", AmazonApps.Name},
                    { "com.zenvozo.holmes.previewhintpack", MacAppStore.Name}
                          }
                          );
        }

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed, and
        // both of them clear initInProcess.
        UnityPurchasing.Initialize(this, builder);
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        NortevikUtils.NortevikDebugWarning("TIMETRAP : HdoPurchasing : initialized Ok");
        // Keeping these references makes IsInitialized true, which BuyItem needs, and makes later
        // startInitialization calls return immediately.
        this.controller = controller;
        this.extensions = extensions;

        if (Application.platform != RuntimePlatform.OSXEditor || Application.platform != RuntimePlatform.WindowsEditor)
        {
            foreach (var c in _configuredIapsList)
            {              
                // WithID takes the generic id. A null result means the product was not part of the
                // built configuration; the record is then marked unavailable but is still saved
                // below.
                Product p=controller.products.WithID(c.ProductId);

                if (null == p)
                {
                    c.Avaliable = false;
                }
                else
                {                    
                    // Removes every parenthesised part of the store title, then trims; for example
                    // 'Instant Hint (Extra)' becomes 'Instant Hint'.
                    c.Title = Regex.Replace(p.metadata.localizedTitle, @"\((.*?)\)", string.Empty).Trim();
                    
                    if (null != p.metadata.localizedDescription)
                    {
                        c.Description = p.metadata.localizedDescription;                     
                    }
                    else
                    {
                        // The current Description, which is the saved or default text, serves as
                        // the lookup key.
                        c.Description = LanguageController.Instance.GetString(c.Description); // take hardcoded description from a language file                             
                    }
                    // The store's localized price string replaces the hardcoded default, such as
                    // $0.99.
                    c.Price = p.metadata.localizedPriceString;
                    c.Avaliable = p.availableToPurchase;
                    // Only non-consumables can be owned, and hasReceipt marks them as bought; a
                    // consumable pack is always shown as not owned.
                    if (ProductType.Consumable != p.definition.type)
                    {
                        c.Owned = p.hasReceipt;
                    }
                    else
                    {
                        c.Owned = false;
                    }
                    if(c.Owned)
                    {
                        NortevikUtils.NortevikDebugWarning("TIMETRAP : HdoPurchasing : Owned "+c.ProductId);
                        // Runs on every successful initialization for each owned product, so the
                        // unlocked features follow the store's receipt state and not only the
                        // local flags.
                        lannebex.domain.AppController.Instance.nortevikPlayer.EnableFeaturesForIapItem(c.ProductId);
                    }
                }

                // The refreshed record replaces the saved JSON, so the next launch's configIap
                // starts from store values such as the localized price and the Owned flag.
                string jsonIapConfig = JsonUtility.ToJson(c);
                PlayerPrefs.SetString(c.ProductId, jsonIapConfig);
                PlayerPrefs.Save();
            }
            PlayerPrefs.Save();
        }


        // Clears a flag left by an earlier failure.
        InitializationFailed = false;
        initInProcess = false; // stop inititializing check
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.PurchasingUnavailable:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : HdoPurchasing : In App Purchases disabled in device settings");
                break;
            case InitializationFailureReason.AppNotKnown:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : HdoPurchasing : The store reported the app as unknown");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : HdoPurchasing : No products available for purchase");
                break;
            default:                
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : HdoPurchasing : unknown error");
                break;
        };
        // controller stays null, so IsInitialized remains false and BuyItem and
        // RestoreTransactions only log errors.
        failureReason = error;
        InitializationFailed = true;
        initInProcess = false; // stop inititializing check

    }



    /// <summary>
    /// Called by Unity IAP for each completed purchase. Features are enabled for the bought id even
    /// when no configured record matches it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string boughtProductId = e.purchasedProduct.definition.id;
        NortevikUtils.NortevikDebugWarning("TIMETRAP : HdoPurchasing : purchased " + boughtProductId);

        HdoProduct c = productById(boughtProductId);

        // Consumables are never marked owned, so a Preview Hints Pack purchase only grants its
        // hints and skips the purchased mark below.
        if ( null != c && ProductType.Consumable != e.purchasedProduct.definition.type )
        {
            // This change is in memory only; the PlayerPrefs copy of the record is rewritten in
            // the next OnInitialized.
            c.Owned = true;
        }
        // Applies the tags mapped to the product; for example, when TAGsManager has no entry for
        // IAP_PreviewHintPack, this adds 10 preview hints.
        lannebex.domain.AppController.Instance.nortevikPlayer.EnableFeaturesForIapItem(boughtProductId);

        if (null != c && c.Owned)
        {
            ShopPanelManager.findDialogueAndSetItemIsPurchased(boughtProductId, true);

            // After Instant Hint is bought while its cooldown timer is showing, the timer object
            // is hidden, and the block timer and coroutines on GameButtonsPanel are stopped.
            if ((boughtProductId == IapId_FastHint) && ((GameObject.Find("Hint/timer") != null)))
            {
                GameObject.Find("Hint/timer").SetActive(false);
                GameObject.Find("GuiPanel").GetComponent<GameButtonsPanel>().StopsHintBlockTimer();
                GameObject.Find("GuiPanel").GetComponent<GameButtonsPanel>().StopAllCoroutines();

            }

        }
        // Re-enables the shop items that BuyItem disabled before starting the purchase.
        ShopPanelManager.findDialogueAndEnableItems(true);
        // Complete tells Unity IAP the purchase is fully handled, so it finishes the transaction
        // and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Stays 'unknown' for any reason not listed in the switch.
        string reason = "unknown";

        switch (p)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                reason = "The system purchasing feature is unavailable.";
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                reason = "A purchase was already in progress when a new purchase was requested.";
                break;
            case PurchaseFailureReason.ProductUnavailable:
                reason = "The product is not available to purchase on the store.";
                break;
            case PurchaseFailureReason.SignatureInvalid:
                reason = "Signature validation of the purchase's receipt failed.";
                break;
            case PurchaseFailureReason.UserCancelled:
                reason = "The user opted to cancel rather than proceed with the purchase.";
                break;
            case PurchaseFailureReason.PaymentDeclined:
                reason = "There was a problem with the payment.";
                break;
        }

        NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : HdoPurchasing : purchase failed " + i.definition.id + " reason: " + reason);
        // Re-enables the shop items disabled in BuyItem, whatever the failure reason.
        ShopPanelManager.findDialogueAndEnableItems(true);

    }



    public void BuyItem(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = controller.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                NortevikUtils.NortevikDebugWarning(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                ShopPanelManager.findDialogueAndEnableItems(false);
                // The shop items stay disabled from here until ProcessPurchase or OnPurchaseFailed
                // re-enables them; the not-purchasable branch below never disables them.
                controller.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                NortevikUtils.NortevikDebugError(string.Format("TIMETRAP : ERROR : BuyProductID : Not purchasable product '{0}'", null != product ? product.definition.id : productId));
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : BuyProductID  : Purchase FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Returns false in every case.
    /// </summary>
    public bool isRestoreAvailable()
    {
        return false;
    }

    
    public void RestoreTransactions()
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet.
            NortevikUtils.NortevikDebugError("ERROR : BuyProductID  : Restore FAIL. Not initialized.");
        }
    }
}
