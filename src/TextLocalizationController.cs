/*
 * Sets the attached Text to the localized string for key at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizationController : MonoBehaviour {

    public string key;

    void Start()
    {
        GetComponent<Text>().text = LanguageController.Instance.GetString(key);
    }

}
