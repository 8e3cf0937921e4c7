/*
 * Acts as a scene-persistent controller, published through a static Instance, that links gameplay
 * scenes with stored progress, UI dialogs, ads and analytics. Awake caches the sibling components,
 * creates the model and bumps the session count. Start keeps the object alive across loads and
 * initializes Fabric. Each scene load runs OnSceneWasLoaded, which logs analytics, updates level
 * progress in PlayerPrefs, may open the rate dialog, requests an interstitial and adjusts the
 * level canvas. Transitions go through MoveToLevel, which may first show a one-time bonus dialog
 * or an interstitial, and end in the SafeApplicationLoadLevel coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using Fabric.Runtime;

namespace lannebex.domain
{
    /// <summary>
    /// GUIParameters, TAGsManager, HdoPurchasing, AudioManager and ADsManager are fetched with
    /// GetComponent, so they must sit on this same GameObject; where one is absent its field stays
    /// null.
    /// </summary>
    public class AppController : MonoBehaviour
    {

        /// <summary>
        /// Awake assigns it, and instance methods and static helpers reach shared state through it,
        /// so it has to be set before any sceneLoaded callback or helper such as SetStarsForLevel
        /// runs.
        /// </summary>
        public static AppController Instance;
        private GUIParameters _GUIParams;

        [HideInInspector]	// to avoid warning
        public float summaryTouchMoving = 0f;

        #region presets

        /// <summary>
        /// Set in the Inspector; MoveToLevel shows its one-time dialogs only for the two
        /// AndroidSubPlatform values it tests.
        /// </summary>
        public AndroidSubPlatform subPlatform;

        /// <summary>
        /// When ticked, Awake wipes every PlayerPrefs key before anything reads them, so progress,
        /// stars, counters and one-time dialog flags all return to their defaults.
        /// </summary>
        public bool ForceFirstLaunch;

        /// <summary>
        /// Awake forces it to false whenever Debug.isDebugBuild is false, so it can only stay true
        /// in development builds.
        /// </summary>
        public static bool isDebugBuild = false;

        /// <summary>
        /// Refreshed by ShouldOpenAllLevels after a successful authentication and on every scene
        /// load except build index 0; once true it stays true, because ShouldOpenAllLevels returns
        /// early when it is already set.
        /// </summary>
        [HideInInspector]
        public bool OpenAllLevels;

        /// <summary>
        /// Reset to 0 by OnSceneWasLoaded each time a scene loads.
        /// </summary>
        public int trickCounter;

        /// <summary>
        /// RateDialogPrefab is instantiated by CheckRateDialog, DialogPrefab by DisplayDialog, and
        /// hintBonusPanelPrefab by MoveToLevel for all three of its one-time dialogs.
        /// </summary>
        public UnityEngine.Object RateDialogPrefab;
        public UnityEngine.Object DialogPrefab;
        public UnityEngine.Object hintBonusPanelPrefab;

        #endregion

        #region local variables
		[HideInInspector]	// to avoid warning
        public Vector3 mouseDownPosition = Vector3.zero;


        /// <summary>
        /// Backing value for ScoreValue, which clamps it at 0; cleanUps clears it after every scene
        /// load.
        /// </summary>
        private int _ScoreValue;
        private int _ScoreMultiplierValue = 1;
        /// <summary>
        /// These two caches are overwritten on every get, so the PlayerPrefs value is the one that
        /// counts.
        /// </summary>
        private int _PlayedLevelsRateCount;
        private int _PlayerRatedGame;

        /// <summary>
        /// Progress caches that start invalid (0, or 1 for _LastPlayedLevel), which makes the
        /// getters load them from PlayerPrefs on first read.
        /// </summary>
        private int _LastPlayedGameLevel;
        private int _LastPlayedLevel = 1;
        private int _MaxPlayedLevel;

        /// <summary>
        /// Achievement caches, re-read from PlayerPrefs on every get.
        /// </summary>
        private int _AchivMaxStarsLevels;
        private int _AchivLevelsWithoutHint;
        private int _AchivLevelsWithoutBlackScreen;

        /// <summary>
        /// -1 means no focus loss has been recorded yet; on focus gain OnApplicationFocus then uses
        /// 30 fps.
        /// </summary>
        private int savedTargetFrameRate = -1;
        /// <summary>
        /// Used on focus gain when no focus loss has saved the real step yet; a focus loss
        /// overwrites it with the current Time.fixedDeltaTime.
        /// </summary>
        private float savedFixedDeltaTime = 0.05f;


        /// <summary>
        /// Awake resets it to false on each launch.
        /// </summary>
        [HideInInspector]
        public bool ShouldShowShopOnLoad;

        /// <summary>
        /// Fetched in Awake only; unlike the other component getters this one never retries
        /// GetComponent, and OnSceneWasLoaded checks it for null before requesting an ad.
        /// </summary>
        private ADsManager _ADsManager;
        public ADsManager ADsManager
        {
            get { return _ADsManager; }
        }

        /// <summary>
        /// Follows the same lazy pattern as TAGsManager and AudioManager: Awake fills the field,
        /// and the getter fetches the component again whenever the field is null.
        /// </summary>
        private HdoPurchasing _nortevikPurchasing;
        public HdoPurchasing nortevikPurchasing
        {
            get
            {
                if (_nortevikPurchasing == null)
                {
                    _nortevikPurchasing = gameObject.GetComponent<HdoPurchasing>();
                }

                return _nortevikPurchasing;
            }
        }

        private TAGsManager _TAGsManager;
        public TAGsManager TAGsManager
        {
            get
            {
                if (_TAGsManager == null)
                {
                    _TAGsManager = gameObject.GetComponent<TAGsManager>();
                }

                return _TAGsManager;
            }
        }

        private AudioManager _AudioManager;
        public AudioManager AudioManager
        {
            get
            {
                if (_AudioManager == null)
                {
                    _AudioManager = gameObject.GetComponent<AudioManager>();
                }
                
                return _AudioManager;
            }
        }

        /// <summary>
        /// Created in Awake; nortevikPlayer reads CurrentPlayer from it, so reading that property
        /// before Awake throws a NullReferenceException.
        /// </summary>
        private AppModel _model;

		/// <summary>
		/// Set by MoveToLevel on every call, so helperCallbackLoadLevel can still load the target
		/// after MoveToLevel returned without loading, as on its interstitial branch.
		/// </summary>
		private int _levelToLoad;

        public int LevelToLoad
        {
            get { return _levelToLoad; }
        }

        /// <summary>
        /// Cache for ScenesPlayedFromLastAD, re-read from PlayerPrefs on each get.
        /// </summary>
        private int _scenesPlayedFromLastAD;
        #endregion

        #region public variables

        public HdoPlayer nortevikPlayer
        {
            get { return _model.CurrentPlayer; }
        }

        /// <summary>
        /// Fetches the component if the field is empty and calls Recheck on every access, so each
        /// read pays for that refresh; per-scene code such as TryToReZoom and TryRecolorTextMessage
        /// reads it.
        /// </summary>
        public GUIParameters GUIParams
        {
            get
            {
                if(_GUIParams==null)
                {
                    _GUIParams = gameObject.GetComponent<GUIParameters>();
                }

                _GUIParams.Recheck();
                return _GUIParams;
            }
        }

        /// <summary>
        /// Negative assignments are stored as 0, so setting -5 stores 0; there is no upper bound.
        /// </summary>
        public int ScoreValue
        {
            set
            {
                if (value < 0)
                {
                    _ScoreValue = 0;
                }
                else
                {
                    _ScoreValue = value;
                }
            }
            get
            {
                return _ScoreValue;
            }
        }

        /// <summary>
        /// Has no range check; cleanUps sets it back to 1 after each scene load.
        /// </summary>
        public int ScoreMultiplierValue
        {
            set
            {
                _ScoreMultiplierValue = value;
            }
            get
            {
                return _ScoreMultiplierValue;
            }
        }

        /// <summary>
        /// Held only in PlayerPrefs, with no field cache, and every set flushes to disk; the
        /// increment in Awake is a get followed by a set.
        /// </summary>
        public int SessionCount
        {
            get
            {
                return PlayerPrefs.GetInt("SessionsCount", 0);
            }
            set
            {
                PlayerPrefs.SetInt("SessionsCount", value);
                PlayerPrefs.Save();
            }

        }

        /// <summary>
        /// Awake resets it to 0, OnSceneWasLoaded adds one per level scene, and CheckRateDialog
        /// compares it with the configured period and zeroes it when the dialog opens.
        /// </summary>
        public int PlayedLevelsRateCount
        {
            get
            {
                _PlayedLevelsRateCount = PlayerPrefs.GetInt("PlayedLevelsRateCount", 0);
                return _PlayedLevelsRateCount;
            }
            set
            {
                PlayerPrefs.SetInt("PlayedLevelsRateCount", value);
                PlayerPrefs.Save();
            }
        }
        
        /// <summary>
        /// CheckRateDialog opens the rate dialog only while this reads 0.
        /// </summary>
        public int PlayerRatedGame
        {
            get
            {
                _PlayerRatedGame = PlayerPrefs.GetInt("PlayerRatedGame", 0);
                return _PlayerRatedGame;
            }
            set
            {
                PlayerPrefs.SetInt("PlayerRatedGame", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// MoveToLevel increments it on every call, and each increment is a PlayerPrefs read, write
        /// and save.
        /// </summary>
        public int ScenesPlayedFromLastAD
        {
            get
            {
                _scenesPlayedFromLastAD = PlayerPrefs.GetInt("ScenesPlayedFromLastAD", 0);
                return _scenesPlayedFromLastAD;
            }
            set
            {
                PlayerPrefs.SetInt("ScenesPlayedFromLastAD", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Values below 2 count as unset: the getter then loads PlayerPrefs with a default of 2,
        /// and the setter ignores them, so setting 1 leaves the stored value unchanged.
        /// </summary>
        public int LastPlayedLevel
        {
            get
            {
                if (_LastPlayedLevel < 2)
                {
                    _LastPlayedLevel = PlayerPrefs.GetInt("LastPlayedLevel", 2);
                }

                return _LastPlayedLevel;
            }
            set
            {
                if (value >= 2)
                {
                    _LastPlayedLevel = value;
                    PlayerPrefs.SetInt("LastPlayedLevel", value);
                    PlayerPrefs.Save();
                }


            }
        }

        /// <summary>
        /// The setter has no lower bound, unlike LastPlayedLevel; the getter reloads from
        /// PlayerPrefs (default 1) whenever the cache is below 1.
        /// </summary>
        public int LastPlayedGameLevel
        {
            get
            {
                if (_LastPlayedGameLevel < 1)
                {
                    _LastPlayedGameLevel = PlayerPrefs.GetInt("LastPlayedGameLevel", 1);
                }

                return _LastPlayedGameLevel;
            }
            set
            {
                _LastPlayedGameLevel = value;
                PlayerPrefs.SetInt("LastPlayedGameLevel", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The setter keeps only increases over the cached value: with 5 cached, setting 3 does
        /// nothing and setting 7 stores 7. OnSceneWasLoaded reads it before writing, so the cache
        /// is loaded by then.
        /// </summary>
        public int MaxPlayedLevel
        {
            get
            {
                if (_MaxPlayedLevel < 1)
                {
                    _MaxPlayedLevel = PlayerPrefs.GetInt("MaxPlayedLevel", 1);
                }

                return _MaxPlayedLevel;
            }
            set
            {
                if (_MaxPlayedLevel < value)
                {
                    _MaxPlayedLevel = value;
                    PlayerPrefs.SetInt("MaxPlayedLevel", value);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// -1 marks the value as not yet loaded; the getter then reads PlayerPrefs with a default
        /// of 1.
        /// </summary>
        private float _MusicVolume = -1f;

        public float MusicVolume
        {
            get
            {
                if (_MusicVolume < 0f)
                {
                    _MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
                }

                return _MusicVolume;
            }
            set
            {
                // Unlike the int properties this setter does not call PlayerPrefs.Save, so the
                // value reaches disk on a later Save or when Unity saves on quit; assigning a
                // negative value makes the next get reload the stored one.
                _MusicVolume = value;
                PlayerPrefs.SetFloat("MusicVolume", value);
            }
        }

        /// <summary>
        /// Same load-on-demand scheme as _MusicVolume, with the same unsaved setter.
        /// </summary>
        private float _SoundVolume = -1f;

        public float SoundVolume
        {
            get
            {
                if (_SoundVolume < 0f)
                {
                    _SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
                }

                return _SoundVolume;
            }
            set
            {
                _SoundVolume = value;
                PlayerPrefs.SetFloat("SoundVolume", value);
            }
        }

        /// <summary>
        /// SetStarsForLevel increments it the first time a level reaches 3 stars.
        /// </summary>
        public int AchivMaxStarsLevels
        {
            get
            {
                _AchivMaxStarsLevels = PlayerPrefs.GetInt("AchivMaxStarsLevels", 0);
                return _AchivMaxStarsLevels;
            }
            set
            {
                PlayerPrefs.SetInt("AchivMaxStarsLevels", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Same read-through, save-on-set counter pattern as AchivMaxStarsLevels.
        /// </summary>
        public int AchivLevelsWithoutHint
        {
            get
            {
                _AchivLevelsWithoutHint = PlayerPrefs.GetInt("AchivLevelsWithoutHint", 0);
                return _AchivLevelsWithoutHint;
            }
            set
            {
                PlayerPrefs.SetInt("AchivLevelsWithoutHint", value);
                PlayerPrefs.Save();
            }
        }

        public int AchivLevelsWithoutBlackScreen
        {
            get
            {
                _AchivLevelsWithoutBlackScreen = PlayerPrefs.GetInt("AchivLevelsWithoutBlackScreen", 0);
                return _AchivLevelsWithoutBlackScreen;
            }
            set
            {
                PlayerPrefs.SetInt("AchivLevelsWithoutBlackScreen", value);
                PlayerPrefs.Save();
            }

        }

        #endregion

        #region constants
        /// <summary>
        /// ShowHintForLevel returns false only for names found in this list.
        /// </summary>
        private static List<String> HideHintList = new List<String>() {"fake_scene"};

        /// <summary>
        /// Keys come from GetLevelNameByIndex, so that method must stay static and deterministic.
        /// The initializer calls Add, so a repeated name would throw while the type is initialized;
        /// an index above 12 maps to Level1 and would collide.
        /// </summary>
        public static Dictionary<String, LevelParameters> LevelsData = new Dictionary<String, LevelParameters>
        {
            {GetLevelNameByIndex(0), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(1), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(2), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(3), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(4), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(5), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(6), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(7), new LevelParameters(14000, -1, 1000, 8, 8)},
            {GetLevelNameByIndex(8), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(9), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(10), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(11), new LevelParameters(14000, -1, 1000, 10, 10)},
            {GetLevelNameByIndex(12), new LevelParameters(14000, -1, 1000, 10, 10)},
        }; 
        #endregion

        #region lifecycle functions
        void Awake()
        {
            if (!Debug.isDebugBuild)
            {
                isDebugBuild = false;
            }
            // Runs before anything below touches PlayerPrefs, so after a wipe SessionCount
            // restarts from 0 and becomes 1.
            if (ForceFirstLaunch)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK AppController : ForceFirstLaunch - userPrefs DeleteAll");
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            }
            // Instance is published before sceneLoaded is subscribed, so OnSceneWasLoaded and the
            // static helpers that go through Instance see this controller.
            Instance = this;
            _GUIParams = gameObject.GetComponent<GUIParameters>();
            _model = new AppModel();

            _TAGsManager = gameObject.GetComponent<TAGsManager>();
            _nortevikPurchasing = gameObject.GetComponent<HdoPurchasing>();
            _AudioManager = gameObject.GetComponent<AudioManager>();
            _ADsManager = gameObject.GetComponent<ADsManager>();

            // Read, add one, write and save: the first launch stores 1.
            SessionCount++;

            ShouldShowShopOnLoad = false;
            // Resets the rate-dialog counter on each launch, so the period counts level scenes
            // within one run.
            PlayedLevelsRateCount = 0;

            // From here on every scene load calls OnSceneWasLoaded on this controller.
            SceneManager.sceneLoaded += OnSceneWasLoaded;

            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : Awake end");
        }

        void Start()
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : Start");



            // Keeps the controller, its sceneLoaded subscription and its cached state alive across
            // SceneManager.LoadScene calls.
            DontDestroyOnLoad(gameObject);

            NortevikUtils.NortevikDebugOut("NORTEVIK Fabric Initialize on start");

            // Fabric is initialized here and again by OnApplicationPause on every resume.
            Fabric.Runtime.Fabric.Initialize();

            // Call OneSignal init and set notification open callback.
            OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
                .HandleNotificationOpened(HandleNotificationOpened)
                .EndInit();

            // OneSignal in-app notification configuration.
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
        }

        // Called when a notification is opened.
        // Method must be static or this object should be marked as DontDestroyOnLoad
        static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
        }

        void Update()
        {
            // Unity reports the Android back button as KeyCode.Escape, so polling it every frame
            // catches back presses.
            checkAndroidButtonsPress();
        }
        #endregion

        /// <summary>
        /// On success, refreshes OpenAllLevels. On failure, stores CancelAutoGPGS = 1 and saves it,
        /// so the flag outlives the session.
        /// </summary>
        void onProcessAuthentication(bool success)
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK : GPGS : onProcessAuthentication | success = " + success);

            if (success)
            {
                OpenAllLevels = ShouldOpenAllLevels();

                NortevikUtils.NortevikDebugOut("NORTEVIK : AppController : onProcessAuthentication | ShouldOpenAllLevels = " + OpenAllLevels);
            }
            else
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK : GPGS : set `CancelAutoGPGS`");
                PlayerPrefs.SetInt("CancelAutoGPGS", 1);
                PlayerPrefs.Save();
            }
        }

        void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
        {
            // All branching below uses this build index: 0 skips the OpenAllLevels refresh, 2 and
            // above can count as played levels, and the last build index is kept out of progress.
            int levelNum = SceneManager.GetActiveScene().buildIndex;
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : OnLevelWasLoaded - " + levelNum);


            #region analitycs
            string eventName = "Scene loaded";
            var dict = new Dictionary<string, object>();

            dict.Add("location", levelNum);
            // Pass count comes from the FindGame<index> key and reads as 0 when that key is
            // absent.
            dict.Add("Pass count", PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex));
            Analytics.CustomEvent(eventName, dict);
            #endregion

            // Every scene must contain an object named EventSystem with that component; otherwise
            // this throws and none of the remaining steps run.
            GameObject eventSys = GameObject.Find("EventSystem");
            EventSystem ev = eventSys.GetComponent<UnityEngine.EventSystems.EventSystem>();
            // A 20-pixel threshold keeps small finger movement during a tap from being treated as
            // a drag.
            ev.pixelDragThreshold = 20;

            trickCounter = 0;

            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                OpenAllLevels = ShouldOpenAllLevels();
            }
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : OnLevelWasLoaded | OpenAllLevels == " + OpenAllLevels);


            #region Preferences and additional stuff
            string levelName = SceneManager.GetActiveScene().name;
            if (levelName.Equals("MainMenu"))
            {
                GameObject scrollView = GameObject.Find("SelectLevelScrollView");
                if (null != scrollView)
                {
                    float baseScrollDiff = 0f;
                    ScrollRect sr = scrollView.GetComponent<ScrollRect>();


                    // The float cast makes this a real division. With 16 scenes in the build and
                    // LastPlayedGameLevel 8 it gives (8-2)/12 = 0.5; the clamp holds results for
                    // low or high levels inside 0–1.
                    baseScrollDiff = (float)(LastPlayedGameLevel - 2) /
						(SceneManager.sceneCountInBuildSettings - 1 - 3);

                    baseScrollDiff = Mathf.Clamp(baseScrollDiff, 0f, 1f);
                    sr.horizontalScrollbar.value = baseScrollDiff;

                }
            }
            else
            {
                // Only scenes from index 2 up to, but not including, the last build index count
                // toward rating and progress.
                if (levelNum >= 2 && levelNum != SceneManager.sceneCountInBuildSettings - 1)
                {
                    // The increment comes before the check so the current scene counts: with a
                    // period of 3, the third level scene opens the dialog.
                    Instance.PlayedLevelsRateCount++;
                    Instance.CheckRateDialog();

                    LastPlayedLevel = levelNum;
                    LastPlayedGameLevel = levelNum;
                    // Reading MaxPlayedLevel here also loads its cache from PlayerPrefs, so the
                    // setter compares against the stored maximum.
                    if (levelNum > MaxPlayedLevel)
                    {
                        MaxPlayedLevel = levelNum;
                    }
                }
            }

            // The first visit to index 2 only records the flag and leaves ZoomInfoPanel visible;
            // later visits hide it. GameObject.Find returns only active objects, so that scene
            // needs an active ZoomInfoPanel or the SetActive call throws.
            if (levelNum == 2 && !PlayerPrefs.HasKey("ZoomInfoWasShown"))
            {
                PlayerPrefs.SetInt("ZoomInfoWasShown", 1);
            }
            else if (levelNum == 2 && PlayerPrefs.HasKey("ZoomInfoWasShown"))
            {
                GameObject obj = GameObject.Find("ZoomInfoPanel");
                obj.SetActive(false);
            }


            #endregion

            #region ads
            // An interstitial is requested for every scene from index 2 onward unless the player
            // owns the no-ads feature.
            if (levelNum > 1 && null != ADsManager && !Instance.nortevikPlayer.FeatureUnlockNoAds)
            {
                ADsManager.RequestInterstitialHighAd();
               

            }
            else
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK AppController : no ADs need to load");
            }

            #endregion

            #region !levelSpecificStuff
            TryRecolorTextMessage();

            FixZooming();

            // On phones the level canvas is reset to the configured initial scale; on tablets it
            // keeps its own scale.
            if (!Instance.GUIParams.IsTablet)
            {
                TryToReZoom();
            }
            #endregion

            // Score and multiplier go back to 0 and 1 after every scene load.
            cleanUps();

            DebugChecks();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : OnApplicationPause = " + pauseStatus);

            if (!pauseStatus)
            {
                //после паузы
                NortevikUtils.NortevikDebugOut("NORTEVIK Fabric Initialize on unpause");
                // Fabric is re-initialized each time the app resumes from pause.
                Fabric.Runtime.Fabric.Initialize();
            }
        }

        void OnApplicationFocus(bool focusStatus)
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : OnApplicationFocused = " + focusStatus);

            const string testKey = "NortevikTestPrefs";
            // One-time probe: while the key is absent it writes 3, saves and reads it back,
            // logging an error if the value did not persist.
            if (!PlayerPrefs.HasKey(testKey))
            {
                PlayerPrefs.SetInt(testKey, 3);
                PlayerPrefs.Save();

                int val = PlayerPrefs.GetInt(testKey, 0);
                if (val != 3)
                {
                    NortevikUtils.NortevikDebugError("NORTEVIK : ERROR : PlayerPrefs doesn't work");
                }
            }

            if (focusStatus)
            {
                // The > 1 test rejects both the initial -1 and the 1 fps set on focus loss; in
                // those cases 30 is used instead.
                if (savedTargetFrameRate > 1)
                {
                    Application.targetFrameRate = savedTargetFrameRate;
                }
                else 
                {
                    Application.targetFrameRate = 30;   //seems to be a sane number
                }
                Time.timeScale = 1;
                Time.fixedDeltaTime = savedFixedDeltaTime;
            }
            else
            { 
                // The current values are saved before throttling so focus gain can restore them.
                // The fixed step becomes 20 times longer, for example 0.02 s becomes 0.4 s, and
                // timeScale 0 stops scaled time.
                savedTargetFrameRate = Application.targetFrameRate;
                Application.targetFrameRate = 1;

                savedFixedDeltaTime = Time.fixedDeltaTime;
                Time.fixedDeltaTime = 20f * savedFixedDeltaTime;

                Time.timeScale = 0;
            }

            NortevikUtils.NortevikDebugOut("NORTEVIK : timeScale = " + Time.timeScale);
            NortevikUtils.NortevikDebugOut("NORTEVIK : fixedDeltaTime = " + Time.fixedDeltaTime);
        }

        /// <summary>
        /// Styles the text under FirstScreen/Down when it exists; each lookup returns quietly if
        /// its object is missing.
        /// </summary>
        private void TryRecolorTextMessage()
        {
            GameObject task = GameObject.Find("FirstScreen");
            if (null != task)
            {


                Transform down = task.transform.Find("Down");
                if (null != down)
                {
                    Text txt = down.gameObject.GetComponentInChildren<Text>();
                    if (null != txt)
                    {
                        txt.color = Instance.GUIParams.TextParams.DefaultTextColor;
                        txt.resizeTextForBestFit = true;
                        txt.verticalOverflow = VerticalWrapMode.Truncate;
                        txt.resizeTextMinSize = 10;
                        txt.resizeTextMaxSize = 40;

                        // Adds a new Outline each time it runs, giving a half-transparent black
                        // shadow one pixel right and one pixel down.
                        var outline = txt.gameObject.AddComponent<Outline>();
                        outline.effectColor = new Color(0f, 0f, 0f, 0.5f);
                        outline.effectDistance = new Vector2(1f, -1f);
                        outline.useGraphicAlpha = true;
                    }
                }
            }
        }
        /// <summary>
        /// Only OnSceneWasLoaded calls it, and only on phones; scenes without a LevelCanvas or
        /// ZoomCanvas are skipped.
        /// </summary>
        private void TryToReZoom()
        {
            GameObject mainCanvas = GameObject.Find("LevelCanvas");
            if (null != mainCanvas)
            {
                ZoomCanvas zoomCanvas = mainCanvas.GetComponent<ZoomCanvas>();

                if (zoomCanvas != null)
                {
                    zoomCanvas.SetScaleFactor(GUIParams.PhoneLevelInitScale);
                }
            }
        }

        /// <summary>
        /// Clamped movement keeps the level content from being dragged past its edges, and a 0.02
        /// deceleration rate makes inertial scrolling die out quickly.
        /// </summary>
        void FixZooming()
        {
            GameObject mainCanvas = GameObject.Find("LevelCanvas");
            if (mainCanvas == null) return;


            ScrollRect scContr = mainCanvas.GetComponent<ScrollRect>();
            if (scContr != null)
            {
                scContr.movementType = ScrollRect.MovementType.Clamped;
                scContr.inertia = true;
                scContr.decelerationRate = 0.02f;
            }
        }

        void cleanUps()
        {
            ScoreValue = 0;
            ScoreMultiplierValue = 1;
        }

        void DebugChecks()
        {
        }

        void checkAndroidButtonsPress()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK AppController : checkAndroidButtonsPress - Android \"Back\" button pressed");
                // Open dialogs are closed first; then GameButtonsPanel, if the scene has one,
                // handles the same press.
                closeDialogsIfNeeded();
                if (null != GameButtonsPanel.Instance)
                {
                    GameButtonsPanel.Instance.HandleAndroidBackButtonPress();
                }
            }

        }
        #region setting controls

        /// <summary>
        /// Needs a DialogCanvas in the scene and a prefab with a RectTransform and a
        /// DialogPanelManager. The name "Dialog" is the one closeDialogsIfNeeded searches for.
        /// </summary>
        public void DisplayDialog(string title, string info)
        {

            var obj = Instantiate(DialogPrefab) as GameObject;
            obj.name = "Dialog";

            obj.transform.SetParent(GameObject.Find("DialogCanvas").transform);
            obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;

            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one after the offsets pin the edges to the anchors.
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            obj.GetComponent<DialogPanelManager>().SetDialog(title, info);
        }



        /// <summary>
        /// Transform.Find also returns inactive children, so each child of DialogCanvas is closed
        /// only if it is active. In MainMenu the scene's Shop is closed through its
        /// ShopPanelManager, and OptionsBox and StoryDialog are hidden.
        /// </summary>
        public void closeDialogsIfNeeded()
        {
            GameObject dialogCanvas = GameObject.Find("DialogCanvas");
            if (null != dialogCanvas)
            { 
                Transform dialog = dialogCanvas.transform.Find("Dialog");
                if (null != dialog) { 
                    if (dialog.gameObject.activeSelf)
                    {
                        dialog.gameObject.GetComponent<SuggestDialogManager>().CloseDialog();
                    }
                }

                Transform shop = dialogCanvas.transform.Find("Shop");
                if (null != shop) {
                    if (shop.gameObject.activeSelf)
                    {
                        shop.gameObject.GetComponent<ShopPanelManager>().CloseDialog();
                    }
                }

                Transform rate = dialogCanvas.transform.Find("RateDialog");
                if (null != rate) {
                    if (rate.gameObject.activeSelf)
                    {
                        rate.gameObject.GetComponent<RatePanelManager>().CloseDialog();
                    }
                }
            }

            if (SceneManager.GetActiveScene().name.Equals("MainMenu"))
            {
                GameObject shop = GameObject.Find("Shop");
                if (null != shop)
                {
                    shop.GetComponent<ShopPanelManager>().CloseDialog();
                }

                GameObject optionsBox = GameObject.Find("OptionsBox");
                if (null != optionsBox)
                {
                    if (optionsBox.activeSelf)
                    {
                        optionsBox.SetActive(false);
                    }
                }

                GameObject storyDialog = GameObject.Find("StoryDialog");
                if (null != storyDialog)
                {
                    if (storyDialog.activeSelf)
                    {
                        storyDialog.SetActive(false);
                    }
                }
            }
        }

        #endregion

        public void MoveToLevel(int levelNum, bool tryToShowAds)
        {
            // Every transition request is counted, including ones that end in a dialog instead of
            // a load.
            Instance.ScenesPlayedFromLastAD++;
            _levelToLoad = levelNum;


            // Leaving build index 4 for the first time on the two tested sub-platforms shows the
            // instant-hint bonus dialog in place of the load. The method then returns with no ad
            // and no load, while _levelToLoad still holds the target.
            if (SceneManager.GetActiveScene().buildIndex == 4 && !PlayerPrefs.HasKey("isInstantHintBonusShown"))
            {
                if (Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay) ||
                    Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
                {
                    // The dialog appears only if the player lacks FeatureFastHint, the target is
                    // not scene 1 and no such dialog exists yet; otherwise the level loads and the
                    // flag stays unset, so the check repeats on the next exit from that scene.
                    if (!nortevikPlayer.FeatureFastHint && levelNum != 1 &&
                        GameObject.Find("InstantHintBonusDialog") == null)
                    {
                        PlayerPrefs.SetInt("isInstantHintBonusShown", 1);
                        var obj = Instantiate(hintBonusPanelPrefab) as GameObject;
                        obj.name = "InstantHintBonusDialog";

                        obj.transform.SetParent(GameObject.Find("DialogCanvas").transform);
                        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;

                        obj.GetComponent<RectTransform>().localScale = Vector3.one;
                        
                        string eventName = "Open InstantHintBonus dialog";
                        var dict = new Dictionary<string, object>();

                        dict.Add("location", SceneManager.GetActiveScene().buildIndex);
                        Analytics.CustomEvent(eventName, dict);

                    }
                    else
                    {
                        StartCoroutine(SafeApplicationLoadLevel(levelNum));
                    }

                    return;
                }
            }

            // Same one-time flow for leaving index 7, without the FastHint condition.
            if (SceneManager.GetActiveScene().buildIndex == 7 && !PlayerPrefs.HasKey("isPhotoHintBonusShown"))
            {
                if (Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay) ||
                    Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
                {
                    if (GameObject.Find("PhotoHintBonusDialog") == null && levelNum != 1)
                    {
                        PlayerPrefs.SetInt("isPhotoHintBonusShown", 1);
                        var obj = Instantiate(hintBonusPanelPrefab) as GameObject;
                        obj.name = "PhotoHintBonusDialog";

                        obj.transform.SetParent(GameObject.Find("DialogCanvas").transform);
                        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;

                        obj.GetComponent<RectTransform>().localScale = Vector3.one;     //needed for proper sizing
                        
                        string eventName = "Open PhotoHintBonus dialog";
                        var dict = new Dictionary<string, object>();

                        dict.Add("location", SceneManager.GetActiveScene().buildIndex);
                        Analytics.CustomEvent(eventName, dict);

                    }
                    else
                    {
                        StartCoroutine(SafeApplicationLoadLevel(levelNum));
                    }

                    return;
                }
            }

            // Same one-time flow for leaving index 15, with no condition on the target level.
            if (SceneManager.GetActiveScene().buildIndex == 15 && !PlayerPrefs.HasKey("isLastDialogShown"))
            {
                if (Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay) ||
                    Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
                {
                    Debug.Log("Want to show last dialog");
                    if (GameObject.Find("LastDialog") == null)
                    {
                        Debug.Log("... and try it");
                        PlayerPrefs.SetInt("isLastDialogShown", 1);
                        var obj = Instantiate(hintBonusPanelPrefab) as GameObject;
                        obj.name = "LastDialog";

                        obj.transform.SetParent(GameObject.Find("DialogCanvas").transform);
                        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;

                        obj.GetComponent<RectTransform>().localScale = Vector3.one;

                        string eventName = "Open LastDialog dialog";
                        var dict = new Dictionary<string, object>();

                        dict.Add("location", SceneManager.GetActiveScene().buildIndex);
                        Analytics.CustomEvent(eventName, dict);

                    }
                    else
                    {
                        Debug.Log("... but cant");
                        StartCoroutine(SafeApplicationLoadLevel(levelNum));
                    }

                    return;
                }
            }

            // On this branch no load starts here; helperCallbackLoadLevel loads the stored
            // _levelToLoad when it is called.
            if (tryToShowAds)
            {
                Instance.ADsManager.NortevikShowInterstitial();
            }
            else
            {
                StartCoroutine(SafeApplicationLoadLevel(levelNum));
            }

        }

        public void helperCallbackLoadLevel()
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : helperCallbackLoadLevel" + _levelToLoad);

            StartCoroutine(SafeApplicationLoadLevel(_levelToLoad));
        }



        /// <summary>
        /// Shows the activity indicator, waits 0.1 s of scaled time and then picks the scene. While
        /// OnApplicationFocus holds timeScale at 0 the wait does not advance, so the load runs
        /// after focus returns.
        /// </summary>
        IEnumerator SafeApplicationLoadLevel(int levelNum)
        {
            if (GameButtonsPanel.Instance != null)
            {
                GameButtonsPanel.Instance.activityIndicator.SetActive(true);
            }

            yield return new WaitForSeconds(0.1f);

            NortevikUtils.NortevikDebugWarning("NORTEVIK AppController : SafeApplicationLoadLevel" + levelNum);
            // Scene 1 and the last played game level load directly. With LastPlayedGameLevel 5, a
            // target of 5 loads scene 5 at once, while a target of 6 goes through LoadScreen.
            if (levelNum == 1 || levelNum == Instance.LastPlayedGameLevel)
            {
                SceneManager.LoadScene(levelNum);
            }
            else
            {
                //если прошли все игры
                if (levelNum == SceneManager.sceneCountInBuildSettings)
                {
                    Debug.Log("This was last playable level");
                    SceneManager.LoadScene("MainMenu");
                }
                else
                {
                    // The target goes into LastPlayedLevel, which ignores values below 2, before
                    // the LoadScreen scene is loaded by name.
                    LastPlayedLevel = levelNum;
                    SceneManager.LoadScene("LoadScreen");
                }
            }
        }

        public void CheckRateDialog()
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : CheckRateDialog");
            int sessionsPeriod;
            // The period comes from the TAGsManager value as a string; anything that does not
            // parse as an integer, null included, falls back to 3.
            if (!Int32.TryParse(TAGsManager.getTAGsValue(TAGsManager.feature_ScenesBetweenRateDialog), out sessionsPeriod))
            {
                NortevikUtils.NortevikDebugWarning("NORTEVIK AppController : CheckRateDialog | feature_ScenesBetweenRateDialog is empty");
                sessionsPeriod = 3;
            }
            // With a period of 3 and the counter at 3 the dialog opens; the counter is zeroed
            // first, so the next opening needs three more level scenes.
            if (PlayerRatedGame == 0 && PlayedLevelsRateCount >= sessionsPeriod)
            {
                NortevikUtils.NortevikDebugOut("NORTEVIK AppController : CheckRateDialog - Open");
                PlayedLevelsRateCount = 0;
                GameObject obj = GameObject.Find("RateDialog");

                // An existing active RateDialog is reused. Otherwise a new one is created,
                // parented with worldPositionStays false and stretched over the whole canvas; if
                // there is no DialogCanvas the new dialog stays unparented.
                if (null == obj)
                {
                    obj = Instantiate(RateDialogPrefab) as GameObject;
                    obj.name = "RateDialog";

                    GameObject canvas = GameObject.Find("DialogCanvas");
                    if (null != canvas)
                    {
                        obj.transform.SetParent(canvas.transform, false);

                        obj.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
                        obj.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
                        obj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                    }
                }

                // OpenRateDialog is called on the reused dialog and on the new one alike.
                obj.GetComponent<RatePanelManager>().OpenRateDialog();
            }

            NortevikUtils.NortevikDebugOut("NORTEVIK AppController : CheckRateDialog - return");
        }

        public bool ShouldOpenAllLevels()
        {
            if (OpenAllLevels)
            {
                return true;
            }

            // Only the exact, case-sensitive string YES opens all levels; null or any other value
            // returns false.
            string flag = Instance.TAGsManager.getTAGsValue(TAGsManager.openAllScenes);
            if ((null != flag) && flag.Equals("YES"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the flag to each game-logic singleton that exists. The difference game keeps its
        /// flag on a DifferenceTimer on the same object, which must be present or this throws.
        /// </summary>
        public static void IgnoreClicking(bool value)
        {
            if (GameLogicFind.Instance != null)
            {
                GameLogicFind.Instance.ignoreClickCounting = value;
            }
            if (GameLogicFindPair.Instance != null)
            {
                GameLogicFindPair.Instance.ignoreClickCounting = value;
            }
            if (GameLogicDifference.Instance != null)
            {
                GameLogicDifference.Instance.gameObject.GetComponent<DifferenceTimer>().ignoreClickCounting = value;
            }
        }

        public static void SetMaxPlayedItemsCountForLevel(int levelNum, int maxPlayedItemsCount)
        {
            // Keys are built from the level number, so level 3 uses MaxPlayedItemsCount_3.
            string key = "MaxPlayedItemsCount_" + levelNum;
            PlayerPrefs.SetInt(key, maxPlayedItemsCount);
            PlayerPrefs.Save();
        }

        public static int GetMaxPlayedItemsCountForLevel(int levelNum)
        {
            string key = "MaxPlayedItemsCount_" + levelNum;
            // -1 means the count was never stored.
            int maxPlayedItemsCount = PlayerPrefs.GetInt(key, -1);
            return maxPlayedItemsCount;
        }

        public static int GetPlayedItemsCountForLevel(int levelNum)
        {
            string key = "PlayedItemsCount_" + levelNum;
            int playedItemsCount = PlayerPrefs.GetInt(key, 0);
            return playedItemsCount;
        }

        /// <summary>
        /// Saves the names with a comma after each one, so [a, b] becomes "a,b,", and saves the
        /// list length under PlayedItemsCount_&lt;n&gt;. A name containing a comma reads back as
        /// several entries.
        /// </summary>
        public static void SetPlayedItemsForLevel(int levelNum, List<string> listOfItemsNames)
        {
            string key = "PlayedItems_" + levelNum;
            var sb = new StringBuilder();
            for (int i = 0; i < listOfItemsNames.Count; i++)
            {
                sb.Append(listOfItemsNames[i] + ",");
            }
            string saveString = sb.ToString();
            Debug.Log("saved played items: " + saveString);

            PlayerPrefs.SetString(key, saveString);

            key = "PlayedItemsCount_" + levelNum;
            PlayerPrefs.SetInt(key, listOfItemsNames.Count);
            PlayerPrefs.Save();
        }

        public static List<string> GetPlayedItemsForLevel(int levelNum)
        {
            List<string> list = new List<string>();

            string key = "PlayedItems_" + levelNum;
            if (PlayerPrefs.HasKey(key))
            {
                string playedItemsList = PlayerPrefs.GetString(key);
                // RemoveEmptyEntries drops the empty piece after the final comma, so an empty
                // saved list gives an empty list; it also drops any empty name, so the result can
                // be shorter than the saved count.
                string[] split = playedItemsList.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                list.AddRange(split);
            }

            return list;
        }

        public static void SetStarsForLevel(int levelNum, int stars)
        {
            // A missing key reads as 0.
            int starsBefore = PlayerPrefs.GetInt("Stars_L" + levelNum);

            // Each level adds to the achievement once, on its first 3-star result; stars only go
            // up. With 2 stored, 1 is ignored, 3 is stored and the counter grows, and a later 3
            // changes nothing.
            if (starsBefore != 3 && stars == 3)
            {
                Instance.AchivMaxStarsLevels++;
            }

            if (starsBefore < stars)
            {
                PlayerPrefs.SetInt("Stars_L" + levelNum, stars);
                PlayerPrefs.Save();
            }
        }

        public static int GetStarsForLevel(int levelNum)
        {
            return PlayerPrefs.GetInt("Stars_L" + levelNum);
        }

        public static bool ShowHintForLevel(string levelName)
        {
            if (HideHintList.Contains(levelName))
            {
                return false;
            }

            return true;
        }

        public static LevelParameters getLevelParameters(string levelName)
        {
            LevelParameters lp = null;
            // Unknown names are logged and get a fresh parameter object with every value -1
            // instead of null.
            if (!LevelsData.TryGetValue(levelName, out lp))
            {
                NortevikUtils.NortevikDebugError("NORTEVIK AppController : getLevelParameters failed to load params for level \"" + levelName + "\"");
                lp = new LevelParameters(-1, -1, -1, -1, -1);
            }
            return lp;
        }

        #region Levels

        public static string GetLevelNameByIndex(int index)
        {

            string result = null;

            // Indices 0 to 12 map to Level<n>; any other index, negatives included, returns
            // Level1.
            switch (index)
            {
                case 0:
                    result = "Level0";		
                    break;
                case 1:
                    result = "Level1";	
                    break;
                case 2:
                    result = "Level2";		
                    break;
                case 3:
                    result = "Level3";	
                    break;
                case 4:
                    result = "Level4";		
                    break;
                case 5:
                    result = "Level5";		
                    break;
                case 6:
                    result = "Level6";	
                    break;
                case 7:
                    result = "Level7";	
                    break;
                case 8:
                    result = "Level8";	
                    break;
                case 9:
                    result = "Level9";		
                    break;
                case 10:
                    result = "Level10";	
                    break;
                case 11:
                    result = "Level11";	
                    break;
                case 12:
                    result = "Level12";	
                    break;
                default:
                    result = "Level1";
                    break;
            }
            return result;
        }

        #endregion
    }
}
