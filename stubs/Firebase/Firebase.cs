// Stands in for the Firebase SDK (Firebase.FirebaseApp and Firebase.RemoteConfig): only what the
// game calls. The dependency check always reports Available. Remote Config keeps the defaults it
// is given; FetchAsync reads key=value lines from the file named by the environment variable
// REMOTE_CONFIG_FILE (unset or missing file: nothing is fetched); ActivateFetched makes the
// fetched pairs current. All of it may be called from Task continuations, so it is locked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        public const string ConfigFileVariable = "REMOTE_CONFIG_FILE";

        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> current = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;
        private static DateTime fetchTime;

        static FirebaseRemoteConfig()
        {
            UnityEngine.Host.OnReset += () =>
            {
                lock (sync)
                {
                    defaults.Clear();
                    current.Clear();
                    fetched = null;
                    fetchTime = default(DateTime);
                }
            };
        }

        public static ConfigInfo Info
        {
            get { lock (sync) { return new ConfigInfo(fetchTime); } }
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (sync)
            {
                defaults.Clear();
                foreach (KeyValuePair<string, object> pair in values)
                {
                    defaults[pair.Key] = (pair.Value == null) ? string.Empty : pair.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Reads the file at once and returns a finished task. The fetch time is the time of this
        /// call, also when there was nothing to fetch.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Dictionary<string, string> pairs = ReadConfigFile(Environment.GetEnvironmentVariable(ConfigFileVariable));
            lock (sync)
            {
                if (pairs != null)
                {
                    fetched = pairs;
                }
                fetchTime = DateTime.Now;
            }
            return Task.CompletedTask;
        }

        public static void ActivateFetched()
        {
            lock (sync)
            {
                if (fetched == null)
                {
                    return;
                }
                current.Clear();
                foreach (KeyValuePair<string, string> pair in fetched)
                {
                    current[pair.Key] = pair.Value;
                }
                fetched = null;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (sync)
            {
                string value;
                if (current.TryGetValue(key, out value) || defaults.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                return new ConfigValue(string.Empty);
            }
        }

        private static Dictionary<string, string> ReadConfigFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                int separator = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || separator <= 0)
                {
                    continue;
                }
                pairs[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return pairs;
        }
    }

    public struct ConfigValue
    {
        private readonly string stringValue;

        public ConfigValue(string value)
        {
            stringValue = value;
        }

        public string StringValue
        {
            get { return stringValue ?? string.Empty; }
        }
    }

    public struct ConfigInfo
    {
        private readonly DateTime fetchTime;

        public ConfigInfo(DateTime fetchTime)
        {
            this.fetchTime = fetchTime;
        }

        /// <summary>The time of the last fetch; DateTime.MinValue before the first.</summary>
        public DateTime FetchTime
        {
            get { return fetchTime; }
        }
    }
}
