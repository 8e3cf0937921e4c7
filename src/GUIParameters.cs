/*
 * Measures the screen once at Awake and derives GUI sizing values from it, then keeps a windowed
 * player at no less than 640 by 480 on every frame. InitGUIParameters reads DPI from Android
 * display metrics and converts the pixel size to inches. From the diagonal it classifies the
 * device as tablet or phone and sets zoom limit, text sizes and timings. It then computes the main
 * panel height and the ASPECT ratio from it, in that order. Computed values are read-only
 * properties; only the text spacing properties are writable.
 */
using UnityEngine;
using lannebex.domain;

public class GUIParameters : MonoBehaviour
{
    private float _DPI;
    private float _ScreenWidth;
    private float _ScreenHeight;
    private float _ScreenWidthInInchs;
    private float _ScreenHeightInInchs;
    private float diagonalInInches;
    private float _MainPanelHeight;
    private float _ASPECT;
    private bool _IsTablet;
    private uint _StringsCount;
    private bool _fullScreenAdjusted;
    private bool _fullScreenMode;
    private bool _firstCheck;
    private float _TextMinHorizontalSpacing;
    private float _TextMinVerticalSpacing;

    /// <summary>
    /// These are static, so InitGUIParameters overwrites MaxZoom for every reader; MinZoom keeps
    /// its initializer value.
    /// </summary>
    public static float MinZoom = 0.845f;
    public static float MaxZoom = 2.0f;

    public readonly float TABLET_MIN_DIAGONAL = 5.5f;
    /// <summary>
    /// Design heights that CalculateMainPanelHeight divides by, scaling TabletGUIHeight or
    /// PhoneGUIHeight to the real screen height.
    /// </summary>
    public readonly float TABLET_DESIGNED_HEIGHT = 768f;
    public readonly float PHONE_DESIGNED_HEIGHT = 320f;

    public Vector2 GuiNativeSize;
    public float TabletGUIHeight = 143f;
    public float PhoneGUIHeight = 67f;
    public TextParameters TextParams;
    public float PhoneLevelInitScale = 1.15f;
    public Timings Timings;

    public float DPI { get { return _DPI; } }
    public float ScreenWidth { get { return _ScreenWidth; } }
    public float ScreenHeight { get { return _ScreenHeight; } }
    public float ScreenWidthInInchs { get { return _ScreenWidthInInchs; } }
    public float ScreenHeightInInchs { get { return _ScreenHeightInInchs; } }
    public float ScreenDiagonalInInchs { get { return diagonalInInches; } }
    public float MainPanelHeight { get { return _MainPanelHeight; } }
    public float ASPECT { get { return _ASPECT; } }
    public bool IsTablet { get { return _IsTablet; } }
    public uint StringsCount { get { return _StringsCount; } }
    public float TextMinHorizontalSpacing { get { return _TextMinHorizontalSpacing; } set { _TextMinHorizontalSpacing = value; } }
    public float TextMinVerticalSpacing { get { return _TextMinVerticalSpacing; } set { _TextMinVerticalSpacing = value; } }

    private void Awake()
    {
        _firstCheck = true;
        _fullScreenAdjusted = false;
        InitGUIParameters();
    }

    // Use this for initialization
    private void Start()
    {
    } 

    // Update is called once per frame
    private void Update()
    {
        Recheck();
    }

    /// <summary>
    /// Called every frame from Update. In windowed mode it raises a width below 640 or a height
    /// below 480 to that minimum and resizes only when something was raised; the other dimension is
    /// kept. Example: an 800x400 window becomes 800x480. It returns false in every case.
    /// </summary>
    public bool Recheck()
    {
        if (!Screen.fullScreen) // Update resolution value for windowed mode
        {
            int width = Screen.width;
            int height = Screen.height;
            bool wasUpdated =false;
            if (width < 640){
                width = 640;
                wasUpdated = true;
            }
            if (height < 480)
            {
                height = 480;
                wasUpdated = true;
            }
            if (wasUpdated)
            {
                Screen.SetResolution(width, height, false);
            }
        }
        return false;
    }

    private void InitGUIParameters()
    {
        _fullScreenMode = Screen.fullScreen;
        // DPI must be read first because the inch values below divide by it.
        _DPI = GetDPI();
        _ScreenWidth = Screen.width;
        _ScreenHeight = Screen.height;
        _ScreenWidthInInchs = Screen.width / _DPI;
        _ScreenHeightInInchs = Screen.height / _DPI;
        // Example: 1280x720 pixels at 320 DPI gives 4 by 2.25 inches and a diagonal of about 4.59,
        // below 5.5, so the phone branch runs.
        diagonalInInches = Mathf.Sqrt(Mathf.Pow(_ScreenWidthInInchs, 2) + Mathf.Pow(_ScreenHeightInInchs, 2));

        //Init
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Timings = new Timings();
        TextParams = new TextParameters();
        // Tablets get two strings and MaxZoom 2; phones get one string and MaxZoom 3.
        if (diagonalInInches >= TABLET_MIN_DIAGONAL)
        {
            _IsTablet = true;
            _StringsCount = 2;
            MaxZoom = 2.0f;
			TextParams.initForTablets();
        }
        else
        {
            _IsTablet = false;
            _StringsCount = 1;
            MaxZoom = 3f;
			TextParams.initForPhones();
        }

        // Order matters: the panel height depends on _IsTablet, and ASPECT divides that panel
        // height.
        CalculateMainPanelHeight();
        CalculateASPECT();
        Debug.Log("NORTEVIK GUIParameters : InitGUIParameters \n" + ToString());
    }

    private void CalculateASPECT()
    {
        // GuiNativeSize is set in the inspector, so ASPECT relates the scaled panel height to the
        // panel's authored height.
        _ASPECT = _MainPanelHeight / GuiNativeSize.y;
    }

    private float GetDPI()
    {
        // Queries Android DisplayMetrics through the JNI bridge for the current activity's default
        // display, so it needs the Unity Android player.
        AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>( "currentActivity" );
            
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        activity.Call<AndroidJavaObject>("getWindowManager").Call<AndroidJavaObject>("getDefaultDisplay").Call("getMetrics", metrics);

        float xdpi = metrics.Get<float>("xdpi");
        float ydpi = metrics.Get<float>("ydpi");
        // Averages horizontal and vertical density, e.g. xdpi 400 and ydpi 420 give 410.
        float dpi = (xdpi + ydpi) * 0.5f;
        return dpi;
    }
        
    private void CalculateMainPanelHeight()
    {
        if (_IsTablet)
        {
            // Example: a 1536-pixel-high tablet gets 1536 * 143 / 768 = 286 panel pixels.
            _MainPanelHeight = (_ScreenHeight * TabletGUIHeight) / TABLET_DESIGNED_HEIGHT;
        }
        else
        {
            // Example: a 720-pixel-high phone gets 720 * 67 / 320 = 150.75.
            _MainPanelHeight = (_ScreenHeight * PhoneGUIHeight) / PHONE_DESIGNED_HEIGHT;
        }
    }

    /// <summary>
    /// Switches to full screen at the last entry of Screen.resolutions when the current size
    /// differs. _firstCheck forces the first call through even when the sizes already match.
    /// </summary>
    private void AdjustFullScreenMode()
    {
        Resolution[] allResolutions = Screen.resolutions;
        Resolution lastResolution = allResolutions[allResolutions.Length - 1];

        if (Screen.width != lastResolution.width || Screen.height != lastResolution.height || _firstCheck)
        {
            _fullScreenAdjusted = true;
            NortevikUtils.NortevikDebugOut("TIMETRAP: AdjustFullScreenMode "+lastResolution.width.ToString()+" : "+ lastResolution.height.ToString());
            Screen.SetResolution(lastResolution.width, lastResolution.height, true);
            _firstCheck = false;
        }
    }

    private void AdjustWindowedMode()
    {
        int adj_height = Screen.height;
        int adj_width = Screen.width;

        // Picks a window size by desktop resolution tier: 1920x1080 fails the first test (height
        // below 1100) but passes the 900 test, giving 1080x800.
        if (Screen.currentResolution.height >= 1100 && Screen.currentResolution.width >= 1500)
        {
            adj_height = 1000;
            adj_width = 1350;
        }
        else if (Screen.currentResolution.height >= 900)
        {
            adj_height = 800;
            adj_width = 1080;
        }
        else if (Screen.currentResolution.height >= 800)
        {
            adj_height = 768;
            adj_width = 1024;
        }
        else
        {
            adj_width = 640; //Default + Possible min
            adj_height = 480;
        }

        Screen.SetResolution(adj_width, adj_height, false);
    }

   public override string ToString()
    {
        string debugMessage = "GUIParameters:\n" +
                                "DPI: " + _DPI + "\n" +
                                "W+H: (" + _ScreenWidth + ":" + _ScreenHeight + ")\n" +
                                "W " + _ScreenWidthInInchs + " inches\n" +
                                "H " + _ScreenHeightInInchs + " inches\n" +
                                "Diagonal " + diagonalInInches + " inches\n" +
                                "IsTablet: " + _IsTablet + "\n" +
                                "MainPanelHeight: " + _MainPanelHeight + "\n" +
                                "ASPECT: " + _ASPECT + "\n";
        return debugMessage;
    }
}
