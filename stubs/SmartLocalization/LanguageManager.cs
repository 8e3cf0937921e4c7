// Stands in for the SmartLocalization plug-in (SmartLocalization.LanguageManager): only what the
// game calls. Each language is one plain text file in Resources/Localization/, named by its code
// ("en", "fr", ...), with lines key=value; lines starting with '#' and blank lines are skipped,
// and a value may itself contain '='. A language with no file falls back to English.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public const string DefaultLanguage = "en";
        public const string Folder = "Localization/";

        private static LanguageManager instance;

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private bool loaded;

        static LanguageManager()
        {
            Host.OnReset += () => { instance = null; };
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        /// <summary>The code of the file in use, e.g. "en" when the asked language had none.</summary>
        public string CurrentLanguage { get; private set; }

        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>(Folder + languageCode);
            string code = languageCode;
            if (file == null)
            {
                file = Resources.Load<TextAsset>(Folder + DefaultLanguage);
                code = DefaultLanguage;
            }
            values.Clear();
            loaded = true;
            CurrentLanguage = code;
            if (file == null)
            {
                Debug.LogWarning("LanguageManager: no language file for " + languageCode + " nor " + DefaultLanguage);
                return;
            }
            Parse(file.text);
        }

        public bool HasKey(string key)
        {
            EnsureLoaded();
            return key != null && values.ContainsKey(key);
        }

        public string GetTextValue(string key)
        {
            EnsureLoaded();
            string value;
            if (key != null && values.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        public Texture GetTexture(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            Texture texture = Resources.Load<Texture>(key);
            return (texture == null) ? null : texture;
        }

        private void EnsureLoaded()
        {
            if (!loaded)
            {
                ChangeLanguage(DefaultLanguage);
            }
        }

        private void Parse(string text)
        {
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.Trim();
                int separator = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || separator <= 0)
                {
                    continue;
                }
                values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }
}
