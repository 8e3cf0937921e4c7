/*
 * Drives a modal dialog. Awake caches the three Text components, localizes the OK label and starts
 * the fade-in on the sibling PanelFadeAnimationScript. SetDialog fills the title and body, and
 * OkButton starts the fade-out and destroys the panel half a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class DialogPanelManager : MonoBehaviour {

    public GameObject titleText;
    public GameObject infoText;
    public GameObject okButton;

    private Text titleTextText;
    private Text infoTextText;
    private Text okButtonText;

    void Awake()
    {
        titleTextText = titleText.GetComponent<Text>();
        infoTextText = infoText.GetComponent<Text>();
        okButtonText = okButton.GetComponentInChildren<Text>();
        okButtonText.text = LanguageController.Instance.GetString("alert_ok");
        gameObject.GetComponent<PanelFadeAnimationScript>().openPanel = true;
    }

    public void SetDialog(string title, string info)
    {
        // Both arguments are localization keys, not display text; each is looked up through
        // LanguageController before being shown.
        titleTextText.text = LanguageController.Instance.GetString(title);
        infoTextText.text = LanguageController.Instance.GetString(info);
    }

    public void OkButton()
    {
        gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        StartCoroutine(CloseDialog());
    }

    IEnumerator CloseDialog()
    {
        // The half-second wait gives the fade-out time to play before the object is destroyed.
        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);
        yield return null;
    }

}
