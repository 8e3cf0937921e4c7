/*
 * Provides remotely configured settings as strings, backed by Firebase Remote Config with a local
 * table of defaults. Start fills the defaults, then checks Firebase dependencies asynchronously;
 * on success it registers the defaults with Remote Config, marks Firebase ready and fetches. Once
 * a fetch completes and is activated, Update checks its age each frame and fetches again when it
 * is old enough. getTAGsValue reads Remote Config while Firebase is ready and otherwise falls back
 * to the local defaults, returning null for a key that has none.
 */
using UnityEngine;
using Firebase;
using Firebase.RemoteConfig;
using System.Collections.Generic;
using System.Threading.Tasks;
using lannebex.domain;
using System;

public class TAGsManager : MonoBehaviour
{

    /// <summary>
    /// Written from task continuations, which may run off Unity's main thread, and read by Update
    /// and getTAGsValue.
    /// </summary>
    private bool firebaseIsInitialized = false;
    /// <summary>
    /// True only between a completed fetch and the next refetch; gates the age check in Update.
    /// </summary>
    private bool isConfigFetched = false;

    public static string TAGs_IS_LOADED = "TAGs_IS_LOADED";

    public static string iap_PreviewHintPackSize = "iap_PreviewHintPackSize";
    public static string feature_PreviewHint_InitialCount = "feature_PreviewHint_InitialCount";
    public static string feature_PreviewHint_DefaultRewards = "feature_PreviewHint_DefaultRewards";
    public static string feature_ScenesBetweenADs = "feature_ScenesBetweenADs";
    public static string feature_HintTimeout = "HintTimeout";
    public static string feature_ADsTestDeviceIDs = "ADsTestDeviceIDs";
    public static string feature_AdmobAndroidID = "AdmobAndroidID";
    public static string feature_AdmobAndroidHighID = "AdmobAndroidHighID";
    public static string feature_AdMobKeywords = "AdMobKeywords";
    public static string feature_ScenesBetweenRateDialog = "feature_ScenesBetweenRateDialog";
    public static string feature_RateURL = "feature_RateURL";
    public static string feature_PhotoHintGiftLevels = "feature_PhotoHintGiftLevels";
    public static string feature_PhotoHintGiftCount = "feature_PhotoHintGiftCount";

    public static string feature_TestID = "feature_TestID";
    public static string openAllScenes = "openAllScenes";

    /// <summary>
    /// Used both in the pack's grant string, giving "PreviewHint:10", and as the default for the
    /// pack size key.
    /// </summary>
    public static int iap_PreviewHintPackDefaultSize = 10;

    /// <summary>
    /// Filled once in Start before any Firebase call; given to Remote Config as defaults and read
    /// directly when Firebase is not ready.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> _defaultValues = new System.Collections.Generic.Dictionary<string, object>();

    // Cross promo feature 
    public static string promo_startPromoSessionCount = "promo_startPromoSessionCount";
    public static string promo_sessionsBetweenPromo = "promo_sessionsBetweenPromo";
    public static string promo_timeBetweenPromo = "promo_timeBetweenPromo";
    public static string promo_applicationIDForPromo = "promo_applicationIDForPromo";

    void Start()
    {
        AddDefaultValues();
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // Runs as a continuation once the dependency check finishes, not on the frame Start
            // was called.
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                FirebaseRemoteConfig.SetDefaults(_defaultValues);
                firebaseIsInitialized = true;
                InitializeFirebaseComponents();
            }
            else
            {
                Debug.LogError(String.Format(
                "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                firebaseIsInitialized = false;
            }
        });
    }

    private void Update()
    {
        if (firebaseIsInitialized)
        {
            if (isConfigFetched)
            {
                // Hours since the last fetch minus 3; a fetch 16 hours old gives 13, which is over
                // 12, so refetching starts once more than 15 hours have passed.
                float deltaTime = (float)DateTime.Now.Subtract(FirebaseRemoteConfig.Info.FetchTime).TotalHours - 3;
                if (deltaTime > 12)
                {
                    // Cleared first so later frames skip the check while the new fetch is in
                    // flight.
                    isConfigFetched = false;
                    InitializeFirebaseComponents();
                }
            }
        }
    }

    private void InitializeFirebaseComponents()
    {
        //We can add here more modules
        Task.WhenAll(new Task[] {InitializeRemoteConfig() }).ContinueWith(task =>
        {
            // This continuation runs whether the fetch succeeded or failed; it activates whatever
            // has been fetched and re-enables the age check.
            FirebaseRemoteConfig.ActivateFetched();
            isConfigFetched = true;
        });
    }

    private Task InitializeRemoteConfig()
    {
        // A zero cache expiration asks Remote Config for fresh values rather than cached ones.
        return FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this must run only once per instance, as Start
    /// does.
    /// </summary>
    private void AddDefaultValues()
    {
        _defaultValues.Add(HdoPurchasing.IapId_FastHint, "FastHint:Ever");
        _defaultValues.Add(HdoPurchasing.IapId_UnlockNoAds, "UnlockNoAds:Ever");
        _defaultValues.Add(HdoPurchasing.IapId_Skip, "Skip:Ever");
        _defaultValues.Add(HdoPurchasing.IapId_GoldMaster, "FastHint:Ever, Skip:Ever, UnlockNoAds:Ever, PreviewHint:Ever");
        _defaultValues.Add(HdoPurchasing.IapId_LikeABoss, "FastHint:Ever, Skip:Ever, UnlockNoAds:Ever, PreviewHint:50");
        _defaultValues.Add(HdoPurchasing.IapId_PreviewHintPack, "PreviewHint:" + iap_PreviewHintPackDefaultSize);
        // Key is the pack's IAP ID with "Size" appended; value is "10".
        _defaultValues.Add(HdoPurchasing.IapId_PreviewHintPack + "Size", iap_PreviewHintPackDefaultSize.ToString());
        _defaultValues.Add(HdoPlayer.FeatureId_PreviewHint + "_InitialCount", "3");
        _defaultValues.Add(HdoPlayer.FeatureId_PreviewHint + "_DefaultRewards", "0");
        _defaultValues.Add(feature_ScenesBetweenADs, "1");
        //PRODUCTION VERSION OF ADS
        _defaultValues.Add(feature_ADsTestDeviceIDs, string.Empty);
        _defaultValues.Add(feature_HintTimeout, "30");

        // Ad unit and rate URL keys are only added on Android with one of the four listed
        // sub-platforms, plus a rate URL on macOS; elsewhere getTAGsValue's fallback returns null
        // for them.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "ADMOB_AD_UNIT_ID_1");
                _defaultValues.Add(feature_AdmobAndroidHighID, "ADMOB_AD_UNIT_ID_2");
                _defaultValues.Add(feature_RateURL, "market://details?id=" + Application.identifier);
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "ADMOB_AD_UNIT_ID_3");
                _defaultValues.Add(feature_AdmobAndroidHighID, "ADMOB_AD_UNIT_ID_4");
                _defaultValues.Add(feature_RateURL, "samsungapps://ProductDetail/" + Application.identifier);
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "ADMOB_AD_UNIT_ID_5");
                _defaultValues.Add(feature_AdmobAndroidHighID, "ADMOB_AD_UNIT_ID_6");
                _defaultValues.Add(feature_RateURL, "amzn://apps/android?p=" + Application.identifier);
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "ADMOB_AD_UNIT_ID_7");
                _defaultValues.Add(feature_AdmobAndroidHighID, "ADMOB_AD_UNIT_ID_7");
                _defaultValues.Add(feature_RateURL, "amzn://apps/android?p=" + Application.identifier);
            }
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            _defaultValues.Add(feature_RateURL, "https://itunes.apple.com/us/app/detective-sherlock-holmes-hidden-object-games/id1251328032?mt=8");
        }
        _defaultValues.Add(feature_ScenesBetweenRateDialog, "5");
        _defaultValues.Add(feature_PhotoHintGiftCount, "3");
        // Comma-separated list of level numbers, here 5 and 14.
        _defaultValues.Add(feature_PhotoHintGiftLevels, "5,14");
        _defaultValues.Add(feature_TestID, "TEST_ID_PLACEHOLDER; ");
        _defaultValues.Add(feature_AdMobKeywords, string.Empty);
        _defaultValues.Add(openAllScenes, "NO");
        //Cross promo feature
        _defaultValues.Add(promo_startPromoSessionCount, "2");
        _defaultValues.Add(promo_sessionsBetweenPromo, "1");
        _defaultValues.Add(promo_timeBetweenPromo, "12");
        // Comma-separated app IDs, with no spaces, of apps to promote.
        _defaultValues.Add(promo_applicationIDForPromo, "com.zenvozo.hiddenobjectgames.loveromance,com.zenvozo.zombies,com.zenvozo.timetrap");
    }

    public string getTAGsValue(string key)
    {
        if (firebaseIsInitialized)
        {
            // Once Firebase is ready the remote value is used even before a fetch completes, in
            // which case it reflects the defaults registered in Start.
            string currTAG = FirebaseRemoteConfig.GetValue(key).StringValue;
            Debug.Log("TIMETRAP TAGsManager : TAGs was loaded | currTAG:key = " + currTAG + ":" + key);
            return currTAG;
        }
        else
        {
            Debug.Log("TIMETRAP TAGsManager : TAGs not updated -> load default");

            object value;
            if (_defaultValues.TryGetValue(key, out value))
            {
                Debug.Log("TIMETRAP TAGsManager : _defaultValues | currTAG:key = " + value + ":" + key);
                return value.ToString();
            }
            else
            {
                Debug.Log("ERROR : TIMETRAP TAGsManager : getTAGsValue - " + key + " - no such key in _defaultValues");
                // Callers get null for a key missing from the defaults and must handle it.
                return null;
            }
        }
    }
}
