/*
 * Opens and closes a cross-promotion panel and sends the player to a store page for a promoted
 * app. Opening shows the panel, plays the menu-button sound and hides whichever of the dialog,
 * GUI, back and level canvases are assigned; closing restores them and hides the panel. Camera
 * handling depends on setup: a dedicated promo camera is toggled when assigned, otherwise the main
 * camera's depth is changed when GameLogicDifference.Instance exists. PressPromoButton builds the
 * store link from the Android sub-platform; the two private lookups map app IDs to Windows and
 * macOS store links.
 */
using UnityEngine;
using lannebex.domain;

public class NewCrossPromoManager : MonoBehaviour
{
    public GameObject thisPanel;
    public GameObject dialogCanvas;
    public GameObject guiCanvas;
    public GameObject BackCanvas;
    public GameObject LevelCanvas;
    /// <summary>
    /// When assigned, this camera is switched on while the panel is open and the main camera's
    /// depth is left alone.
    /// </summary>
    public GameObject promoCamera;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PressOpenButton()
    {
        // thisPanel is used without a null check, so it must be assigned in the inspector; each
        // canvas below is optional and skipped when unassigned.
        thisPanel.SetActive(true);
        AppController.Instance.AudioManager.PlayMenuButton();
        if (dialogCanvas != null)
        {
            dialogCanvas.SetActive(false);
        }
        if (guiCanvas != null)
        {
            guiCanvas.SetActive(false);
        }
        if (BackCanvas != null)
        {
            BackCanvas.SetActive(false);
        }
        if (LevelCanvas != null)
        {
            LevelCanvas.SetActive(false);
        }
        if (promoCamera != null)
        {
            promoCamera.SetActive(true);
        }
        else if (GameLogicDifference.Instance != null)
        {
            // Depth -1 makes the main camera render after any camera with a lower depth;
            // PressCloseButton sets it back to -20.
            Camera.main.depth = -1;
        }
    }
    public void PressCloseButton()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        if (dialogCanvas != null)
        {
            dialogCanvas.SetActive(true);
        }
        if (guiCanvas != null)
        {
            guiCanvas.SetActive(true);
        }
        if (BackCanvas != null)
        {
            BackCanvas.SetActive(true);
        }
        if (LevelCanvas != null)
        {
            LevelCanvas.SetActive(true);
        }
        if (promoCamera != null)
        {
            promoCamera.SetActive(false);
        }
        else if (GameLogicDifference.Instance != null)
        {
            Camera.main.depth = -20;
        }
        thisPanel.SetActive(false);
    }

    // ------------------ METHODS ------------------

    public void PressPromoButton(string currentPromoID)
    {
        string url = string.Empty; 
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
        // Any other sub-platform leaves url empty, so nothing is opened and only a debug message
        // is written.
        if (!string.IsNullOrEmpty(url))
        {
            NortevikUtils.NortevikDebugOut("Open rate url: " + url);
            Application.OpenURL(url);
        }
        else
        {
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }
    }

    /// <summary>
    /// Returns a Windows store product page URI for a known app ID; any other ID returns the empty
    /// string.
    /// </summary>
    private string GetPromoUrl( string currentPromoID )
    {
        string url = string.Empty;
        switch (currentPromoID)
        {
            case "com.zenvozo.timetrap":
                url = "ms-windows-store://pdp/?productid=9nblggh5l0nh"; 
                break;
            case "com.zenvozo.holmes":
                url = "ms-windows-store://pdp/?productid=9nn5hk4jp9sv"; 
                break;
            case "com.zenvozo.zombies":
                url = "ms-windows-store://pdp/?productid=9n4740mmr9kq";
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                url = "ms-windows-store://pdp/?productid=9ncmwzw7fts1";
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                url = "ms-windows-store://pdp/?productid=9p4rs186113m";
                break;
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                url = "ms-windows-store://pdp/?productid=9nb0lt076vsq";
                break;
            case "com.zenvozo.findthehiddenobjects.captainnemo":
                url = "ms-windows-store://pdp/?productid=9P7HNCKZ1VC5";
                break;
            case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
                url = "ms-windows-store://pdp/?productid=9N4BB8920QBR";
                break;
            case "com.zenvozo.seekandfind.aliceinwonderland":
                url = "ms-windows-store://pdp/?productid=9N1GZ74H6ZVG";
                break;
            case "com.zenvozo.sherlockholmes.trapforhunter":
                url = "ms-windows-store://pdp/?productid=9PCBN3N55WZ2";
                break;
        }
        return url;
    }

    /// <summary>
    /// Returns an App Store link for known IDs; the three IDs set to empty explicitly behave the
    /// same as unknown IDs, so an empty result means no link.
    /// </summary>
    private string GetPromoUrlForMacOS(string currentPromoID)
    {
        string url = string.Empty;
        switch (currentPromoID)
        {
            case "com.zenvozo.timetrap":
                url = "https://itunes.apple.com/us/app/time-trap-hidden-objects-game/id1143551615?mt=12";
                break;
            case "com.zenvozo.holmes":
                url = "https://itunes.apple.com/us/app/detective-sherlock-holmes-hidden-object-games/id1251328032?mt=12";
                break;
            case "com.zenvozo.zombies":
                url = "https://itunes.apple.com/us/app/hidden-objects-zombies-escape/id1289199462?mt=12";
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                url = "https://itunes.apple.com/us/app/romance-hidden-object-games/id1276494555?mt=12";
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                url = "https://itunes.apple.com/us/app/around-the-world-in-80-days/id1302124359?mt=12";
                break;
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                url = "https://itunes.apple.com/us/app/beauty-and-the-beast-game/id1321882519?mt=12";
                break;
            case "com.zenvozo.hiddenitems.alicethroughthelookingglass": // NOT AVAILABLE FOR DOWNLOAD
                url = string.Empty;
                break;
            case "com.zenvozo.findthehiddenobjects.captainnemo":
                url = string.Empty;
                break;
            case "com.zenvozo.seekandfind.aliceinwonderland":
                url = string.Empty;
                break;
        }
        return url;
    }
}
