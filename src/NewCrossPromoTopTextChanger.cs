/*
 * Keeps a text label showing the localized name of the game currently centered in the cover-flow
 * scroll. Start finds the scroll object by the name SelectLevelScrollView and sets the first
 * title; Update polls the scroll's minDistanceButtonIndex each frame and redraws only when it
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCrossPromoTopTextChanger : MonoBehaviour
{
    private CoverFlowScroll currentScrollScript;
    private Text textField;
    /// <summary>
    /// Last index shown; compared with the scroll's index each frame to detect a change.
    /// </summary>
    private int currentGameIndex = 0;

    void Start()
    {
        currentScrollScript = GameObject.Find("SelectLevelScrollView").GetComponent<CoverFlowScroll>();
        textField = gameObject.GetComponent<Text>();
        currentGameIndex = currentScrollScript.minDistanceButtonIndex;
        textField.text = LanguageController.Instance.GetString(GetCurrentGameName());
    }

    // Update is called once per frame
    void Update()
    {
        if (currentGameIndex != currentScrollScript.minDistanceButtonIndex)
        {
            textField.text = LanguageController.Instance.GetString(GetCurrentGameName());
            currentGameIndex = currentScrollScript.minDistanceButtonIndex;
        }
    }

    // ------------------ METHODS ------------------

    private string GetCurrentGameName()
    {
        // Indexes 0 to 9 map to fixed name keys; any other index, including negative ones, falls
        // back to index 0's key.
        switch (currentScrollScript.minDistanceButtonIndex)
        {
            case 0:
                return "nortevik_name_TT";
            case 1:
                return "nortevik_name_HZ";
            case 2:
                return "nortevik_name_CH";
            case 3:
                return "nortevik_name_AW";
            case 4:
                return "nortevik_name_BB";
            case 5:
                return "nortevik_name_AG";
            case 6:
                return "nortevik_name_NM";
            case 7:
                return "nortevik_name_AA";
            case 8:
                return "nortevik_name_TH";
            case 9:
                return "nortevik_name_PH";
            default:
                return "nortevik_name_TT";
        }
    }
}
