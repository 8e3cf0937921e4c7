/*
 * Animates a panel through flags set by other code. openPanel scales the panel's first child up
 * from zero, hidePanel fades all child images and texts to transparent, and resetPanel restores
 * the alphas recorded at Awake. Each coroutine clears its own flag, and starting one stops any
 * animation already running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelFadeAnimationScript : MonoBehaviour
{
    public bool hidePanel;
    public bool openPanel;
    public bool resetPanel;

    private List<float> imagesAlphaValue = new List<float>();
    private List<float> textAlphaValue = new List<float>();

    void Awake()
    {
        // Index 1 is the first RectTransform after the object's own, since the lookup includes the
        // object itself; the panel starts at 1% scale so it looks closed until opened.
        gameObject.GetComponentsInChildren<RectTransform>(true)[1].localScale = new Vector3(0.01f, 0.01f, 0.01f);
        SetAlphaStartValue();
    }


    void Update()
    {
        if (resetPanel)
        {
            // Checked before hide and open, so a reset requested in the same frame restores alphas
            // first.
            ReturnToStartValue();
        }

        if (hidePanel)
        {
            StopAllCoroutines();
            StartCoroutine(HideCoroutine());
        }

        if (openPanel)
        {
            StopAllCoroutines();
            StartCoroutine(OpenCoroutine());
        }
    }


    /// <summary>
    /// Records alphas in GetComponentsInChildren order; ReturnToStartValue relies on the same
    /// children in the same order and count.
    /// </summary>
    private void SetAlphaStartValue()
    {
        Image[] allImageElements = gameObject.transform.GetComponentsInChildren<Image>(true);
        Text[] allTextElements = gameObject.transform.GetComponentsInChildren<Text>(true);

        for (int i = 0; i < allImageElements.Length; i++)
        {
            imagesAlphaValue.Add(allImageElements[i].color.a);
        }

        for (int k = 0; k < allTextElements.Length; k++)
        {
            textAlphaValue.Add(allTextElements[k].color.a);
        }
    }

    private void ReturnToStartValue()
    {
        resetPanel = false;

        Image[] allImageElements = gameObject.transform.GetComponentsInChildren<Image>(true);
        Text[] allTextElements = gameObject.transform.GetComponentsInChildren<Text>(true);

        for (int i = 0; i < allImageElements.Length; i++)
        {
            allImageElements[i].color = new Color(allImageElements[i].color.r, allImageElements[i].color.g, allImageElements[i].color.b, imagesAlphaValue[i]);
        }

        for (int k = 0; k < allTextElements.Length; k++)
        {
            allTextElements[k].color = new Color(allTextElements[k].color.r, allTextElements[k].color.g, allTextElements[k].color.b, textAlphaValue[k]);
        }
    }

    /// <summary>
    /// The open flag is cleared only after waiting for the end of the frame, while the hide
    /// coroutine clears its flag at once.
    /// </summary>
    IEnumerator OpenCoroutine()
    {
        yield return new WaitForEndOfFrame();

        openPanel = false;

        RectTransform panelRectTransform = gameObject.GetComponentsInChildren<RectTransform>(true)[1];
        Debug.Log(panelRectTransform.name);
        float scale = 0f;
        // Scale grows by 0.05 per frame, taking about 20 frames; the final assignment pins it to
        // exactly 1 because float steps may stop short.
        while (scale <= 1)
        {
            panelRectTransform.localScale = new Vector3(scale, scale, scale);
            scale += 0.05f;
            yield return new WaitForEndOfFrame();
        }
        panelRectTransform.localScale = Vector3.one;
    }

    IEnumerator HideCoroutine()
    {
        hidePanel = false;

        Image[] allImageElements = gameObject.transform.GetComponentsInChildren<Image>(true);
        Text[] allTextElements = gameObject.transform.GetComponentsInChildren<Text>(true);

        float alpha = 0;
        // alpha grows by 0.01 per frame and is subtracted from each current alpha, so the fade
        // speeds up: the first ten frames take 0 + 0.01 + ... + 0.09 = 0.45 from an image and
        // three times that from text.
        while (alpha <= 1f)
        {
            foreach (Image i in allImageElements)
            {
                i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - alpha);
            }
            foreach (Text t in allTextElements)
            {
                t.color = new Color(t.color.r, t.color.g, t.color.b, t.color.a - alpha * 3);
            }
            alpha += 0.01f;
            yield return new WaitForEndOfFrame();
        }

        // Sets every element fully transparent after the loop, whatever the subtraction left.
        foreach (Image i in allImageElements)
        {
            i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
        }

        foreach (Text t in allTextElements)
        {
            t.color = new Color(t.color.r, t.color.g, t.color.b, 0);
        }
    }
}
