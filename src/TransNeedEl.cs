/*
 * Implements a draggable item. OnMouseDown starts a drag that Update follows with the mouse or
 * first touch while GameLogicFind reports isNullItems, and OnMouseUp ends it. When it is dropped
 * with KeyElController's enter set, the item is destroyed, TransitionNext on the GameController is
 * enabled, the lock image swaps sprite and the game is marked ended. Otherwise the item is
 * returned through PickItem. The static Instance holds the item pressed last, and Blink pulses the
 * image's alpha.
 */
using UnityEngine;
using System.Collections;

public class TransNeedEl : MonoBehaviour
{
    public static TransNeedEl Instance;
    GameObject gameController;
    public Transform locks;
    public Sprite locku;
    private PickItem pick;
    public int index;
    public bool checkPos;
    bool checkPress = false;

    private void Start()
    {
        // The GameController is looked up by name once; it is only used when the item unlocks.
        gameController = GameObject.Find("GameController");
        checkPos = true;
    }

    private void Update()
    {
        // Dragging happens only while isNullItems is true, even after a press.
        if (checkPress && GameLogicFind.Instance.isNullItems)
        {
            var size = gameObject.GetComponent<RectTransform>().sizeDelta;

            if (Input.mousePresent)
            {
                // Places the item half its width left of and half its height above the pointer.
                var position = new Vector3(Input.mousePosition.x - size.x / 2, Input.mousePosition.y + size.y / 2, Input.mousePosition.z);
                gameObject.GetComponent<RectTransform>().position = position;
            }
            else if (Input.touchCount > 0)
            {
                var position = new Vector3(Input.GetTouch(0).position.x - size.x / 2, Input.GetTouch(0).position.y + size.y / 2, 0f);
                gameObject.GetComponent<RectTransform>().position = position;
            }
            else
            {
                // With neither a mouse nor a touch present, the drag is treated as released.
                NortevikUtils.NortevikDebugOut("TIMETRAP Loose focus");
                OnMouseUp();
            }
           
        }
    }

    public void OnMouseEnter()
    {
        NortevikUtils.NortevikDebugWarning("****** TIMETRAP : Repository Item : OnMouseEnter");
    }

    public void OnMouseExit()
    {
        NortevikUtils.NortevikDebugWarning("******* TIMETRAP : Repository Item : OnMouseExit");
    }

    public void OnMouseDown()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item : OnMouseDown");
        checkPress = true;
        Instance = this;
    }

    public void OnMouseUp()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item : OnMouseUp");
        checkPress = false;

        // Only in the "Level01hidden" scene is the drop distance measured here, and under 70 units
        // from the key target counts as entered; in other scenes KeyElController.enter keeps
        // whatever value it already had.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level01hidden")
        {
            float dist = Vector3.Distance(transform.position, KeyElController.Instance.gameObject.transform.position);

            NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item dropped with distance: " + dist);

            if (dist < 70)
                KeyElController.Instance.enter = true;
            else
                KeyElController.Instance.enter = false;
        }

        if (KeyElController.Instance.enter && GameLogicFind.Instance.isNullItems)
        {
            Destroy(gameObject);
            gameController.GetComponent<TransitionNext>().enabled = true;
            locks.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = locku;
            GameLogicFind.Instance.isEndGame = true;
        }
        else if (!KeyElController.Instance.enter && checkPos)
        {
            // An item that misses the target is sent back with its index only while checkPos is
            // true, which Start sets.
            StartCoroutine(gameObject.GetComponent<PickItem>().ItemBackToUI(index));
        }
    }

    public void Blink(int count, float highlightedTime, float nonhighlightedTime)
    {
        var img = gameObject.GetComponent<UnityEngine.UI.Image>();
        // Returns early when there is no Image, so the coroutine never runs without one.
        if (null == img)
        {
            NortevikUtils.NortevikDebugWarning("TIMETRAP img is null");
            return;
        }


        StartCoroutine(BlinkCoroutine(count, highlightedTime, nonhighlightedTime));
    }


    /// <summary>
    /// Each cycle sets alpha to 0.25 for highlightedTime and then to 1 for nonhighlightedTime, so
    /// the image ends fully opaque; a count of zero or less changes nothing.
    /// </summary>
    private IEnumerator BlinkCoroutine(int count, float highlightedTime, float nonhighlightedTime)
    {
        int counter = 0;
        var img = gameObject.GetComponent<UnityEngine.UI.Image>();


        while (counter < count)
        {
            var color = img.color;
            color.a = 0.25f;
            img.color = color;

            yield return new WaitForSeconds(highlightedTime);

            color = img.color;
            color.a = 1f;
            img.color = color;

            yield return new WaitForSeconds(nonhighlightedTime);

            counter += 1;
        }

        yield return new WaitForEndOfFrame();
    }

}
