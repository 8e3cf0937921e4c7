// Stand-in for the Unity engine (UnityEngine.SceneManagement): the scenes of the build are the ones
// the host registers; a load happens at the end of the frame. Not Unity's code.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
        public string name { get { return data != null ? data.name : null; } }
        public bool isLoaded { get { return data != null && data.live; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return Engine.buildScenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        /// <summary>
        /// An index outside the build list is stored here with no check; Unity logs an error for
        /// such an index instead.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingLoad = sceneBuildIndex; }

        public static void LoadScene(string sceneName)
        {
            int index = Engine.buildScenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.pendingLoad = index;
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Host.ReportException(e);
                }
            }
        }

        internal static void Reset() { sceneLoaded = null; }
    }
}
