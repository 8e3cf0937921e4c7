/*
 * Runs the pre-menu splash: fades the background out and the front image in, then moves to the
 * last played level, at least level 2. Without a cross-promo panel, skipping is allowed after 2
 * seconds and the level loads on its own after 5; with one, the panel is opened and both wait
 * until SetReadyToSkip is called. A Fire1 press once skipping is allowed ends the fades through
 * press and starts the load.
 */
using System.Collections;
using System.Collections.Generic;
using lannebex.domain;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PremenuManager : MonoBehaviour
{
    public GameObject activityIndicator;

    public GameObject frontImage;
    public GameObject frontBackground;
    public Text storyText;
    public GameObject crossPromoPanel;
    private float alpha;
    private float scale;
    private bool press;
    private bool readyToSkip;

    void Start()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP PremenuManager : Start");
        StartCoroutine(MoveToCenter());
        if (crossPromoPanel != null)
        {
            crossPromoPanel.SetActive(true);
            // On this path skip stays off until SetReadyToSkip sets it, which also starts the
            // 5-second auto-load.
            crossPromoPanel.GetComponent<PanelFadeAnimationScript>().openPanel = true;
        }
        else
        {
            StartCoroutine(ReadyToSkip());
            StartCoroutine(WaitTimeBeforeLoadNextScene());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first tap after readyToSkip starts LoadNextScene.
        if (Input.GetButtonDown("Fire1") && readyToSkip && !press)
        {
            press = true;
            StartCoroutine(LoadNextScene());
        }
    }

    private void OnApplicationQuit()
    {
        NortevikUtils.NortevikDebugOut("***** PremenuManager:OnApplicationQuit");
        // Stops the timers and fades so no scene load starts while quitting.
        StopAllCoroutines();
    }

    public void SetReadyToSkip(bool value)
    {
        readyToSkip = value;
        StartCoroutine(WaitTimeBeforeLoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        activityIndicator.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        // Clamps to at least 2: LastPlayedLevel 0 or 1 is raised to 2 and stored before
        // MoveToLevel.
        if (AppController.Instance.LastPlayedLevel < 2)
        {
            AppController.Instance.LastPlayedLevel = 2;
        }
        AppController.Instance.MoveToLevel(AppController.Instance.LastPlayedLevel, false);
    }

    IEnumerator ReadyToSkip()
    {
        yield return new WaitForSeconds(2);
        readyToSkip = true;
    }

    IEnumerator WaitTimeBeforeLoadNextScene()
    {
        yield return new WaitForSeconds(5);
        StartCoroutine(LoadNextScene());
    }

    IEnumerator MoveToCenter()
    {
        Image backgroundI = frontBackground.GetComponent<Image>();
        RectTransform imageRT = frontImage.GetComponent<RectTransform>();
        Image imageI = frontImage.GetComponent<Image>();
        alpha = 1;
        // alpha drops by the frame time each pass, so the background fades from 1 to 0 in about a
        // second; a press ends the loop early.
        while (!press && backgroundI.color.a > 0)
        {
            if (alpha > 0f)
            {
                alpha -= Time.deltaTime;
            }
            Color lastcolor = backgroundI.color;
            backgroundI.color = new Color(lastcolor.r, lastcolor.g, lastcolor.b, alpha);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        yield return new WaitForSeconds(Time.deltaTime);

        alpha = 0;
        // Image alpha then climbs from 0 until it reaches 2, about two seconds of frame time,
        // unless a press interrupts.
        while (!press && alpha < 2f)
        {
            if (alpha <= 2f)
            {
                alpha += Time.deltaTime;
            }
            Color lastcolor = imageI.color;
            imageI.color = new Color(lastcolor.r, lastcolor.g, lastcolor.b, alpha);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        yield return new WaitForSeconds(Time.deltaTime);
    }
}
