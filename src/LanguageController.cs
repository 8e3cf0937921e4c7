/*
 * Maps the device's system language to a short locale code, switches the SmartLocalization
 * LanguageManager to it, and serves localized strings and textures through a static Instance.
 * Awake publishes Instance and resolves the language; GetString and GetImage repeat that step
 * themselves if lang is still null, then read from LanguageManager. GetString also falls back to
 * the key for empty values and adds spaces after CJK punctuation for the ja and Chinese codes.
 */
using System;
using SmartLocalization;
using UnityEngine;

public class LanguageController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other components reach this controller only through it, so they need this
    /// Awake to have run first.
    /// </summary>
    public static LanguageController Instance;
    private string lang;

    void Awake()
    {
        Instance = this;
        CheckLanguage();
        if (lang != null)
        {
            LanguageManager.Instance.ChangeLanguage(lang);
        }
    }

    void Start()
    {

    }

    public string GetLanguage()
    {
        return lang;
    }
    private void CheckLanguage()
    {
        // Enum name of the system language, e.g. SystemLanguage.German gives "German", which the
        // switch turns into "de".
        lang = Application.systemLanguage.ToString();

        switch (lang)
        {
            case "Russian":
                lang = "ru"; // Russian
                break;
            case "English":
                lang = "en"; // English
                break;

            case "French":
                lang = "fr"; // French
                break;
            case "German":
                lang = "de"; // German
                break;
            case "Italian":
                lang = "it"; // Italian
                break;
            case "Japanese":
                lang = "ja"; // Japanese
                break;
            case "Korean":
                lang = "ko"; // Korean
                break;
            case "Portuguese":
                lang = "pt"; // Portuguese
                break;
            case "Spanish":
                lang = "es"; // Spanish
                break;
            case "Ukrainian":
                lang = "uk"; // Ukrainian
                break;
            case "Dutch":
                lang = "nl"; // Dutch
                break;
            case "ChineseTraditional":
                lang = "zh-CHT"; // Traditional Chinese
                break;
            case "Chinese":
            case "ChineseSimplified":
                lang = "zh-CHS"; // Simplified Chinese
                break;
            // Any language not listed, including Unknown, falls back to "en", so lang is never
            // null after this method.
            default:
                lang = "en"; // English
                break;
        }
        NortevikUtils.NortevikDebugOut("TIMETRAP LanguageController : systemLanguage - " + Application.systemLanguage.ToString() + " | lang - " + lang);
    }

    public string GetString(string key)
    {
        if (lang == null)
        {
            CheckLanguage();
            if (lang != null)
            {
                LanguageManager.Instance.ChangeLanguage(lang);
            }
        }
        // In debug builds a missing key returns the marker "wrong key"; in other builds the lookup
        // below still runs.
        if (!LanguageManager.Instance.HasKey(key))
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Exeption: key " + key + " doesn't exists");
                return "wrong key";
            }
        }

        string ret = LanguageManager.Instance.GetTextValue(key);
        if (ret == null || ret.Equals(string.Empty))
        {
            //ret is empty
            return key;
        }
        //japanese/chinese fonts dont support commas, periods, and sometimes other symbols, so we have to replace those characters with a comma with a space after it

        if (lang.Equals("ja") || lang.Equals("zh-CHT") || lang.Equals("zh-CHS"))
        {
            ret = ret.Replace("，", ", ");
            // Adds a space after each ideographic full stop and, on the next line, each
            // ideographic comma, e.g. "A。B" becomes "A。 B".
            ret = ret.Replace("。", "。 ");
            ret = ret.Replace("、", "、 ");
        }
        return ret;
    }

    public Texture GetImage(string key)
    {
        if (lang == null)
        {
            CheckLanguage();
            if (lang != null)
            {
                LanguageManager.Instance.ChangeLanguage(lang);
            }
        }
        return LanguageManager.Instance.GetTexture(key);
    }
}
