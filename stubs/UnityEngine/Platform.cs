// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, console, player
// preferences, resources, JSON and the device (an Android phone whose state the host sets).
// Written from what the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Time
    {
        static double now;

        public static float time { get { return (float)now; } }
        internal static double timeAsDouble { get { return now; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get { return Engine.frame; } }

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            // No cap is applied here, so a long real gap becomes one equally long step. Unity
            // limits deltaTime to Time.maximumDeltaTime.
            deltaTime = realDelta * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    /// <summary>Input for the current frame, as the host sets it.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool fireDown, fireUp, fireHeld;
        internal static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition;
        public static bool mousePresent;
        public static Vector2 mouseScrollDelta;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only Fire1 is known here, and any other name reads false. Unity throws for a button that
        /// is not set up in its input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && fireDown; }
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && fireUp; }
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && fireHeld; }
        /// <summary>
        /// Mouse button 0 shares the Fire1 state here, and other buttons always read false. In
        /// Unity these are separate inputs.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && fireDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && fireUp; }
        public static bool GetMouseButton(int button) { return button == 0 && fireHeld; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            fireDown = false;
            fireUp = false;
            mouseScrollDelta = Vector2.zero;
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                t.deltaPosition = Vector2.zero;
                t.phase = TouchPhase.Stationary;
                touches[i] = t;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            fireHeld = false;
            touches.Clear();
            mousePosition = Vector3.zero;
            mousePresent = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields that the host writes here, whereas Unity's Screen size and DPI
        /// are read-only.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 320f;
        public static bool fullScreen = true;

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size applies at once here, while Unity switches resolution only when the
            // current frame ends.
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.example.hiddenobjects";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath = AppContext.BaseDirectory;
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }

        /// <summary>Records and prints the link.</summary>
        public static void OpenURL(string url)
        {
            lock (Host.OpenedUrls) Host.OpenedUrls.Add(url);
            Host.Print("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only a flag is set for the host and the program keeps running, whereas Unity's Quit
            // ends the player.
            Host.QuitRequested = true;
            Host.Print("Application.Quit");
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild;

        public static void Log(object message) { Host.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Host.Print("Warning: " + message); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
        public static void LogException(Exception exception) { Host.Print("Exception: " + exception); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Empty here, so the style is not kept. Unity stores it for
        /// Handheld.StartActivityIndicator.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
    }

    /// <summary>Kept in memory; Save writes them to the file that PLAYERPREFS_FILE names.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
        public static void DeleteAll() { lock (values) values.Clear(); }
        public static void DeleteKey(string key) { lock (values) values.Remove(key); }

        public static void SetInt(string key, int value) { lock (values) values[key] = value; }
        public static void SetFloat(string key, float value) { lock (values) values[key] = value; }
        public static void SetString(string key, string value) { lock (values) values[key] = value ?? string.Empty; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        static T Get<T>(string key, T defaultValue)
        {
            lock (values) return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

        public static void Save()
        {
            string path = FilePath;
            if (string.IsNullOrEmpty(path)) return;
            StringBuilder sb = new StringBuilder();
            lock (values)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                    sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t')
                      .Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
                }
            }
            File.WriteAllText(path, sb.ToString());
        }

        internal static void Load()
        {
            string path = FilePath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                if (parts[0] == "int") SetInt(key, int.Parse(text, CultureInfo.InvariantCulture));
                else if (parts[0] == "float") SetFloat(key, float.Parse(text, CultureInfo.InvariantCulture));
                else SetString(key, text);
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    sb.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here, while Unity stores it as the sprite's pivot.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public sealed class Font : Object { }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Assets from the Resources folder next to the program; the path leaves out the extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string baseName = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) != baseName) continue;
                Object asset = LoadFile(file, baseName, systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        static Object LoadFile(string file, string name, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = ext == ".png";
            if (image && (type == typeof(Sprite) || type == typeof(Object)))
            {
                Texture2D tex = ReadPng(file, name);
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (image && typeof(Texture).IsAssignableFrom(type)) return ReadPng(file, name);
            if ((ext == ".ttf" || ext == ".otf") && type == typeof(Font)) return new Font { name = name };
            if (!image && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            return null;
        }

        static Texture2D ReadPng(string file, string name)
        {
            byte[] header = new byte[24];
            using (FileStream fs = File.OpenRead(file)) fs.ReadExactly(header, 0, header.Length);
            // Only width and height are read, as big-endian integers from the PNG header. No
            // pixels are loaded, unlike Unity, so the texture has a size but no content.
            int w = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int h = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return new Texture2D(w, h) { name = name };
        }
    }

    /// <summary>Public and [SerializeField] fields; objects are made without calling a constructor.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                {
                    w.WriteStartObject();
                    // Arrays, lists and nested objects fall through to their ToString text here.
                    // Unity writes them as JSON arrays and objects.
                    foreach (FieldInfo f in Fields(obj.GetType()))
                    {
                        object v = f.GetValue(obj);
                        w.WritePropertyName(f.Name);
                        if (v == null) w.WriteStringValue(string.Empty);
                        else if (v is string s) w.WriteStringValue(s);
                        else if (v is bool b) w.WriteBooleanValue(b);
                        else if (v is Enum) w.WriteNumberValue(Convert.ToInt32(v));
                        else if (v is int || v is long || v is float || v is double) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
                        else w.WriteStringValue(v.ToString());
                    }
                    w.WriteEndObject();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            object obj = RuntimeHelpers.GetUninitializedObject(typeof(T));
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                // Fields of any type not listed below, such as lists or nested classes, are left
                // unset here, while Unity reads them.
                foreach (FieldInfo f in Fields(typeof(T)))
                {
                    if (!doc.RootElement.TryGetProperty(f.Name, out JsonElement e)) continue;
                    Type t = f.FieldType;
                    if (t == typeof(string)) f.SetValue(obj, e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
                    else if (t == typeof(bool)) f.SetValue(obj, e.GetBoolean());
                    else if (t == typeof(int)) f.SetValue(obj, e.GetInt32());
                    else if (t == typeof(long)) f.SetValue(obj, e.GetInt64());
                    else if (t == typeof(float)) f.SetValue(obj, e.GetSingle());
                    else if (t == typeof(double)) f.SetValue(obj, e.GetDouble());
                    else if (t.IsEnum) f.SetValue(obj, Enum.ToObject(t, e.GetInt32()));
                }
            }
            return (T)obj;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (Cloner.IsSerialized(f)) yield return f;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called, for the host to read.</summary>
        public int playCount { get; private set; }

        public void Play()
        {
            // Nothing is played here and isPlaying stays true until Stop. Unity clears it when the
            // clip finishes.
            isPlaying = true;
            playCount++;
        }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, for the host to read.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Camera : Behaviour
    {
        public float depth;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllLiveObjects(false))
                {
                    if (go.tag == "MainCamera")
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>
    /// The Android bridge as a plain stand-in of the device: the activity, its display metrics (the
    /// screen's DPI) and a package manager that knows only the apps the host installs.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (className == "android.util.DisplayMetrics")
            {
                fields["xdpi"] = 0f;
                fields["ydpi"] = 0f;
                fields["widthPixels"] = 0;
                fields["heightPixels"] = 0;
            }
        }

        public T Get<T>(string fieldName)
        {
            if (!fields.TryGetValue(fieldName, out object v)) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return (T)v;
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        object Invoke(string methodName, object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.app.Activity.getWindowManager":
                    return new AndroidJavaObject("android.view.WindowManager");
                case "android.view.WindowManager.getDefaultDisplay":
                    return new AndroidJavaObject("android.view.Display");
                case "android.view.Display.getMetrics":
                    AndroidJavaObject metrics = (AndroidJavaObject)args[0];
                    metrics.fields["xdpi"] = Screen.dpi;
                    metrics.fields["ydpi"] = Screen.dpi;
                    metrics.fields["widthPixels"] = Screen.width;
                    metrics.fields["heightPixels"] = Screen.height;
                    return null;
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    string package = (string)args[0];
                    return Host.InstalledApps.Contains(package) ? new AndroidJavaObject("android.content.Intent", package) : null;
            }
            // Any other class and method pair throws here, while Unity passes each call through to
            // Java.
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }
}
