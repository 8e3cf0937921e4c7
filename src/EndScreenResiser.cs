/*
 * On Awake, sets the score-message Text to the localized replay prompt from LanguageController and
 * then deactivates that object; the other object references are not used here.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreenResiser : MonoBehaviour
{
    public GameObject Panel;
    public GameObject InterfaceGO;
    public GameObject Stars;
    public GameObject Score;
    public GameObject ScoreMessage;
    public GameObject ButtonReplay;
    public GameObject ButtonNext;
    public GameObject ButtonMenu;

    void Awake()
    {
        ResizeDialog();
    }

    private void ResizeDialog()
    {
        Text scoreMsg = ScoreMessage.GetComponent<Text>();
        string strScoreMsg = LanguageController.Instance.GetString("replay_prompt_msg");
        scoreMsg.text = strScoreMsg;
        ScoreMessage.SetActive(false);
    }
}
