/*
 * Shows the story text for the level being loaded and then opens that level, either automatically
 * after about 20 seconds or on the first Fire1 press once 2 seconds have passed. Awake starts both
 * timers and fills the text; a press stops every coroutine, including the automatic one, so only
 * LoadNextScene goes on to open the level. Both paths load LevelToLoad unless it is the current
 * scene, in which case MoveToLevel(1, false) is called.
 */
using System.Collections;
using lannebex.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScreenController : MonoBehaviour
{
    public GameObject image;
    public GameObject activityIndicator;
    public GameObject storyText;
    private Text textScript;
    private bool press;
    private bool readyToSkip;

    void Awake()
    {
        StartCoroutine(OpenLevelCoroutine());
        StartCoroutine(ReadyToSkip());
        SetStoryText();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1") && readyToSkip && !press)
        {
            press = true;
            PlayClick();
            // Stops the 20-second auto-open so the level is not loaded a second time by that
            // coroutine.
            StopAllCoroutines();
            StartCoroutine(LoadNextScene());
        }
    }

    public void SetStoryText()
    {
        string currentText = string.Empty;
        textScript = storyText.GetComponent<Text>();
        // Key is "Level" + (LevelToLoad - 2) + "text": LevelToLoad 4 gives "Level2text".
        string scene = "Level" + (AppController.Instance.LevelToLoad - 2);
        // With 10 scenes in the build, LevelToLoad 8 reads its level text, while 9 (the last
        // index) shows common_message_end instead.
        if (AppController.Instance.LevelToLoad + 1 < SceneManager.sceneCountInBuildSettings)
        {
            currentText = LanguageController.Instance.GetString(scene + "text");
        }
        else
        {
            currentText = LanguageController.Instance.GetString("common_message_end");
        }
        textScript.text = currentText;
    }

    IEnumerator OpenLevelCoroutine()
    {
        yield return new WaitForSeconds(20);
        activityIndicator.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        // If the target is this loading scene itself, MoveToLevel(1, false) is used rather than
        // reloading it.
        if (AppController.Instance.LevelToLoad != SceneManager.GetActiveScene().buildIndex)
        {
            SceneManager.LoadScene(AppController.Instance.LevelToLoad);
        }
        else if (AppController.Instance.LevelToLoad == SceneManager.GetActiveScene().buildIndex)
        {
            AppController.Instance.MoveToLevel(1, false);
        }
    }
    private IEnumerator ReadyToSkip()
    {
        yield return new WaitForSeconds(2);
        readyToSkip = true;
    }
    private IEnumerator LoadNextScene()
    {
        activityIndicator.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        if (AppController.Instance.LevelToLoad != SceneManager.GetActiveScene().buildIndex)
        {
            SceneManager.LoadScene(AppController.Instance.LevelToLoad);
        }
        else
        {
            AppController.Instance.MoveToLevel(1, false);
        }
    }

    public void PlayClick()
    {
        GetComponent<AudioSource>().volume = AppController.Instance.SoundVolume;
        GetComponent<AudioSource>().Play();
    }
}
