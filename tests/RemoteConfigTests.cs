/*
 * Checks that remote configuration values, read from a file named by the REMOTE_CONFIG_FILE
 * environment variable, replace the local tag defaults once the fetch completes, while keys
 * missing from the file keep their defaults. A task scheduler holds the tasks queued to it while
 * the test body runs, so a test can read the values before the fetch finishes and then release the
 * held work with RunHeld. WithConfigFile writes the file, points the variable at it, runs the body
 * on that scheduler, and afterwards restores the variable and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using lannebex.domain;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RemoteConfigTests : GameTest
    {
        /// <summary>Holds the task continuations started from the body until the body lets them run.</summary>
        sealed class HeldTasks : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            /// <summary>
            /// Returning false means a task is never run inline on the calling thread, so each one
            /// waits in the queue until RunHeld runs it.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

            /// <summary>
            /// Drains the queue until it is empty, including tasks queued by the tasks it runs, and
            /// releases the lock before running each one.
            /// </summary>
            public void RunHeld()
            {
                while (true)
                {
                    Task next;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        next = queue.Dequeue();
                    }
                    TryExecuteTask(next);
                }
            }

            /// <summary>
            /// The body itself is queued here, so this first RunHeld runs it, and the body can call
            /// RunHeld again to release the work it started; GetResult rethrows a failed assertion
            /// from the body unwrapped.
            /// </summary>
            public void Run(Action body)
            {
                Task task = Task.Factory.StartNew(body, CancellationToken.None, TaskCreationOptions.None, this);
                RunHeld();
                task.GetAwaiter().GetResult();
            }
        }

        static string Tag(string key)
        {
            return AppController.Instance.TAGsManager.getTAGsValue(key);
        }

        static void WithConfigFile(string lines, Action<HeldTasks> body)
        {
            string old = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            // A null text means no file is made, and setting the variable to null removes it for
            // the test.
            string file = lines == null ? null : Path.GetTempFileName();
            try
            {
                if (file != null) File.WriteAllText(file, lines);
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
                HeldTasks tasks = new HeldTasks();
                tasks.Run(() => body(tasks));
            }
            finally
            {
                // Put back whatever value the variable had before the test, even when the body
                // fails.
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", old);
                if (file != null) File.Delete(file);
            }
        }

        [Fact]
        public void FetchedValuesReplaceTheLocalDefaultsAndOthersKeepThem()
        {
            WithConfigFile("HintTimeout=7\nsomething_new=1\n", tasks =>
            {
                StartGame();
                Host.Step();
                // Before the held tasks run, the local default still stands and an unknown key
                // reads as null.
                Assert.Equal("30", Tag(TAGsManager.feature_HintTimeout));
                Assert.Null(Tag("no_such_key"));

                tasks.RunHeld();
                Host.Step();
                Assert.Equal("7", Tag(TAGsManager.feature_HintTimeout));
                Assert.Equal("5", Tag(TAGsManager.feature_ScenesBetweenRateDialog));
                // After the fetch, a key the config does not name reads as an empty string rather
                // than null, and an unlisted key like ScenesBetweenRateDialog keeps its default.
                Assert.Equal("", Tag("no_such_key"));
            });
        }

        [Fact]
        public void WithoutAConfigFileTheLocalDefaultsStand()
        {
            WithConfigFile(null, tasks =>
            {
                StartGame();
                Host.Step();
                tasks.RunHeld();
                Host.Step();
                Assert.Equal("30", Tag(TAGsManager.feature_HintTimeout));
                Assert.Equal("market://details?id=" + Application.identifier, Tag(TAGsManager.feature_RateURL));
            });
        }
    }
}
