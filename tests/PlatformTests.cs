using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PlatformTests : GameTest
    {
        static GenerationItems Generator(string nameXML)
        {
            GenerationItems generator = null;
            Host.AddScene("Editor", () =>
            {
                GameObject canvas = Ui.Canvas("LevelCanvas");
                generator = Ui.Node("Generator", canvas).AddComponent<GenerationItems>();
                generator.canvas = Ui.Node("Items", canvas, 0f, 0f, 1280f, 720f);
                generator.tmp = Host.Prefab("Item", root => root.AddComponent<Image>());
                generator.nameXML = nameXML;
            });
            Host.Start();
            return generator;
        }

        [Fact]
        public void LevelLayoutFromXmlBuildsItemsAnchoredTopLeftUnderTheCanvas()
        {
            string oldDataPath = Application.dataPath;
            string dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dataPath, "Art", "Levels"));
            File.WriteAllText(Path.Combine(dataPath, "Art", "Levels", "Attic.xml"),
                "<level><item><image path=\"Clock.png\"/><rect x=\"100\" y=\"50\"/></item>" +
                "<item><image path=\"Vase.png\"/><rect x=\"300\" y=\"220\"/></item></level>");
            try
            {
                Application.dataPath = dataPath;
                GenerationItems generator = Generator("Attic");
                generator.GenItms();
                Assert.Equal(new[] { "Clock", "Vase" }, generator.items.ConvertAll(i => i.name));
                RectTransform vase = (RectTransform)generator.items[1].transform;
                Assert.Same(generator.canvas.transform, vase.parent);
                Assert.Equal(new Vector3(300f, -220f, 0f), vase.localPosition);
                Assert.Equal(new Vector2(0f, 1f), vase.anchorMin);
                Assert.Equal(new Vector2(0f, 1f), vase.anchorMax);
                Assert.Equal(new Vector2(0f, 1f), vase.pivot);
                Assert.Equal(new Vector3(100f, -50f, 0f), generator.items[0].transform.localPosition);

                generator.nameXML = "Cellar";
                generator.GenItms();
                Assert.Equal(2, generator.items.Count);
            }
            finally
            {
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
            Assert.Equal(60, Application.targetFrameRate);

            int initialized = Fabric.Runtime.Fabric.InitializeCount;
            Host.Pause(true);
            Assert.Equal(initialized, Fabric.Runtime.Fabric.InitializeCount);
            Host.Pause(false);
            Assert.Equal(initialized + 1, Fabric.Runtime.Fabric.InitializeCount);
        }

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
            Task.Run(() => UnityMainThreadDispatcher.Instance().Enqueue(NoteThread(threads))).Wait();
            Assert.Empty(threads);
            Host.Step();
            Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads);
        }
    }
}
