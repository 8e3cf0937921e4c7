// Stands in for the Fabric SDK (Fabric.Runtime.Fabric and Fabric.Crashlytics.Crashlytics): only
// what the game calls. Initialize only notes that it ran; Log keeps each line and prints it through
// the host's console (so it also lands in Host.Log).
using System.Collections.Generic;

namespace Fabric.Runtime
{
    public static class Fabric
    {
        private static readonly object sync = new object();
        private static int initializeCount;

        static Fabric()
        {
            UnityEngine.Host.OnReset += () => { lock (sync) { initializeCount = 0; } };
        }

        /// <summary>How many times Initialize has run since the last reset.</summary>
        public static int InitializeCount
        {
            get { lock (sync) { return initializeCount; } }
        }

        public static void Initialize()
        {
            lock (sync) { initializeCount++; }
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        private static readonly object sync = new object();
        private static readonly List<string> lines = new List<string>();

        static Crashlytics()
        {
            UnityEngine.Host.OnReset += () => { lock (sync) { lines.Clear(); } };
        }

        /// <summary>The lines logged since the last reset, oldest first (a copy).</summary>
        public static IReadOnlyList<string> Lines
        {
            get { lock (sync) { return lines.ToArray(); } }
        }

        public static void Log(string message)
        {
            lock (sync) { lines.Add(message); }
            UnityEngine.Host.Print(message);
        }
    }
}
