/*
 * Decides whether to show a promotion panel for another app, and which one. The decision uses
 * session counts, elapsed hours and a list of package IDs read from tag values, with progress kept
 * in PlayerPrefs. Two frames after start, WaitToStart runs this check, sets the sprite for the
 * chosen ID and records the ID in OpenedPromoIDs, which ArrangeIDs uses to push shown IDs to the
 * back. Outside MainMenu, a skipped promo tells the camera's PremenuManager it may continue, and
 * so do closing or tapping the panel when the scene is at build index 0. Tapping opens the store
 * page for the current Android store and hides the panel after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CrossPromoManager : MonoBehaviour
{

    public GameObject promoImage;
    public Sprite[] promoGraphics;
    /// <summary>
    /// Set only by GetPackageID when it returns true.
    /// </summary>
    string currentPromoID;

    /// <summary>
    /// In MainMenu, this flag lifts both the start session threshold and the hold-back check in
    /// GetPackageID, so a promo can be picked from the first session.
    /// </summary>
    bool isMainMenu = false;

    void Start()
    {
        StartCoroutine(WaitToStart());
    }

    IEnumerator WaitToStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            isMainMenu = true;

            if (GetPackageID())
            {
                // Contains is a substring test on the comma-joined list, so an ID that is part of
                // a longer recorded ID counts as already present.
                if (!PlayerPrefs.GetString("OpenedPromoIDs").Contains(currentPromoID))
                    PlayerPrefs.SetString("OpenedPromoIDs", PlayerPrefs.GetString("OpenedPromoIDs") + currentPromoID + ",");
                SetupPromoGraphics();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            if (GetPackageID())
            {
                if (!PlayerPrefs.GetString("OpenedPromoIDs").Contains(currentPromoID))
                    PlayerPrefs.SetString("OpenedPromoIDs", PlayerPrefs.GetString("OpenedPromoIDs") + currentPromoID + ",");
                SetupPromoGraphics();
            }
            else
            {
                // Outside MainMenu, with nothing to show, PremenuManager may move on at once.
                Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
                this.gameObject.SetActive(false);
            }
        }
    }

    public void PressCloseButton()
    {
        gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        StartCoroutine(CloseDialog());

        // Only the scene at build index 0 signals PremenuManager; the panel hides in every scene.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
        }
    }

    public void PressPromoButton()
    {
        string url = string.Empty;

        // Both Amazon sub-platforms use the same scheme; any other sub-platform leaves the URL
        // empty and only logs.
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

        if (!string.IsNullOrEmpty(url))
        {
            NortevikUtils.NortevikDebugOut("Open rate url: " + url);
            Application.OpenURL(url);
        }
        else
        {
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }

        gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        StartCoroutine(CloseDialog());

        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
        }
    }

    /// <summary>
    /// Returns true and sets currentPromoID when a promo should show. On the first run it seeds the
    /// timer. Outside MainMenu, below the start session count, it returns false; it then applies
    /// the hold-back check and finally picks an ID from the arranged list.
    /// </summary>
    public bool GetPackageID()
    {
        if (!PlayerPrefs.HasKey("TimeFromLastPromo"))
            PlayerPrefs.SetString("TimeFromLastPromo", DateTime.Now.ToString());

        if (AppController.Instance.SessionCount >= int.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_startPromoSessionCount)) || isMainMenu)
        {
            Debug.Log("SessionCount > promo_startPromoSessionCount = " +
                      (int.Parse(
                          AppController.Instance.TAGsManager.getTAGsValue(
                              TAGsManager.promo_startPromoSessionCount))));
            // A promo is held back only when all of these hold: fewer sessions than
            // sessionsBetweenPromo, fewer hours than timeBetweenPromo, a session count strictly
            // above the start count, and not MainMenu. For example, with sessionsBetweenPromo 3,
            // timeBetweenPromo 24, counter 1 and 5 hours since the last promo, it is held back and
            // the counter becomes 2; at 25 hours it would go ahead.
            if ((PlayerPrefs.GetInt("SessionsFromLastPromo") <
                 int.Parse(
                     AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_sessionsBetweenPromo))))
            {
                if (!((float) DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("TimeFromLastPromo")))
                          .TotalHours >=
                      float.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_timeBetweenPromo))) &&
                    AppController.Instance.SessionCount >
                    int.Parse(AppController.Instance.TAGsManager.getTAGsValue(
                        TAGsManager.promo_startPromoSessionCount)) && isMainMenu == false)
                {
                    Debug.Log(PlayerPrefs.GetInt("SessionsFromLastPromo") + " = SessionsFromLastPromo ? " +
                              "promo_sessionsBetweenPromo = " +
                              int.Parse(AppController.Instance.TAGsManager.getTAGsValue(
                                  TAGsManager.promo_sessionsBetweenPromo)));

                    Debug.Log((float) DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("TimeFromLastPromo")))
                                  .TotalHours + " = TimeFromLastPromo ? " + "promo_timeBetweenPromo = " +
                              float.Parse(AppController.Instance.TAGsManager.getTAGsValue(
                                  TAGsManager.promo_timeBetweenPromo)));
                    // The counter only rises here, once per held-back call, and ResetPromoTimer
                    // sets it back to 0.
                    PlayerPrefs.SetInt("SessionsFromLastPromo", PlayerPrefs.GetInt("SessionsFromLastPromo") + 1);
                    return false;
                }
            }

            // Unlike the ad tags, this list is split on commas and semicolons only.
            string[] packageID = ArrangeIDs(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_applicationIDForPromo).Split(new[] { ",", ";" }, StringSplitOptions.RemoveEmptyEntries));
            if (packageID.Length != 0)
            {
                Debug.Log("packageID.Length = " + packageID.Length + "; packageID : " + packageID);

                string delayedPromoID = string.Empty;

                // The first ID with no PlayerPrefs key of its own that is not installed is taken
                // at once. Otherwise the first keyed, not-installed ID is used, and installed IDs
                // are skipped.
                for (int i = 0; i < packageID.Length; i++)
                {
                    if (PlayerPrefs.HasKey(packageID[i]) && !IsAppInstalled(packageID[i]))
                    {
                        Debug.Log("packageID[" + i + "] = " + packageID[i] + " has been shown before");
                        if (delayedPromoID == string.Empty)
                            delayedPromoID = packageID[i];
                    }
                    else if (!PlayerPrefs.HasKey(packageID[i]) && !IsAppInstalled(packageID[i]))
                    {
                        Debug.Log("packageID[" + i + "] = " + packageID[i] + " hasn't been shown before\n" + "show promo for " +
                                  packageID[i]);
                        currentPromoID = packageID[i];
                        ResetPromoTimer();
                        return true;
                    }
                    else if (IsAppInstalled(packageID[i]))
                    {
                        Debug.Log("packageID[" + i + "] = " + packageID[i] + " has been already installed");
                    }
                }

                if (delayedPromoID != string.Empty)
                {
                    Debug.Log("show promo for delayedID = " + delayedPromoID);
                    currentPromoID = delayedPromoID;
                    ResetPromoTimer();
                    return true;
                }

                return false;
            }

            return false;
        }

        Debug.Log("SessionCount < promo_startPromoSessionCount = " +
                  (int.Parse(
                      AppController.Instance.TAGsManager.getTAGsValue(
                          TAGsManager.promo_startPromoSessionCount))));

        return false;
    }

    /// <summary>
    /// For each recorded ID found in the list, this shifts the later entries left by one and puts
    /// that ID last, working in place. For example, [A,B,C] with "A," recorded gives [B,C,A], and
    /// with "A,B," gives [C,A,B], so unseen IDs come first.
    /// </summary>
    string[] ArrangeIDs(string[] listOfIDs)
    {
        Debug.Log("ArrangeIDs\n" + "input list: " + listOfIDs);
        string[] openedPromoIDs = PlayerPrefs.GetString("OpenedPromoIDs").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        if (openedPromoIDs.Length > 0)
        {
            for (int i = 0; i < openedPromoIDs.Length; i++)
            {
                for (int j = 0; j < listOfIDs.Length; j++)
                {
                    if (openedPromoIDs[i] == listOfIDs[j])
                    {
                        for (int w = j; w < listOfIDs.Length; w++)
                        {
                            if (w + 1 < listOfIDs.Length)
                                listOfIDs[w] = listOfIDs[w + 1];
                        }

                        listOfIDs[listOfIDs.Length - 1] = openedPromoIDs[i];
                        break;
                    }
                }
            }
        }
        Debug.Log("output list: " + listOfIDs);
        return listOfIDs;
    }

    /// <summary>
    /// Restarts both hold-back measures; called whenever an ID is chosen.
    /// </summary>
    void ResetPromoTimer()
    {
        PlayerPrefs.SetString("TimeFromLastPromo", System.DateTime.Now.ToString());
        PlayerPrefs.SetInt("SessionsFromLastPromo", 0);
    }

    /// <summary>
    /// Asks Android's PackageManager for a launch intent for the package; a null result or a thrown
    /// exception counts as not installed. The JNI classes used here work only in the Android
    /// player.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (System.Exception e)
        {
            //Application is not on the device
            Debug.Log("exception" + e.Message);

        }
        if (launchIntent == null)
            return false;
        else
            return true;
    }

    void SetupPromoGraphics()
    {
        // The sprite index follows the order of promoGraphics; an ID with no case leaves the
        // current sprite unchanged.
        switch (currentPromoID)
        {
            case "com.zenvozo.timetrap":
                promoImage.GetComponent<Image>().sprite = promoGraphics[0];
                break;
            case "com.zenvozo.holmes":
                promoImage.GetComponent<Image>().sprite = promoGraphics[1];
                break;
            case "com.zenvozo.zombies":
                promoImage.GetComponent<Image>().sprite = promoGraphics[2];
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                promoImage.GetComponent<Image>().sprite = promoGraphics[3];
                break;
            case "com.zenvozo.80days":
                promoImage.GetComponent<Image>().sprite = promoGraphics[4];
                break;
        }
    }

    IEnumerator CloseDialog()
    {
        // Gives the panel's fade half a second before the object is deactivated.
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);

        yield return null;
    }
}
