/*
 * Handles a tap on one item of a spot-the-difference pair. The item looks for a partner with the
 * same GameObject name in the opposite list held by GameLogicDifference, then disables both
 * buttons, circles both, awards score and updates both selection lists. PickDiffRight and
 * PickDiffLeft mirror each other with the lists swapped. ChangeScore multiplies a base of 1000 by
 * the shared score multiplier, raises the multiplier, shows a floating "+N" label beside the item
 * and restarts the DifferenceTimer score countdown. itemName is cached in Start, so the pick
 * methods depend on Start having run.
 */
using System.Collections.Generic;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;

public class PickDifferenceItem : MonoBehaviour {
    public GameObject popUpScorePrefab;
    private string itemName;
    private int index;
    private int count;

    void Start () {
        itemName = gameObject.name;
    }
    //-----------------------------------------------------------
    public void PickDiffRight()
    {
        foreach (GameObject element in GameLogicDifference.Instance.selectedElementsLeft)
        {
            // Partners match by GameObject name, and the first same-named element in the opposite
            // list is taken.
            if (element.name == itemName)
            {
                element.gameObject.GetComponent<Button>().interactable = false;
                CreateCircles(this.gameObject, element);
                ChangeScore();
                GameLogicDifference.Instance.selectedElementsLeft.RemoveAt(index);
                break;
            }
            index++;
        }

        // This item is disabled even when no partner was found, so a second tap cannot repeat the
        // pick.
        gameObject.GetComponent<Button>().interactable = false;
        // CheckCountDifference runs before this item is removed from its own list.
        GameLogicDifference.Instance.CheckCountDifference();
        GameLogicDifference.Instance.selectedElementsRight.Remove(gameObject);
        // Sound plays only when an AudioSource is attached, at the app's current volume.
        if(null != GetComponent<AudioSource>()){
			GetComponent<AudioSource>().volume = AppController.Instance.SoundVolume;
			GetComponent<AudioSource>().Play();
		}
    }
    //-----------------------------------------------------------
    public void PickDiffLeft()
    {
        foreach (GameObject element in GameLogicDifference.Instance.selectedElementsRight)
        {
            if (element.name == itemName)
            {
                element.GetComponent<Button>().interactable = false;
                CreateCircles(this.gameObject, element);
                ChangeScore();
                GameLogicDifference.Instance.selectedElementsRight.RemoveAt(index);
                break;
            }
            index++;
        }
        
        gameObject.GetComponent<Button>().interactable = false;
        GameLogicDifference.Instance.CheckCountDifference();
        GameLogicDifference.Instance.selectedElementsLeft.Remove(gameObject);
        if(null != GetComponent<AudioSource>()){
			GetComponent<AudioSource>().volume = AppController.Instance.SoundVolume;
			GetComponent<AudioSource>().Play();
		}
    }
    //-----------------------------------------------------------
    private void CreateCircles(GameObject gameThis, GameObject gameOther)
    {
        // This is the minimum side in UI units, so tiny items still get a visible circle.
        float circleSize = 35.0f;

        var circle = Instantiate(GameLogicDifference.Instance.cycle);
        // Each circle shares its item's parent, so copying localPosition puts it on the item.
        circle.transform.SetParent(gameThis.transform.parent);   
        circle.GetComponent<RectTransform>().sizeDelta =
            new Vector2(Mathf.Max(gameThis.GetComponent<RectTransform>().rect.width + 10.0f, circleSize),
                     Mathf.Max(gameThis.GetComponent<RectTransform>().rect.height + 10.0f, circleSize));
        circle.transform.localPosition = gameThis.transform.localPosition;
        // Scale is reset after SetParent, because SetParent keeps world scale by default and can
        // change local scale.
        circle.transform.localScale = new Vector3(1, 1, 1);

        circle = Instantiate(GameLogicDifference.Instance.cycle);
        circle.transform.SetParent(gameOther.transform.parent);
        circle.transform.localPosition = gameOther.transform.localPosition;
        // Both circles take the tapped item's size plus 10 on each axis, with 35 as the floor; a
        // 20×50 item gets 35×60 circles.
        circle.GetComponent<RectTransform>().sizeDelta = 
            new Vector2(Mathf.Max(gameThis.GetComponent<RectTransform>().rect.width + 10.0f, circleSize),
                     Mathf.Max(gameThis.GetComponent<RectTransform>().rect.height + 10.0f, circleSize));
        circle.transform.localScale = new Vector3(1, 1, 1);
    }

    void ChangeScore()
    {
        // Sets the points for this find: a multiplier of 3 gives +3000, and the multiplier then
        // becomes 4 for the next find.
        count = 1000;
        count *= AppController.Instance.ScoreMultiplierValue;
        AppController.Instance.ScoreMultiplierValue++;
        if (popUpScorePrefab != null)
        {
            GameObject popUpScore = Instantiate(popUpScorePrefab);
            popUpScore.name = "AddToScoreText";
            popUpScore.transform.SetParent(GameObject.Find("GuiPanel").transform);
            popUpScore.GetComponent<Text>().text = "+" + count.ToString();

            RectTransform parent = this.gameObject.GetComponent<RectTransform>();
            RectTransform self = popUpScore.GetComponent<RectTransform>();

            // This is the midpoint of the item's anchor box, used to pick which screen quarter the
            // item sits in.
            Vector2 center = new Vector2((parent.anchorMax.x - parent.anchorMin.x) / 2 + parent.anchorMin.x,
                (parent.anchorMax.y - parent.anchorMin.y) / 2 + parent.anchorMin.y);

            // The label goes at the item corner that faces the screen centre, as a box 0.12 wide
            // and 0.08 high in anchor units; an item centred at (0.2, 0.3) with anchorMax (0.25,
            // 0.35) gets a label from (0.25, 0.35) to (0.37, 0.43).
            if (center.x < 0.5f && center.y < 0.5f)
            {
                self.anchorMin = parent.anchorMax;
                self.anchorMax = new Vector2(self.anchorMin.x + 0.12f, self.anchorMin.y + 0.08f);
            }
            else if (center.x >= 0.5f && center.y < 0.5f)
            {
                self.anchorMin = new Vector2(parent.anchorMin.x - 0.12f, parent.anchorMax.y);
                self.anchorMax = new Vector2(self.anchorMin.x + 0.12f, self.anchorMin.y + 0.08f);
            }
            else if (center.x < 0.5f && center.y >= 0.5f)
            {
                self.anchorMin = new Vector2(parent.anchorMax.x, parent.anchorMin.y - 0.08f);
                self.anchorMax = new Vector2(self.anchorMin.x + 0.12f, self.anchorMin.y + 0.08f);
            }
            else
            {
                // In the upper-right quarter the label sits below and left of the item, ending at
                // the item's anchorMin.
                self.anchorMax = parent.anchorMin;
                self.anchorMin = new Vector2(self.anchorMax.x - 0.12f, self.anchorMax.y - 0.08f);
            }

            // Zero offsets make the label fill exactly its anchor box.
            self.sizeDelta = Vector2.zero;
            self.offsetMax = Vector2.zero;
            self.offsetMin = Vector2.zero;
            self.localScale = Vector3.one;
        }

        // From here on count holds the new running total, not just the points added.
        count += AppController.Instance.ScoreValue;
        AppController.Instance.ScoreValue = count;

        if (!DifferenceTimer.Instance.score.gameObject.transform.parent.gameObject.activeSelf)
        {
            DifferenceTimer.Instance.score.gameObject.transform.parent.gameObject.SetActive(true);
        }
        DifferenceTimer.Instance.score.text = count.ToString();
        DifferenceTimer.Instance.multi.text = "x" + AppController.Instance.ScoreMultiplierValue.ToString();
        // Each find adds 0.2 to countClick and sets the score countdown to 5 / countClick seconds,
        // so countClick going from 1.0 to 1.2 gives about 4.17 s.
        DifferenceTimer.Instance.countClick += 0.2f;
        DifferenceTimer.Instance.timeScore = 5f / DifferenceTimer.Instance.countClick;
        DifferenceTimer.Instance.timeScoreFull = DifferenceTimer.Instance.timeScore;
        DifferenceTimer.Instance.countPress = 0;
        DifferenceTimer.Instance.startTimer = true;
    }
}
