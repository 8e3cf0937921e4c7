/*
 * Static helpers for laying out and querying the uGUI interface. Sizes and positions come from a
 * native design size scaled by GUIParameters.ASPECT. Native coordinates are measured from the
 * top-left, and the helpers convert them into the bottom-based local position the RectTransform
 * uses. Other helpers test whether a screen point lies in the playable part of the viewport or
 * over an item the active game logic tracks. The rest format a hint count for a badge and search
 * for the largest font size whose text fits a width.
 */
using System.Collections.Generic;
using lannebex.domain;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIHelper
{
    /// <summary>
    /// Calculates the image aspect ratio.
    /// </summary>
    /// <param name='image'>
    /// Image.
    /// </param>
    public static float GetImageAspectRatio(Image image)
    {
        // Width over height of the image's texture, so 200 by 100 gives 2.0.
        return (float)image.mainTexture.width / image.mainTexture.height;
    }

    /// <summary>
    /// Resizes the component.
    /// </summary>
    /// <param name='component'>
    /// Component.
    /// </param>
    /// <param name='NativeComponentsCoords'>
    /// Native components coords.
    /// </param>
    public static void ResizeComponent(GameObject component, Vector2 NativeComponentsCoords, Vector2 GuiNativeSize, GUIParameters GUIParams)
    {
        // A missing object is ignored here, so callers may pass optional components.
        if (null == component)
        {
            return;
        }

        Image componentImage = component.GetComponent<Image>();

        RectTransform componentRectTransform = component.GetComponent<RectTransform>();

        // Size is the texture's pixel size scaled by ASPECT, so the result follows the texture
        // rather than the RectTransform's current size.
        componentRectTransform.sizeDelta = new Vector2(GUIParams.ASPECT * componentImage.mainTexture.width, GUIParams.ASPECT * componentImage.mainTexture.height);

        // Native y counts down from the top to the texture's top edge, so subtracting y and the
        // texture height from the native height gives the bottom edge measured upward. Example:
        // native height 768, y 100 and texture height 68 give 600 before scaling. z is copied from
        // the world position.
        componentRectTransform.localPosition = new Vector3(
                GUIParams.ASPECT * NativeComponentsCoords.x,
                GUIParams.ASPECT * (GuiNativeSize.y - NativeComponentsCoords.y - componentImage.mainTexture.height),
                componentRectTransform.position.z);

    }

    /// <summary>
    /// Resizes the opposite native component.
    /// </summary>
    /// <param name='component'>
    /// Component.
    /// </param>
    /// <param name='NativeComponentsCoords'>
    /// Native components coords.
    /// </param>
    /// <param name='GuiNativeSize'>
    /// Gu native size.
    /// </param>
    public static void ResizeComponentOpposite(GameObject component, Vector2 NativeComponentsCoords, Vector2 GuiNativeSize, GUIParameters GUIParams)
    {
        Image componentImage = component.GetComponent<Image>();

        RectTransform componentRectTransform = component.GetComponent<RectTransform>();

        componentRectTransform.sizeDelta = new Vector2(GUIParams.ASPECT * componentImage.mainTexture.width, GUIParams.ASPECT * componentImage.mainTexture.height);
        // Measures x from the right edge so the element keeps its distance to that side: with
        // ASPECT 0.5, native width 1024, x 900 and ScreenWidth 512, xCoord is 62 and the element
        // sits at 450.
        float xCoord = GUIParams.ASPECT * (GuiNativeSize.x - NativeComponentsCoords.x);

        componentRectTransform.localPosition = new Vector3(
                GUIParams.ScreenWidth - xCoord,
                GUIParams.ASPECT * (GuiNativeSize.y - NativeComponentsCoords.y - componentImage.mainTexture.height),
                componentRectTransform.position.z);
    }

    /// <summary>
    /// Resizes the component by aspect.
    /// </summary>
    /// <param name='component'>
    /// Component.
    /// </param>
    /// <param name='aspect'>
    /// Aspect.
    /// </param>
    public static void ResizeComponentByAspect(GameObject component, float aspect, bool useNativeSize = true)
    {
        // Resetting to the sprite's native size first makes the scale absolute. With useNativeSize
        // false the current size is multiplied instead, so repeated calls compound: two calls with
        // 0.5 give a quarter.
        if (useNativeSize && (null != component.GetComponent<Image>()))
        {
            component.GetComponent<Image>().SetNativeSize();
        }

        RectTransform componentRectTransform = component.GetComponent<RectTransform>();
        componentRectTransform.sizeDelta = componentRectTransform.sizeDelta * aspect;
    }

    public static void ResizeComponentByAspect(GameObject component, Vector2 size, float aspect)
    {
        RectTransform componentRectTransform = component.GetComponent<RectTransform>();
        // Unlike the overload above, the caller supplies the base size, so the result does not
        // depend on the current size.
        componentRectTransform.sizeDelta = size * aspect;
    }

    public static void RecalculateLocalCoords(GameObject component, Vector2 originalCoords, float aspect)
    {
        RectTransform componentRectTransform = component.GetComponent<RectTransform>();
        // Scales the given coordinates by aspect; the Vector2 converts to a position with z set to
        // zero.
        componentRectTransform.localPosition = aspect * originalCoords;
    }

    /// <summary>
    /// -1 is the sentinel for using the player's stored FeaturePreviewHint count instead of a
    /// passed value.
    /// </summary>
    public static string GetScopeString(int customCount = -1)
    {
        int count = 0;

        if (customCount == -1)
            count = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
        else
            count = customCount;

        // Badge text: counts above 99 show "+", zero or negative counts show "-", and anything
        // else shows the number, so 150, 0 and 7 give "+", "-" and "7".
        if (count > 99)
        {
            return "+";
        }
        else
        {
            if (count <= 0)
            {
                return "-";
            }
            else
            {
                return count.ToString();
            }
        }
    }

    public static bool IsPlayArea(Vector3 point)
    {
        // Viewport coordinates run from 0 to 1; the point must lie above the bottom 14% band and
        // inside a 2% margin on the other edges, so a tap at viewport y 0.10 is rejected.
        return (Camera.main.ScreenToViewportPoint(point).y > 0.14f &&
           Camera.main.ScreenToViewportPoint(point).y < 0.98f &&
           Camera.main.ScreenToViewportPoint(point).x > 0.02f &&
           Camera.main.ScreenToViewportPoint(point).x < 0.98f);
    }

    public static bool IsActiveItem(Vector3 point)
    {
        // Looks up the event system by the object name EventSystem, so the scene needs an object
        // with exactly that name.
        EventSystem currentEventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

        bool isActiveItem = false;

        if (currentEventSystem.IsPointerOverGameObject())
        {
            // Pointer id -1 is passed to read the hovered objects from the input module.
            List<GameObject> hoveredList = ExtendedStandaloneInputModule.GetPointerEventData(-1).hovered;

            for (int i = 0; i < hoveredList.Count; i++)
            {
                GameObject currentHoveredGameObject = hoveredList[i];
                // The checks run in sequence, and a later one overwrites the earlier result when
                // several game logics exist; the loop stops at the first hovered object found
                // active.
                if (GameLogicFind.Instance != null)
                {
                    isActiveItem = GameLogicFind.Instance.activeItems.Contains(currentHoveredGameObject);
                }

                if (GameLogicFindPair.Instance != null)
                {
                    isActiveItem = GameLogicFindPair.Instance.activeItems.Contains(currentHoveredGameObject);
                }

                if (GameLogicDifference.Instance != null)
                {
                    isActiveItem = GameLogicDifference.Instance.selectedElementsRight.Contains(currentHoveredGameObject) ||
                                        GameLogicDifference.Instance.selectedElementsLeft.Contains(currentHoveredGameObject);
                }

                if (isActiveItem)
                {
                    Debug.Log("we hit active item with name " + currentHoveredGameObject.name);
                    break;
                }
            }
            
        }

        return isActiveItem;
    }


    public static string GetSpriteName(GameObject tmpGO)
    {
        // Strips the "-copy" suffix so a duplicated sprite maps to the same name as its source.
        return tmpGO.GetComponent<Image>().sprite.name.Replace("-copy", string.Empty);
    }

    /// <summary>
    /// Shrinks the font one step at a time from maxFont until the text fits maxWidth, stopping at
    /// minFont. The temporary object it creates is destroyed before returning.
    /// </summary>
    public static int GetOptimalFontSize(string textStr, FontStyle style, float maxWidth, int minFont, int maxFont)
    {
        // Starts at maxFont and steps down by one, remeasuring each time. Example: if the text is
        // too wide at 40 and first fits at 33, the result is 33; if it never fits, minFont is
        // returned.
        int currentFontSize = maxFont;

        GameObject dummyText = new GameObject("Temp");
        Text text = dummyText.AddComponent<Text>();
        text.font = Resources.Load<Font>
            (AppController.Instance.GUIParams.TextParams.DefaultFont);
        text.fontStyle = style;
        text.text = textStr;
        text.fontSize = currentFontSize;

        float preferredWidth = text.preferredWidth;

        // The fit test is strict, so a preferred width equal to maxWidth still shrinks the font.
        while (true)
        {
            if (preferredWidth < maxWidth)
            {
                break;
            }
            if(currentFontSize <= minFont)
            {
                break;
            }

            currentFontSize--;
            text.fontSize = currentFontSize;

            preferredWidth = text.preferredWidth;
        }
        // Object.Destroy removes the temporary object at the end of the frame, so it stays in the
        // scene until then.
        UnityEngine.Object.Destroy(dummyText);
        return currentFontSize;
    }
}
