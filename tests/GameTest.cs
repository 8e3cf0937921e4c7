using System;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each case starts from a fresh engine with empty preferences, and fails when a script threw
    /// an exception that the engine logged and went on from.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Host.Reset();
            Host.Echo = false;
        }

        public void Dispose()
        {
            string[] errors = Host.Errors.ToArray();
            Host.Reset();
            Assert.Empty(errors);
        }

        /// <summary>The example's build, launched on its splash scene.</summary>
        protected static void StartGame()
        {
            Scenes.Register();
            Host.Start();
        }

        /// <summary>Launches the splash (the persistent app object), then goes straight to a scene.</summary>
        protected static void OpenScene(int index)
        {
            if (SceneManager.sceneCountInBuildSettings == 0) Scenes.Register();
            Host.Start();
            Host.Step();
            SceneManager.LoadScene(index);
            Host.Step();
            Host.Step();
        }

        protected static GameObject Find(string name)
        {
            GameObject go = Host.FindAny(name);
            Assert.True(go != null, "no object named " + name);
            return go;
        }

        protected static T Find<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }
    }
}
