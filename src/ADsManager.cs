/*
 * Loads and shows full-screen interstitial ads through the Google Mobile Ads SDK. It tries a
 * high-priority ad unit first and falls back to a low-priority unit, which carries Vungle
 * mediation extras. Ad unit IDs, test devices, keywords and the scene gap between ads all come
 * from the app's tag values, and the test unit replaces the configured ID when OpenAllLevels is
 * set. SDK callbacks only set flags; on the next frame, Update turns the closed flag into the
 * level-load callback and the teardown of both ads. NortevikShowInterstitial either shows
 * whichever ad is ready or calls the level-load callback at once, so the caller moves on in both
 * cases.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using lannebex.domain;
using UnityEngine;

public class ADsManager : MonoBehaviour
{
    /// <summary>
    /// Each request destroys both ads before creating its own, so after a request at most one of
    /// these two fields holds an ad.
    /// </summary>
    private InterstitialAd _InterstitialHigh;
    private InterstitialAd _InterstitialLow;

    /// <summary>
    /// Set by the matching load callback and cleared only in CleanUpInterstitialAd;
    /// NortevikShowInterstitial reads both to pick an ad, preferring the high one.
    /// </summary>
    private bool isHighInterstitialLoaded = false;
    private bool isLowInterstitialLoaded = false;
    private bool isRequestInProgress = false;
    /// <summary>
    /// Written from SDK callbacks and read in Update, which moves the close handling onto Unity's
    /// frame loop.
    /// </summary>
    private bool isInterstitialClosed = false;

    public static string TEST_AD_UNIT_ID = "<ADMOB_TEST_AD_UNIT_ID>";
    private int noInternetConnectionCount = 0;

    private void Start()
    {    
        string appID = "<ADMOB_APP_ID>";
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appID);
    }

    private void Update()
    {
        // The flag is cleared first so the level-load callback runs once per close; the cleanup
        // then destroys both ads, so a new request is needed before anything else can be shown.
        if (isInterstitialClosed)
        {
            isInterstitialClosed = false;
            Debug.Log("TIMETRAP ADsManager : Invoke onCloseAction callback");
            AppController.Instance.helperCallbackLoadLevel();
            CleanUpInterstitialAd();
        }
    }

    /// <summary>
    /// Releases any ad still held when the component is disabled.
    /// </summary>
    void OnDisable()
    {
        CleanUpInterstitialAd();
    }

    /// <summary>
    /// Destroys each ad that exists and clears its loaded flag; a slot that is already null is left
    /// alone, so repeated calls do nothing more.
    /// </summary>
    private void CleanUpInterstitialAd()
    {
        if (this._InterstitialHigh != null)
        {
            this._InterstitialHigh.Destroy();
            this._InterstitialHigh = null;
            this.isHighInterstitialLoaded = false;
        }
        if (this._InterstitialLow != null)
        {
            this._InterstitialLow.Destroy();
            this._InterstitialLow = null;
            this.isLowInterstitialLoaded = false;
        }
    }
    
    /// <summary>
    /// Function to request interstitial ads from Admob
    /// </summary>
    public void RequestInterstitialHighAd()
    {
        // check showing this ad by ScenesBetweenAds taggs
        int maxScenesBetweenAds = 0;
        // A tag value that does not parse as an integer gives a gap of 1: with
        // ScenesPlayedFromLastAD at 0 the request is skipped, and at 1 or more it proceeds.
        if (!Int32.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ScenesBetweenADs), out maxScenesBetweenAds))
            maxScenesBetweenAds = 1;
        Debug.Log("TIMETRAP DEBUG: maxScenesBetweenAds = " + maxScenesBetweenAds);
        // Only the high request is gated by the scene count; the low request has no such check,
        // and NortevikShowInterstitial resets the count to 0 whenever it shows an ad.
        if (AppController.Instance.ScenesPlayedFromLastAD < maxScenesBetweenAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : ScenesPlayedFromLastAD < maxScenesBetweenAds");
            return;
        }
        String UnitID = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdmobAndroidHighID);
        // OpenAllLevels swaps in the test ad unit here and in the low request alike.
        if (AppController.Instance.OpenAllLevels) UnitID = TEST_AD_UNIT_ID;
        if (UnitID.Equals(String.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }
        Debug.Log("TIMETRAP ADsManager : RequestHighInterstitialAd with ID - " + UnitID);
        // Clearing first drops any ad already loaded, including a ready low ad, before the new
        // high request starts.
        CleanUpInterstitialAd();

        // The test device and keyword lists both come from tag strings, split by AddTestDevices
        // and AddKeywords.
        AdRequest.Builder requestBuilder = new AdRequest.Builder();
        AddTestDevices(requestBuilder, AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));
        AddKeywords(requestBuilder, AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdMobKeywords));
        AdRequest request = requestBuilder.Build();

        // The high ad has its own load and failure handlers; the open, close and leave handlers
        // are shared with the low ad.
        _InterstitialHigh = new InterstitialAd(UnitID);
        // Called when an ad request has successfully loaded.
        _InterstitialHigh.OnAdLoaded += HandleInterstitialHighLoaded;
        // Called when an ad request failed to load.
        this._InterstitialHigh.OnAdFailedToLoad += HandleInterstitialHighFailedToLoad;
        // Called when an ad is shown.
        this._InterstitialHigh.OnAdOpening += HandleInterstitialOpened;
        // Called when the ad is closed.
        this._InterstitialHigh.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this._InterstitialHigh.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        this._InterstitialHigh.LoadAd(request);
    }

    /// <summary>
    /// Function to request interstitial ads from Admob
    /// </summary>
    public void RequestInterstitialLowAd()
    {
        String UnitID = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdmobAndroidID);
        if (AppController.Instance.OpenAllLevels) UnitID = TEST_AD_UNIT_ID;
        if (UnitID.Equals(String.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }
        Debug.Log("TIMETRAP ADsManager : RequestLowInterstitialAd with ID - " + UnitID);
        CleanUpInterstitialAd();

        // Vungle extras are attached only to the low request.
        VungleInterstitialMediationExtras vungleExtras = new VungleInterstitialMediationExtras();
        vungleExtras.SetAllPlacements(new string[] { "<VUNGLE_PLACEMENT_ID>" });        
        
        AdRequest.Builder requestBuilder = new AdRequest.Builder();
        AddTestDevices(requestBuilder, AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));
        AddKeywords(requestBuilder, AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdMobKeywords));
        AdRequest request = requestBuilder.AddMediationExtras(vungleExtras).Build();
        _InterstitialLow = new InterstitialAd(UnitID);
        // Called when an ad request has successfully loaded.
        _InterstitialLow.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        _InterstitialLow.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        _InterstitialLow.OnAdOpening += HandleInterstitialOpened;
        // Called when the ad is closed.
        _InterstitialLow.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        _InterstitialLow.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        _InterstitialLow.LoadAd(request);
    }

    /// <summary>
    /// Returns true when an ad was shown, in which case the level load happens later, from Update
    /// after the close callback. The NoAds unlock, no ready ad, or an exception from Show all lead
    /// to the false path, which calls helperCallbackLoadLevel directly.
    /// </summary>
    public bool NortevikShowInterstitial()
    {
        bool isShow = true;
        if (AppController.Instance.nortevikPlayer.FeatureUnlockNoAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : user has NoAds feature");
            isShow = false;
        }

        if (!isHighInterstitialLoaded && !isLowInterstitialLoaded)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : no ads ready");
            isShow = false;
        }

        if (isShow)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial - show ads");
            // The counter is reset before Show, so it is also reset when Show throws.
            AppController.Instance.ScenesPlayedFromLastAD = 0;
            try
            {
                // The high ad wins when both flags are set.
                if (isHighInterstitialLoaded) this._InterstitialHigh.Show();
                else if (isLowInterstitialLoaded) this._InterstitialLow.Show();
            }
            catch (Exception e)
            {
                isShow = false;
                NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : NortevikShowInterstitial | _Interstitial.Show exception: " + e.Message);
            }
        }
        
        if (!isShow)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial - Invoke onCloseAction callback");
            AppController.Instance.helperCallbackLoadLevel();
            return false;
        }
        return true;
    }

    private void AddTestDevices(AdRequest.Builder builder, string tagString)
    {
        // Splits on commas, semicolons and spaces and drops empty pieces, so "a, b;;c" yields the
        // three IDs a, b and c.
        string[] TestDevices = tagString.Split(new[] { ",", ";", " " }, StringSplitOptions.RemoveEmptyEntries);
        
        foreach (String deviceID in TestDevices)
        {
            NortevikUtils.NortevikDebugOut("TIMETRAP ADsManager : AddTestDevices - " + deviceID);
            builder.AddTestDevice(deviceID);
        }
        NortevikUtils.NortevikDebugOut("TIMETRAP ADsManager : builder.TestDevices count - " + builder.TestDevices.Count);
    }

    private void AddKeywords(AdRequest.Builder builder, string tagString)
    {
        // Same splitting as AddTestDevices: "x y,z" yields three keywords.
        string[] Keywords = tagString.Split(new[] { ",", ";", " " }, StringSplitOptions.RemoveEmptyEntries);

        foreach (String keyword in Keywords)
        {
            builder.AddKeyword(keyword);
        }
        NortevikUtils.NortevikDebugOut("TIMETRAP ADsManager : builder.Keywords count - " + builder.Keywords.Count);
    }

    public void HandleInterstitialHighLoaded(object sender, EventArgs args)
    {
        // Marks the high ad as ready for NortevikShowInterstitial.
        this.isHighInterstitialLoaded = true;

        DateTime currentTime = DateTime.Now;
        Debug.Log("TIMETRAP ADsManager : Interstitial High was loaded at " + currentTime.ToLongDateString());
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        // Marks the low ad as ready; used only when the high flag is false.
        isLowInterstitialLoaded = true;

        DateTime currentTime = DateTime.Now;
        Debug.Log("TIMETRAP ADsManager : Interstitial Low was loaded at " + currentTime.ToLongDateString());
    }

    public void HandleInterstitialHighFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("TIMETRAP ADsManager : Interstitial High failed Start");
        // A failed high load tears the high ad down and immediately requests the low ad instead.
        // RequestInterstitialLowAd does its own cleanup as well and has no scene-count gate.
        CleanUpInterstitialAd();
        RequestInterstitialLowAd();
        Debug.Log("TIMETRAP ADsManager : Interstitial High failed to load: \"" + e.Message + "\"");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // A failed low load only tears down; no further request is made from here.
        CleanUpInterstitialAd();
        Debug.Log("TIMETRAP ADsManager : Interstitial Low failed to load: \"" + e.Message + "\"");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : Interstitial was closed");
        // Only sets the flag; the level load and ad teardown happen in Update on the next frame.
        isInterstitialClosed = true;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialOpened");
    }

    private void HandleInterstitialClosing(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialClosing");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialLeftApplication - Destroy ads");
        // Leaving the app through the ad also continues the level load and drops the ads, from
        // Update on the main thread, as the close path does.
        isInterstitialClosed = true;
    }

}
