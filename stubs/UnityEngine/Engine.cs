// Stand-in for the Unity engine (UnityEngine): the player loop. Scenes, the life cycle messages
// (called by name, private ones too), coroutines, Invoke, end-of-frame Destroy and scene loads.
// Written from what the game's scripts rely on; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool live;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class Engine
    {
        internal sealed class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public int frame;
        }

        internal const int WaitFrame = 0, WaitTime = 1, WaitEndOfFrame = 2, WaitRoutine = 3;

        internal static readonly List<KeyValuePair<string, Action>> buildScenes = new List<KeyValuePair<string, Action>>();
        internal static SceneData activeScene;
        internal static SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, live = true };
        internal static SceneData loadingScene;
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int pendingLoad = -1;
        internal static int frame;
        internal static bool prefabScope;
        internal static bool inEndOfFrame;

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static SceneData CreationScene { get { return loadingScene ?? activeScene; } }

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects(true, true).ToArray())
            {
                DestroyNow(go);
            }
            buildScenes.Clear();
            activeScene = null;
            loadingScene = null;
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, live = true };
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingLoad = -1;
            frame = 0;
            prefabScope = false;
            inEndOfFrame = false;
        }

        // ---------------------------------------------------------------- objects

        internal static List<GameObject> AllObjects(bool includeInactive, bool includeNotLive)
        {
            List<GameObject> all = new List<GameObject>();
            List<SceneData> scenes = new List<SceneData>();
            if (activeScene != null) scenes.Add(activeScene);
            if (loadingScene != null && includeNotLive) scenes.Add(loadingScene);
            scenes.Add(dontDestroyScene);
            foreach (SceneData scene in scenes)
            {
                if (!scene.live && !includeNotLive) continue;
                foreach (GameObject root in scene.roots.ToArray())
                {
                    Walk(root, includeInactive, all);
                }
            }
            return all;
        }

        static void Walk(GameObject go, bool includeInactive, List<GameObject> all)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            all.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Walk(child.gameObject, includeInactive, all);
            }
        }

        internal static List<GameObject> AllLiveObjects(bool includeInactive)
        {
            return AllObjects(includeInactive, false);
        }

        /// <summary>Brings the object and its children up to date after its active state may have changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.lastActive)
            {
                go.lastActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && !b.destroyed && b.gameObject == go)
                    {
                        if (now) Activate(b);
                        else Deactivate(b);
                    }
                }
                if (!now) StopCoroutinesOn(go);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        static void Activate(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (!b.awakeCalled)
            {
                b.awakeCalled = true;
                behaviours.Add(b);
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableNotified && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enableNotified = true;
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b.enableNotified)
            {
                b.enableNotified = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.lastActive) Activate(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awakeCalled || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                if (t._parent != null) t._parent.children.Remove(t);
                else go.scene?.roots.Remove(go);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform silently does nothing here, whereas Unity logs an error
                // that asks for the GameObject to be destroyed instead.
                if (c is Transform) return;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            StopCoroutinesOn(go);
            go.lastActive = false;
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                Deactivate(b);
                if (b.awakeCalled) Send(b, "OnDestroy");
                behaviours.Remove(b);
                if (b is MonoBehaviour mb) StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (methodCache)
            {
                methodCache[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name as Unity does; an exception is logged, and the loop goes on.</summary>
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                {
                    StartCoroutine(mb, routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Host.ReportException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, name, args);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    c.done = true;
                    Host.ReportException(e);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds ws)
                {
                    c.mode = WaitTime;
                    c.resumeTime = Time.timeAsDouble + ws.seconds;
                    c.resumeFrame = frame + 1;
                }
                else if (current is WaitForEndOfFrame)
                {
                    c.mode = WaitEndOfFrame;
                    c.resumeFrame = inEndOfFrame ? frame + 1 : frame;
                }
                else if (current is Coroutine other)
                {
                    c.mode = WaitRoutine;
                    c.waitFor = other;
                }
                else if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                else
                {
                    // Every other yielded value, null included, resumes on the next frame. A
                    // WaitForFixedUpdate, which Unity holds until the next fixed step, is treated
                    // the same way.
                    c.mode = WaitFrame;
                    c.resumeFrame = frame + 1;
                }
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner) c.done = true;
            }
        }

        static void StopCoroutinesOn(GameObject go)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner.gameObject == (object)go) c.done = true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                bool due;
                if (endOfFrame) due = c.mode == WaitEndOfFrame && frame >= c.resumeFrame;
                else if (c.mode == WaitFrame) due = frame >= c.resumeFrame;
                else if (c.mode == WaitTime) due = frame >= c.resumeFrame && Time.timeAsDouble >= c.resumeTime - 1e-6;
                else if (c.mode == WaitRoutine) due = c.waitFor == null || c.waitFor.done;
                else due = false;
                if (due) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- frames and scenes

        internal static void Step(float realDelta)
        {
            // Of the per-frame messages, a frame sends only Start, Update and LateUpdate, with
            // Invoke calls, coroutines, queued destroys and a pending scene load in between.
            // Unlike Unity's player loop, there is no FixedUpdate, physics or OnGUI pass.
            frame++;
            Time.Advance(realDelta);

            RunStarts();
            Host.DispatchMouse();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.enableNotified && b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            Host.DispatchPointer();

            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.target.destroyed)
                {
                    invokes.Remove(call);
                }
                else if (Time.timeAsDouble >= call.due - 1e-6 && frame > call.frame)
                {
                    invokes.Remove(call);
                    // If the named method has no parameterless form, Send finds nothing and the
                    // call is dropped silently, whereas Unity logs an error for an Invoke it
                    // cannot call.
                    Send(call.target, call.method);
                }
            }
            RunCoroutines(false);
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.enableNotified && b.gameObject.activeInHierarchy) Send(b, "LateUpdate");
            }

            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;

            foreach (Object obj in destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();

            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (!b.started && !b.destroyed && b.enableNotified && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        any = true;
                        Send(b, "Start");
                    }
                }
                if (!any) return;
            }
        }

        internal static void LoadNow(int index)
        {
            if (index < 0 || index >= buildScenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (activeScene != null)
            {
                foreach (GameObject root in activeScene.roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            SceneData scene = new SceneData { name = buildScenes[index].Key, buildIndex = index };
            loadingScene = scene;
            try
            {
                buildScenes[index].Value();
            }
            finally
            {
                loadingScene = null;
            }
            activeScene = scene;
            scene.live = true;
            foreach (GameObject root in scene.roots.ToArray())
            {
                Refresh(root);
            }
            SceneManager.RaiseSceneLoaded(new Scene(scene));
        }
    }
}
