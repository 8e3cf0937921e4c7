/*
 * Checks behaviour tied to the platform. A level layout is built from XML under
 * Application.dataPath. Losing and regaining focus changes and restores time scale, frame rate and
 * fixed step, and a pause cycle triggers Fabric initialization. Work queued from another thread
 * runs on the main thread in the next frame, and a second dispatcher leaves the first in place.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PlatformTests : GameTest
    {
        [Fact]
        public void LevelLayoutFromXmlBuildsItemsAnchoredTopLeftUnderTheCanvas()
        {
            string oldDataPath = Application.dataPath;
            // A fresh temp directory serves as dataPath, holding Art/Levels/Level0.xml with two
            // items.
            string dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dataPath, "Art", "Levels"));
            File.WriteAllText(Path.Combine(dataPath, "Art", "Levels", "Level0.xml"),
                "<level><item><image path=\"Clock.png\"/><rect x=\"100\" y=\"50\"/></item>" +
                "<item><image path=\"Vase.png\"/><rect x=\"300\" y=\"220\"/></item></level>");
            try
            {
                Application.dataPath = dataPath;
                OpenScene(2);
                GenerationItems generator = Find<GenerationItems>("LevelCanvas/Generator");
                generator.GenItms();
                // Item names come from the image file names without their extension.
                Assert.Equal(new[] { "Clock", "Vase" }, generator.items.ConvertAll(i => i.name));
                RectTransform vase = (RectTransform)generator.items[1].transform;
                Assert.Same(generator.canvas.transform, vase.parent);
                // The top-left anchor and pivot turn the XML y downward: rect y 220 becomes local
                // y -220.
                Assert.Equal(new Vector3(300f, -220f, 0f), vase.localPosition);
                Assert.Equal(new Vector2(0f, 1f), vase.anchorMin);
                Assert.Equal(new Vector2(0f, 1f), vase.anchorMax);
                Assert.Equal(new Vector2(0f, 1f), vase.pivot);
                Assert.Equal(new Vector3(100f, -50f, 0f), generator.items[0].transform.localPosition);

                generator.nameXML = "Cellar";
                generator.GenItms();
                // With nameXML set to Cellar, for which no file exists, the generator still has
                // two items.
                Assert.Equal(2, generator.items.Count);
            }
            finally
            {
                // The data path is restored and the temp tree deleted even when an assert fails.
                Application.dataPath = oldDataPath;
                Directory.Delete(dataPath, true);
            }
        }

        [Fact]
        public void LosingFocusFreezesTheGameAndRegainingItRestoresTheSavedPace()
        {
            StartGame();
            Host.Step();
            Host.Focus(false);
            // Losing focus sets timeScale to 0, the frame rate to 1 and fixedDeltaTime to 0.4;
            // regaining it restores 1, 30 and 0.02.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, Application.targetFrameRate);
            Assert.Equal(0.4f, Time.fixedDeltaTime, 4);
            Host.Focus(true);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(0.02f, Time.fixedDeltaTime, 4);

            Application.targetFrameRate = 60;
            Host.Focus(false);
            Host.Focus(true);
            // The frame rate restored is the one set before focus was lost, 60 here rather than
            // 30.
            Assert.Equal(60, Application.targetFrameRate);

            int initialized = Fabric.Runtime.Fabric.InitializeCount;
            Host.Pause(true);
            // Pausing does not initialize Fabric, and unpausing initializes it once.
            Assert.Equal(initialized, Fabric.Runtime.Fabric.InitializeCount);
            Host.Pause(false);
            Assert.Equal(initialized + 1, Fabric.Runtime.Fabric.InitializeCount);
        }

        /// <summary>
        /// Records the id of the thread that runs the coroutine.
        /// </summary>
        static IEnumerator NoteThread(List<int> threads)
        {
            threads.Add(Thread.CurrentThread.ManagedThreadId);
            yield break;
        }

        [Fact]
        public void WorkQueuedFromAnotherThreadRunsOnTheNextFrameOnTheMainThread()
        {
            StartGame();
            Host.Step();
            List<int> threads = new List<int>();
            // Wait makes sure the enqueue has finished before checking that nothing has run yet.
            Task.Run(() => UnityMainThreadDispatcher.Instance().Enqueue(NoteThread(threads))).Wait();
            Assert.Empty(threads);
            Host.Step();
            // The queued work runs on the next step, on the test's thread, which is the main
            // thread.
            Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads);

            // A second dispatcher, as a reloaded scene's would be, destroys itself and leaves the first in place.
            new GameObject("MainThreadExecutor").AddComponent<UnityMainThreadDispatcher>();
            Host.Step();
            UnityMainThreadDispatcher.Instance().Enqueue(NoteThread(threads));
            Host.Step();
            // The count of 2 shows that the first dispatcher still runs queued work.
            Assert.Equal(2, threads.Count);
        }
    }
}
