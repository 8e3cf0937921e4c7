using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using lannebex.domain;

/// <summary>
/// A picture item of a hidden-object level. The item's Button calls Pick() from its onClick; the
/// level that runs (GameLogicFind or GameLogicFindPair) decides what the tap does.
/// </summary>
public class PickItem : MonoBehaviour
{
    /// <summary>
    /// Screen units per second for the move back to the UI slot.
    /// </summary>
    private const float BackToUISpeed = 1000f;

    /// <summary>
    /// The hint lasso drawn for this item by GameButtonsPanel; it is destroyed when the item is
    /// picked.
    /// </summary>
    public GameObject lassoGO;

    /// <summary>
    /// Tap handler, wired to the item's Button onClick. Only items in the level's activeItems
    /// count; other taps are left to the miss counting in the level's Update.
    /// </summary>
    public void Pick()
    {
        if (GameLogicFind.Instance != null)
        {
            PickFind(GameLogicFind.Instance);
        }
        else if (GameLogicFindPair.Instance != null)
        {
            PickPair(GameLogicFindPair.Instance);
        }
    }

    /// <summary>
    /// Find level: the item leaves the active list and scores. A key item moves to the next free
    /// UI slot and keeps its index for TransNeedEl; any other item is hidden.
    /// </summary>
    private void PickFind(GameLogicFind logic)
    {
        if (!logic.activeItems.Contains(gameObject))
        {
            return;
        }

        NortevikUtils.NortevikDebugOut("NORTEVIK PickItem : PickFind - " + gameObject.name);
        logic.activeItems.Remove(gameObject);
        logic.selectedItemsCount--;
        DestroyLasso();

        AddItemScore(logic.score, logic.multi);
        // The same step as in the other modes: each pick shortens the multiplier window. Example:
        // countClick 1.0 gives 5 seconds, 2.0 gives 2.5.
        logic.countClick += 0.2f;
        logic.timeScore = 5f / logic.countClick;
        logic.scoreper = logic.timeScore;
        logic.isStartTimer = true;
        logic.countPress = 0;

        if (CountDownWord(logic.TextPanel.GetComponent<TextPanelWorker>(), 1))
        {
            logic.AddSelectedItemsToTextPanel();
        }

        if (gameObject.tag == "key")
        {
            gameObject.GetComponent<TransNeedEl>().index = logic.pointNum;
            StartCoroutine(ItemBackToUI(logic.pointNum));
            logic.pointNum++;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pair level: the first card waits in newItem. A second card with the same sprite completes
    /// the pair; a card that doesn't match becomes the new first card and the old one oldItem.
    /// Tapping the waiting card again does nothing, so a card is never its own pair.
    /// </summary>
    private void PickPair(GameLogicFindPair logic)
    {
        if (!logic.activeItems.Contains(gameObject) || logic.newItem == gameObject)
        {
            return;
        }

        GameObject firstCard = logic.newItem;
        if (firstCard == null || GUIHelper.GetSpriteName(firstCard) != GUIHelper.GetSpriteName(gameObject))
        {
            NortevikUtils.NortevikDebugOut("NORTEVIK PickItem : PickPair - first card " + gameObject.name);
            logic.oldItem = firstCard;
            logic.newItem = gameObject;
            return;
        }

        NortevikUtils.NortevikDebugOut("NORTEVIK PickItem : PickPair - pair found " + gameObject.name);
        logic.activeItems.Remove(firstCard);
        logic.activeItems.Remove(gameObject);
        logic.newItem = null;
        firstCard.GetComponent<PickItem>().DestroyLasso();
        DestroyLasso();
        firstCard.SetActive(false);
        gameObject.SetActive(false);

        AddItemScore(logic.score, logic.multi);
        logic.countClick += 0.2f;
        logic.timeScore = 5f / logic.countClick;
        logic.scoreper = logic.timeScore;
        logic.isStartTimer = true;
        logic.countPress = 0;

        if (CountDownWord(logic.TextPanel.GetComponent<TextPanelWorker>(), 2))
        {
            logic.AddSelectedItemsToTextPanel();
        }
    }

    /// <summary>
    /// Adds this level's item score times the multiplier, then raises the multiplier by one.
    /// Example: ItemScore 100 at x3 adds 300 and the text then shows x4.
    /// </summary>
    private void AddItemScore(Text score, Text multi)
    {
        int itemScore = AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore;
        AppController.Instance.ScoreValue += itemScore * AppController.Instance.ScoreMultiplierValue;
        AppController.Instance.ScoreMultiplierValue++;

        score.text = AppController.Instance.ScoreValue.ToString();
        multi.text = "x" + AppController.Instance.ScoreMultiplierValue.ToString();
    }

    /// <summary>
    /// Counts this item's word down by found items; at zero the word leaves the panel and true is
    /// returned, so the level can fill the space.
    /// </summary>
    private bool CountDownWord(TextPanelWorker worker, int found)
    {
        GameObject word = worker.GetElementWithName(gameObject.name, true);
        TaskObjectScript task = word.GetComponent<TaskObjectScript>();
        task.Count -= found;
        if (task.Count > 0)
        {
            task.UpdateText();
            return false;
        }

        worker.removeComponent(word);
        return true;
    }

    private void DestroyLasso()
    {
        if (lassoGO != null)
        {
            Destroy(lassoGO);
            lassoGO = null;
        }
    }

    /// <summary>
    /// Moves the item over frames to GameLogicFind.panelUIPoint[index], following the point if it
    /// moves meanwhile. Used for a picked key and for a key dropped away from the lock.
    /// </summary>
    public IEnumerator ItemBackToUI(int index)
    {
        Transform point = GameLogicFind.Instance.panelUIPoint[index].transform;
        while (transform.position != point.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, point.position, BackToUISpeed * Time.deltaTime);
            yield return null;
        }
    }
}
