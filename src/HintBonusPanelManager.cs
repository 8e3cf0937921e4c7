/*
 * Drives a cross-promotion dialog that offers a hint reward for opening another game's store page.
 * Awake walks an ordered list of package IDs, keeps the first one not installed on the device, and
 * closes at once when all are installed. It then sets the icon, title and reward text; the reward
 * is chosen by the scene index or by the two inspector flags, which take precedence over the
 * scene. DownloadButton opens the chosen store deep link, logs an analytics event, grants the
 * reward, and closes the dialog the same way Awake would. Closing moves to the next scene when a
 * find game has ended, and otherwise destroys the panel.
 */
using System.Collections.Generic;
using lannebex.domain;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintBonusPanelManager : MonoBehaviour
{
    public GameObject titleText, description1Text, iconImage;
    public Sprite[] iconSprites;

    /// <summary>
    /// When set in the inspector, this forces the instant-hint reward whatever the scene; it is
    /// checked before the photo flag.
    /// </summary>
    public bool showInstantHintBonusDialog = false;
    public bool showPhotoHintBonusDialog = false;

    private Text titleTextText, description1TextText;
    /// <summary>
    /// Package ID being promoted; it stays null when every listed app is installed.
    /// </summary>
    private string currentPromoID;
    private string itemID;
    /// <summary>
    /// True when the dialog opens after a find game ended; closing then loads the next scene
    /// instead of only removing the panel.
    /// </summary>
    private bool isEndscreenDialog = false;

    private void Awake()
    {
        if ((null != GameLogicFind.Instance) && GameLogicFind.Instance.isEndGame)
        {
            isEndscreenDialog = true;
        }

        AppController.IgnoreClicking(false);

        List<string> appsID = null;

        // List order is the promotion priority; scene 7 puts first an ID that the other list puts
        // second.
        if (SceneManager.GetActiveScene().buildIndex == 7)
        {
            appsID = new List<string>()
            {
                    "com.zenvozo.seekandfind.aliceinwonderland",
                    "com.zenvozo.sherlockholmes.trapforhunter",
                    "com.zenvozo.findthehiddenobjects.captainnemo",
                    "com.zenvozo.hiddenobjectadventure.aroundtheworld",
                    "com.zenvozo.hiddenobjectsfairytale.beauty",
                    "com.zenvozo.timetrap",
                    "com.zenvozo.zombies",
                    "com.zenvozo.hiddenobjectgames.loveromance"
            };
        }
        else
        {
            appsID = new List<string>()
            {
                 "com.zenvozo.sherlockholmes.trapforhunter",
                "com.zenvozo.seekandfind.aliceinwonderland",
                "com.zenvozo.findthehiddenobjects.captainnemo",
                "com.zenvozo.hiddenobjectadventure.aroundtheworld",
                "com.zenvozo.hiddenobjectsfairytale.beauty",
                "com.zenvozo.timetrap",
                "com.zenvozo.zombies",
                "com.zenvozo.hiddenobjectgames.loveromance"
            };
        }

        // Each installed app clears currentPromoID and the loop moves on; the first one not
        // installed stops the loop with its ID kept. If all are installed, the ID ends up null.
        for (int i = 0; i < appsID.Count; i++)
        {
            currentPromoID = appsID[i];

            if (IsAppInstalled(currentPromoID))
            {
                currentPromoID = null;
            }
            else
            {
                break;
            }
        }
        
        // Runs even with a null ID; no case then matches, and the icon is left as it was.
        SetupPromoGraphics();

        // With nothing to promote, the dialog closes at once. Destroy is deferred to the end of
        // the frame, so the rest of Awake still runs on this object.
        if (currentPromoID == null)
        {
            if (isEndscreenDialog)
            {
                NoButton();
            }
            else
            {
                CloseButton();
            }
        }

        titleTextText = titleText.GetComponent<Text>();
        description1TextText = description1Text.GetComponent<Text>();

        // The scene index picks the reward: 4 gives the instant hint and 7 the preview hint pack.
        // Scene 15 gets a reward-free message with no itemID set.
        if (SceneManager.GetActiveScene().buildIndex == 4)
        {
            itemID = HdoPurchasing.IapId_FastHint;
        }
        else if (SceneManager.GetActiveScene().buildIndex == 7)
        {
            itemID = HdoPurchasing.IapId_PreviewHintPack;
        }
        else if (SceneManager.GetActiveScene().buildIndex == 15)
        {
			description1TextText.text = LanguageController.Instance.GetString ("Have you enjoyed the game? Do not leave us! Download our new hit and have fun");
        }

        titleTextText.text = LanguageController.Instance.GetString(GetCurrentGameName());

        // The inspector flags override the scene choice, so scene 4 with showPhotoHintBonusDialog
        // set offers the preview pack.
        if (showInstantHintBonusDialog)
        {
            itemID = HdoPurchasing.IapId_FastHint;
        }
        else if (showPhotoHintBonusDialog)
        {
            itemID = HdoPurchasing.IapId_PreviewHintPack;
        }

        // The reward text is written last, so scene 15's earlier message survives only when
        // neither flag is set.
        if (itemID == HdoPurchasing.IapId_FastHint)
        {
			description1TextText.text = LanguageController.Instance.GetString("Just now! Download our new hit and get Instant Hint as a reward");
        }
        else if (itemID == HdoPurchasing.IapId_PreviewHintPack)
        {
			description1TextText.text = LanguageController.Instance.GetString("Just now! Download our new hit and get 10 x Preview Hints as a reward");
        }
    }

    /// <summary>
    /// The reward is granted as soon as the store link is opened, and installation is not checked.
    /// The dialog closes in every branch, including when there is no network.
    /// </summary>
    public void DownloadButton()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("TIMETRAP ShopResiser : Network Not Reachable");

            AppController.Instance.DisplayDialog("Error", "No Internet connection!");
        }
        else
        {
            string url = string.Empty;
            // Store deep link chosen per Android storefront; any other sub-platform leaves an
            // empty string, which opens nothing and grants no reward.
            if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
            {
                url = "market://details?id=" + currentPromoID;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
            {
                url = "samsungapps://ProductDetail/" + currentPromoID;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
            {
                url = "amzn://apps/android?p=" + currentPromoID;
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
            {
                url = "amzn://apps/android?p=" + currentPromoID;
            }

            if (url != string.Empty)
            {
                NortevikUtils.NortevikDebugOut("Open rate url: " + url);
                Application.OpenURL(url);

                // Analytics custom event carrying the promoted package ID under the key game.
                string eventName = "Click in NewPromo";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("game", currentPromoID);

                Analytics.CustomEvent(eventName, parameters);

                if (itemID == HdoPurchasing.IapId_FastHint)
                {
                    // Stops the running hint cooldown only when a timer object exists under Hint,
                    // then turns on fast hints for the player.
                    if (GameObject.Find("Hint/timer") != null)
                    {
                        GameButtonsPanel.Instance.StopsHintBlockTimer();
                        GameButtonsPanel.Instance.StopAllCoroutines();
                    }

                    AppController.Instance.nortevikPlayer.FeatureFastHint = true;
                }
                else if (itemID == HdoPurchasing.IapId_PreviewHintPack)
                {
                    // Adds ten preview hints to the player's count.
                    AppController.Instance.nortevikPlayer.AddPreviewHint(10);
                }
            }
            else
            {
                NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
            }
        }

        if (isEndscreenDialog)
        {
            NoButton();
        }
        else
        {
            CloseButton();
        }
    }

    /// <summary>
    /// Maps a package ID to a store product-page link; IDs not in the switch give an empty string.
    /// </summary>
    private string GetPromoUrl(string currentPromoID)
    {
        string returnObject = string.Empty;

        switch (currentPromoID)
        {
            case "com.zenvozo.timetrap":
                returnObject = "ms-windows-store://pdp/?productid=9nblggh5l0nh";
                break;
            case "com.zenvozo.holmes":
                returnObject = "ms-windows-store://pdp/?productid=9nn5hk4jp9sv";
                break;
            case "com.zenvozo.zombies":
                returnObject = "ms-windows-store://pdp/?productid=9n4740mmr9kq";
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                returnObject = "ms-windows-store://pdp/?productid=9ncmwzw7fts1";
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                returnObject = "ms-windows-store://pdp/?productid=9p4rs186113m";
                break;
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                returnObject = "ms-windows-store://pdp/?productid=9nb0lt076vsq";
                break;
            case "com.zenvozo.findthehiddenobjects.captainnemo":
                returnObject = "ms-windows-store://pdp/?productid=9P7HNCKZ1VC5";
                break;
            case "com.zenvozo.hiddenitems.alicethroughthelookingglass":                                         
                returnObject =   "ms-windows-store://pdp/?productid=9N4BB8920QBR";
                break;
            case "com.zenvozo.seekandfind.aliceinwonderland":                                        
                returnObject = "ms-windows-store://pdp/?productid=9N1GZ74H6ZVG";
                break;
            case "com.zenvozo.sherlockholmes.trapforhunter":                                         
                returnObject = "ms-windows-store://pdp/?productid=9PCBN3N55WZ2";
                break;
        }

        return returnObject;
    }

    /// <summary>
    /// Icon index per package ID; the last case reads index 8, so iconSprites needs at least nine
    /// entries for every ID here to resolve.
    /// </summary>
    private void SetupPromoGraphics()
    {
        switch (currentPromoID)
        {
            case "com.zenvozo.hiddenobjectgames.loveromance":
                iconImage.GetComponent<Image>().sprite = iconSprites[0];
                break;
            case "com.zenvozo.zombies":
                iconImage.GetComponent<Image>().sprite = iconSprites[1];
                break;
            case "com.zenvozo.timetrap":
                iconImage.GetComponent<Image>().sprite = iconSprites[2];
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                iconImage.GetComponent<Image>().sprite = iconSprites[3];
                break;
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                iconImage.GetComponent<Image>().sprite = iconSprites[4];
                break;
            case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
                iconImage.GetComponent<Image>().sprite = iconSprites[5];
                break;
            case "com.zenvozo.seekandfind.aliceinwonderland":
                iconImage.GetComponent<Image>().sprite = iconSprites[6];
                break;
            case "com.zenvozo.findthehiddenobjects.captainnemo":
                iconImage.GetComponent<Image>().sprite = iconSprites[7];
                break;
            case "com.zenvozo.sherlockholmes.trapforhunter":
                iconImage.GetComponent<Image>().sprite = iconSprites[8];
                break;
        }
    }

    /// <summary>
    /// Returns a localization key for the promoted game's title; a null or unknown ID falls back to
    /// the first key.
    /// </summary>
    private string GetCurrentGameName()
    {
        switch (currentPromoID)
        {
            case "com.zenvozo.hiddenobjectgames.loveromance":
                return "hdo_name_CH";
            case "com.zenvozo.holmes":
                return "hdo_name_HL";
            case "com.zenvozo.zombies":
                return "hdo_name_HZ";
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                return "hdo_name_AW";
            case "com.zenvozo.timetrap":
                return "hdo_name_TT";
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                return "hdo_name_BB";
            case "com.zenvozo.findthehiddenobjects.captainnemo":
                return "hdo_name_NM";
            case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
                return "hdo_name_AG";
            case "com.zenvozo.seekandfind.aliceinwonderland":
                return "hdo_name_AA";
            case "com.zenvozo.sherlockholmes.trapforhunter":
                return "hdo_name_JH";
            default:
                return "hdo_name_CH";
        }
    }

	/// <summary>
	/// Asks the current activity's Android PackageManager for a launch intent. A null intent, or
	/// any exception while asking, counts as not installed, so apps without a launcher entry also
	/// look absent.
	/// </summary>
	public bool IsAppInstalled(string bundleID){
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager"); 

        AndroidJavaObject launchIntent = null;
        try {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex) {
            Debug.Log ("exception" + ex.Message);
        }

        if (launchIntent == null)
            return false;
        
        return true;
    }

    public void NoButton()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
        // Moves to the scene after the current one by build index.
        AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, false);
    }

    public void CloseButton()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
        AppController.IgnoreClicking(false);
        // Only in the last scene of the build does closing load the main menu; elsewhere the panel
        // is just removed.
        if (SceneManager.GetActiveScene().buildIndex == (SceneManager.sceneCountInBuildSettings - 1))
        {
            SceneManager.LoadScene("MainMenu");
        }

        Destroy(gameObject);
    }
}
