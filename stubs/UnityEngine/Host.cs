// Stand-in for the Unity engine: the host side that the example program and the tests use in place
// of the engine's own player. It registers the scenes of the build, steps frames, gives input
// (clicks, taps, presses, drags, keys), sends focus, pause and quit, and resets everything.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Raised by Reset, so that the stand-ins of services can clear their state.</summary>
        public static event Action OnReset;

        /// <summary>Every line printed (console, crash log, analytics, links).</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions that scripts threw in messages, coroutines and events (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Package names the device reports as installed.</summary>
        public static readonly HashSet<string> InstalledApps = new HashSet<string>();
        public static bool QuitRequested;
        /// <summary>Whether printed lines also go to standard output.</summary>
        public static bool Echo = true;

        static GameObject clicked;
        static Action pointerAction;
        static GameObject pressed;
        static readonly List<EventTrigger> entered = new List<EventTrigger>();

        public static int AddScene(string name, Action build)
        {
            Engine.buildScenes.Add(new KeyValuePair<string, Action>(name, build));
            return Engine.buildScenes.Count - 1;
        }

        /// <summary>Loads the first scene at once, as the player does on launch, on the device language that DEVICE_LANGUAGE names.</summary>
        public static void Start(int sceneIndex = 0)
        {
            string language = Environment.GetEnvironmentVariable("DEVICE_LANGUAGE");
            if (!string.IsNullOrEmpty(language)) Application.systemLanguage = Enum.Parse<SystemLanguage>(language, true);
            PlayerPrefs.Load();
            Engine.LoadNow(sceneIndex);
        }

        public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

        public static void Step(float seconds = FrameTime) { Engine.Step(seconds); }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Engine.Step(FrameTime);
        }

        /// <summary>An object by name or path, active or not, in the loaded scenes.</summary>
        public static GameObject FindAny(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllLiveObjects(true))
            {
                if (GameObject.MatchesPath(go, path, false)) return go;
            }
            return null;
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            bool outer = Engine.prefabScope;
            Engine.prefabScope = true;
            try
            {
                GameObject root = new GameObject(name);
                build(root);
                return root;
            }
            finally
            {
                Engine.prefabScope = outer;
            }
        }

        public static Sprite MakeSprite(string name, int width, int height)
        {
            return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        // ---------------------------------------------------------------- input

        public static void Click(string name) { Click(FindActive(name)); }

        /// <summary>The active object of that name or path; none is an error of the input.</summary>
        public static GameObject FindActive(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new InvalidOperationException("No active object named " + name);
            return go;
        }

        /// <summary>A press and release on the object in one frame: it is hovered, and its Button fires.</summary>
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy) throw new InvalidOperationException(target.name + " is not active");
            Pointer(target.transform.position, Hits(target) ? target : null);
            Input.fireDown = true;
            Input.fireUp = true;
            clicked = target;
            Frame();
        }

        /// <summary>A tap on empty screen: nothing is hovered.</summary>
        public static void Tap(float x, float y)
        {
            Pointer(new Vector3(x, y, 0f), null);
            Input.fireDown = true;
            Input.fireUp = true;
            Frame();
        }

        /// <summary>The pointer goes down on the object (OnMouseDown) and stays down.</summary>
        public static void Press(GameObject target)
        {
            pressed = target;
            Vector3 at = target.transform.position;
            Pointer(at, Hits(target) ? target : null);
            Input.fireDown = true;
            Input.fireHeld = true;
            Input.touches.Clear();
            if (!Input.mousePresent) Input.touches.Add(new Touch { position = at, phase = TouchPhase.Began });
            pointerAction = () =>
            {
                Hover(at);
                SendToObject(target, "OnMouseDown");
            };
            Frame();
        }

        public static void MovePointer(Vector2 to)
        {
            Vector2 from = Input.mousePosition;
            Input.mousePosition = to;
            for (int i = 0; i < Input.touches.Count; i++)
            {
                Touch t = Input.touches[i];
                t.deltaPosition = to - from;
                t.position = to;
                t.phase = TouchPhase.Moved;
                Input.touches[i] = t;
            }
            pointerAction = () => Hover(to);
            Frame();
        }

        /// <summary>The held pointer goes up (OnMouseUp on the pressed object).</summary>
        public static void Release()
        {
            GameObject target = pressed;
            pressed = null;
            Input.fireUp = true;
            Input.fireHeld = false;
            Input.touches.Clear();
            if (target) pointerAction = () => SendToObject(target, "OnMouseUp");
            Frame();
        }

        /// <summary>Two fingers at once, moving apart by spread pixels (negative: together).</summary>
        public static void Pinch(Vector2 center, float distance, float spread)
        {
            Vector2 half = new Vector2(distance / 2f, 0f), move = new Vector2(spread / 2f, 0f);
            Input.touches.Clear();
            Input.touches.Add(new Touch { fingerId = 0, position = center - half - move, deltaPosition = -move, phase = TouchPhase.Moved });
            Input.touches.Add(new Touch { fingerId = 1, position = center + half + move, deltaPosition = move, phase = TouchPhase.Moved });
            Frame();
            Input.touches.Clear();
        }

        public static void Scroll(float wheel)
        {
            Input.mouseScrollDelta = new Vector2(0f, wheel);
            Frame();
        }

        public static void BeginDrag(GameObject target)
        {
            pointerAction = () => Drag<IBeginDragHandler>(target, h => h.OnBeginDrag(PointerInputModule.Pointer(PointerInputModule.kMouseLeftId)));
            Frame();
        }

        /// <summary>A drag over the object by delta: begin, one move, end, a frame each.</summary>
        public static void Swipe(GameObject target, Vector2 delta)
        {
            Pointer(target.transform.position, null);
            BeginDrag(target);
            PointerEventData data = PointerInputModule.Pointer(PointerInputModule.kMouseLeftId);
            data.delta = delta;
            data.position += delta;
            pointerAction = () => Drag<IDragHandler>(target, h => h.OnDrag(data));
            Frame();
            data.delta = Vector2.zero;
            EndDrag(target);
        }

        public static void EndDrag(GameObject target)
        {
            pointerAction = () => Drag<IEndDragHandler>(target, h => h.OnEndDrag(PointerInputModule.Pointer(PointerInputModule.kMouseLeftId)));
            Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            Frame();
        }

        public static void Focus(bool hasFocus) { Engine.Broadcast("OnApplicationFocus", hasFocus); }
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

        /// <summary>The player closes the game: OnApplicationQuit, then the preferences are written.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Runs a method that carries the [ContextMenu] item of that name, as the editor's menu does.</summary>
        public static void ContextMenu(Object target, string item)
        {
            foreach (System.Reflection.MethodInfo m in target.GetType().GetMethods())
            {
                foreach (ContextMenu menu in m.GetCustomAttributes(typeof(ContextMenu), true))
                {
                    if (menu.itemName != item) continue;
                    try
                    {
                        m.Invoke(target, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        ReportException(e.InnerException ?? e);
                    }
                    return;
                }
            }
            throw new InvalidOperationException(target.GetType().Name + " has no menu item " + item);
        }

        static void Frame()
        {
            Engine.Step(FrameTime);
            PointerInputModule.Pointer(PointerInputModule.kMouseLeftId).hovered.Clear();
        }

        static void Pointer(Vector3 position, GameObject hit)
        {
            Input.mousePosition = position;
            PointerEventData data = PointerInputModule.Pointer(PointerInputModule.kMouseLeftId);
            data.position = position;
            data.hovered.Clear();
            for (Transform t = hit != null ? hit.transform : null; t != null; t = t.parent)
            {
                data.hovered.Add(t.gameObject);
            }
        }

        /// <summary>Whether a raycast can reach the object: no canvas group above it blocks raycasts.</summary>
        static bool Hits(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) break;
                }
            }
            return true;
        }

        /// <summary>Pointer enter and exit for the event triggers whose rect the pointer comes into or leaves.</summary>
        static void Hover(Vector2 at)
        {
            PointerEventData data = PointerInputModule.Pointer(PointerInputModule.kMouseLeftId);
            foreach (EventTrigger trigger in Object.FindObjectsOfType<EventTrigger>())
            {
                RectTransform rt = (RectTransform)trigger.transform;
                bool inside = trigger.enabled && rt.rect.Contains(rt.InverseTransformPoint(at));
                if (inside && !entered.Contains(trigger))
                {
                    entered.Add(trigger);
                    trigger.OnPointerEnter(data);
                }
                else if (!inside && entered.Remove(trigger))
                {
                    trigger.OnPointerExit(data);
                }
            }
        }

        static void SendToObject(GameObject target, string message)
        {
            foreach (Component c in target.GetComponents<MonoBehaviour>())
            {
                if (c is Behaviour b && b.enabled) Engine.Send(c, message);
            }
        }

        static void Drag<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        ReportException(e);
                    }
                }
                if (handlers.Length > 0) return;
            }
        }

        /// <summary>Mouse messages and drags, within the frame before the scripts' Update.</summary>
        internal static void DispatchMouse()
        {
            Action action = pointerAction;
            pointerAction = null;
            action?.Invoke();
        }

        /// <summary>A click, within the frame after the scripts' Update, as the event system does.</summary>
        internal static void DispatchPointer()
        {
            GameObject target = clicked;
            clicked = null;
            if (target == null || !target.activeInHierarchy || !Hits(target)) return;
            Button button = target.GetComponent<Button>();
            if (button != null && button.enabled && button.IsInteractable()) button.onClick.Invoke();
        }

        // ---------------------------------------------------------------- output and reset

        internal static void Print(string line)
        {
            lock (Log) Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        internal static void ReportException(Exception e)
        {
            lock (Errors) Errors.Add(e.ToString());
            Print("Exception: " + e);
        }

        /// <summary>Destroys every object and clears scenes, preferences, time, input and the device.</summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            PointerInputModule.pointers.Clear();
            Screen.width = 1280;
            Screen.height = 720;
            Screen.dpi = 320f;
            Screen.fullScreen = true;
            Application.platform = RuntimePlatform.Android;
            Application.systemLanguage = SystemLanguage.English;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            Debug.isDebugBuild = false;
            Random.InitState(1);
            clicked = null;
            pressed = null;
            pointerAction = null;
            entered.Clear();
            QuitRequested = false;
            lock (Log) Log.Clear();
            lock (Errors) Errors.Clear();
            lock (OpenedUrls) OpenedUrls.Clear();
            InstalledApps.Clear();
            OnReset?.Invoke();
        }
    }
}
