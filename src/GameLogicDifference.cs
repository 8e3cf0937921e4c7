using System.Collections.Generic;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Spot-the-difference level: holds the difference tiles of both pictures, counts the differences
/// left, ends the level when none is left and finds one difference for the hint button. Sits on
/// the level's GameController beside DifferenceTimer.
/// </summary>
public class GameLogicDifference : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts can reach this scene's instance from their own Start.
	/// </summary>
	public static GameLogicDifference Instance;
	/// <summary>
	/// The difference tiles of each picture. A tile's partner on the other side has the same name;
	/// PickDifferenceItem takes both out of the lists when one of them is picked.
	/// </summary>
	public List<GameObject> selectedElementsLeft;
	public List<GameObject> selectedElementsRight;
	/// <summary>
	/// Circle prefab that PickDifferenceItem places over both tiles of a found difference.
	/// </summary>
	public GameObject cycle;
	public GameObject dialogWin;
	public Text findText;
	/// <summary>
	/// Differences left; taken from the left list at start, one down per found difference.
	/// </summary>
	public int countDiff;
	/// <summary>
	/// Set by GameButtonsPanel.ScrollMoveToObj while a hint scrolls the left picture, so
	/// ScrollToFinger moves the right one along.
	/// </summary>
	public bool moving;
	public bool isEndGame;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		countDiff = selectedElementsLeft.Count;
		NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicDifference : Start - " + countDiff + " differences in " + SceneManager.GetActiveScene().name);
		if (selectedElementsRight.Count != countDiff)
		{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicDifference : left has " + countDiff + " tiles, right has " + selectedElementsRight.Count);
		}
		if (null != findText)
		{
			string textMessage = LanguageController.Instance.GetString("Find the differences");
			if (null != findText.GetComponent<TextPanelWorker>())
			{
				findText.GetComponent<TextPanelWorker>().DisplayText(true, textMessage);
			}
			else
			{
				findText.text = textMessage;
			}
		}
	}

	void OnApplicationQuit()
	{
		NortevikUtils.NortevikDebugOut("***** GameLogicDifference:OnApplicationQuit");
		StopAllCoroutines();
	}

	/// <summary>
	/// Called by PickDifferenceItem once per found difference. The last one ends the level after
	/// 2 seconds, as the puzzle level does.
	/// </summary>
	public void CheckCountDifference()
	{
		countDiff = Mathf.Max(0, countDiff - 1);
		NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicDifference : CheckCountDifference - " + countDiff + " left");
		if (countDiff == 0 && !isEndGame)
		{
			isEndGame = true;
			if (null != findText)
			{
				findText.text = LanguageController.Instance.GetString("Well done!");
			}
			// Called by name after 2 seconds, so renaming GameEnd breaks the call without any
			// compile error.
			Invoke("GameEnd", 2);
		}
	}

	public void GameEnd()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP - GameLogicDifference - GameEnd");
		GameObject guiPanel = GameObject.Find("GuiPanel");
		GUIPanelResizer resizer = (null != guiPanel) ? guiPanel.GetComponent<GUIPanelResizer>() : null;
		if (null != resizer && null != resizer.HintButton)
		{
			Transform timer = resizer.HintButton.transform.Find("timer");
			if (null != timer)
			{
				timer.gameObject.SetActive(false);
			}
		}
		dialogWin.SetActive(true);
		AppController.Instance.PlayedLevelsRateCount++;
		AppController.Instance.CheckRateDialog();
		if (null != GameButtonsPanel.Instance)
		{
			if (GameButtonsPanel.Instance.countHint == 0)
			{
				AppController.Instance.AchivLevelsWithoutHint++;
			}
			else
			{
				AppController.Instance.AchivLevelsWithoutHint = 0;
			}
		}
		if (null != EndScreenController.Instance)
		{
			EndScreenController.Instance.ScoreAndStarsCalculation(AppController.Instance.ScoreValue);
		}
		else
		{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicDifference : GameEnd - no EndScreenController in " + SceneManager.GetActiveScene().name);
		}
	}

	/// <summary>
	/// Takes a random difference still on the left picture, scrolls to it and picks it through its
	/// PickDifferenceItem, which finds the partner, draws the circles and scores.
	/// </summary>
	public void DifferenceHint()
	{
		List<GameObject> remaining = selectedElementsLeft.FindAll(tile => null != tile);
		if (remaining.Count == 0)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicDifference : DifferenceHint - no difference left");
			return;
		}
		GameObject hintTile = remaining[Random.Range(0, remaining.Count)];
		NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicDifference : DifferenceHint - " + hintTile.name);
		if (null != GameButtonsPanel.Instance)
		{
			GameButtonsPanel.Instance.ScrollMoveToObj(hintTile);
		}
		PickDifferenceItem pick = hintTile.GetComponent<PickDifferenceItem>();
		if (null != pick)
		{
			pick.PickDiffLeft();
		}
		else
		{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicDifference : DifferenceHint - " + hintTile.name + " has no PickDifferenceItem");
		}
	}
}
