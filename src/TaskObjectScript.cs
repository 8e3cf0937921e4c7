/*
 * Represents one task entry in the word panel. Awake caches its Text, Button and highlight Image,
 * plus the two contour images in image-finding mode. UpdateText renders the label from BaseText
 * and Count, which TextPanelWorker sets before calling it. SetHighlighted toggles the highlight
 * and clickability together, and a press forwards ItemName to GameButtonsPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class TaskObjectScript : MonoBehaviour {

    public string ItemName; 

    // Probably better to store text value in Task object
    // and not here because task can have many words which
    // actually describe one object. Game will work faster if
    // task will hava reference to only one game object instead of
    // some of them.
    //
    public GameObject TextObject;
    public GameObject ButtonObject;
    public GameObject HighlightObject;

    public GameObject ImageObject;
    public GameObject SmallImageObject;
	[HideInInspector]
    public Text TextScript;
	[HideInInspector]
    public Button ButtonScript;
	[HideInInspector]
    public Image HighlightImageScript;
	[HideInInspector]
    public Image ImageScript;
	[HideInInspector]
    public Image SmallImageScript;

    [HideInInspector]
    public int Count = 1;

    [HideInInspector]
    public bool IsPicked = false;

    [HideInInspector]
    public string BaseText;
    private bool _isHighlighted = false;

    // Use this for initialization
    private void Awake() {
        
        TextScript = TextObject.GetComponent<Text>();
        ButtonScript = ButtonObject.GetComponent<Button>();
        HighlightImageScript = HighlightObject.GetComponent<Image>();

        HighlightImageScript.enabled = _isHighlighted;
        ButtonScript.enabled = true;
        // The button stays enabled but is not interactable until SetHighlighted(true) is called.
        ButtonScript.interactable = false;

        // ImageScript and SmallImageScript are only assigned in image-finding mode and stay null
        // otherwise, so SetHighlighted and TextPanelWorker guard on the same condition before
        // touching them.
        if (GameLogicFind.Instance != null && GameLogicFind.Instance.isFindImage == true) {
            ImageScript = ImageObject.GetComponent<Image>();
            SmallImageScript = SmallImageObject.GetComponent<Image>();
            SmallImageScript.enabled = _isHighlighted;
        }
    }

    public void UpdateText() {
        if (TextScript != null) {
            if (GameLogicFindPair.Instance == null) {
                if (Count > 1) {
                    // Outside the pair-finding game, the label is BaseText, with " xN" appended
                    // when Count exceeds 1; for example, Count 3 with BaseText "Cup" shows "Cup
                    // x3".
                    TextScript.text = this.BaseText + " x" + Count;
                } else {
                    TextScript.text = this.BaseText;
                }
            } else {
                // In pair mode, Count holds single items, so 4 items make 2 pairs and an odd count
                // rounds down.
                int numPairs = Count / 2;
                
                string pattern = "%d pairs of %@";
                if (numPairs < 5) {
                    // For fewer than five pairs, the key itself carries the number, for example "2
                    // pairs of %@", so each small count can have its own localized form.
                    pattern = LanguageController.Instance.GetString(numPairs.ToString() + " pairs of %@");
                } else {
                    pattern = LanguageController.Instance.GetString("%d pairs of %@");
                }

                int posD = pattern.IndexOf("%d");
                int posObj = pattern.IndexOf("%@");
                // Если более 5, то почему-то отдельный люзер ключ, или если не найдено
                if ((posD == -1 && numPairs > 5) || posObj == -1) {
                    pattern = "%d pairs of %@";
                    posD = 0;
                    posObj = 13;
                }
                
                // With no "%d" in the pattern, the count counts as coming last, so only BaseText
                // is placed and numPairs goes unused in the format.
                if (posD == -1) {
                    posD = System.Int32.MaxValue;
                }

                // Whichever placeholder appears first becomes {0}, so the string.Format arguments
                // follow the pattern's order; for example, "%@: %d" becomes "{0}: {1}" with
                // BaseText and then numPairs.
                if (posD > posObj) {
                    pattern = string.Format(pattern.Replace("%@", "{0}").Replace("%d", "{1}"), this.BaseText, numPairs);
                } else {
                    pattern = string.Format(pattern.Replace("%d", "{0}").Replace("%@", "{1}"), numPairs, this.BaseText);
                }

                TextScript.text = pattern;
            }
        }
    }


    public void SetHighlighted(bool isHighlighted) {
        _isHighlighted = isHighlighted;
        HighlightImageScript.enabled = _isHighlighted;
        // Only highlighted entries accept presses.
        ButtonScript.interactable = isHighlighted;

        if (GameLogicFind.Instance != null && GameLogicFind.Instance.isFindImage == true) {
            SmallImageScript.enabled = _isHighlighted;
        }
    }

    public void TaskTextPressed() {
        Debug.Log("TIMETRAP TaskObjectScript : TaskTextPressed - " + ItemName);

        GameButtonsPanel.Instance.textItemClick(ItemName);
    }
}
