/*
 * Runs one rotating-picture puzzle level. Start shows the task text, sizes puzzlesRot to the piece
 * list and turns the pieces at random, and Update counts elapsed minutes and seconds until the
 * level ends. CheckPuzzleRotation sums puzzlesRot to detect that every piece is solved. When they
 * are, it blocks piece input, stops the clock and schedules GameEnd two seconds later, which shows
 * the win dialog, updates app counters and passes the elapsed seconds to the end screen. Instance
 * is set in Awake, before any Start runs.
 */
using System.Collections.Generic;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameLogicPuzzle : MonoBehaviour
{
	public static GameLogicPuzzle Instance;
	public List<GameObject> allActiveItems;
	public GameObject items;
	public GameObject dialogWin;
	public Text findText;
	[SerializeField]
	private Text time;
	public Text scope;
	/// <summary>
	/// There is one slot per entry of allActiveItems, in the same order; a value of 1 marks that
	/// piece as solved, and the level ends when the sum equals the item count.
	/// </summary>
	public int[] puzzlesRot;
	private bool endGame;
	private float sec;
	private int min, keepPreviewHintCount;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		scope.transform.parent.gameObject.SetActive(true);
		scope.text = GUIHelper.GetScopeString(-1);
		keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
		string textMessage = LanguageController.Instance.GetString("Solve the puzzle");
		if(textMessage.Equals(string.Empty)){
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicPuzzle : taskPanelText is empty in " + SceneManager.GetActiveScene().name);
		}
		if((null != findText) && (null != findText.GetComponent<TextPanelWorker>())){
			findText.GetComponent<TextPanelWorker>().DisplayText(true, textMessage);
		}else{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicPuzzle : " + SceneManager.GetActiveScene().name + " has empty findText field");
		}
		// This must come before RandomRotatePuzzles, which writes into this array by item index.
		puzzlesRot = new int[allActiveItems.Count];

		RandomRotatePuzzles(allActiveItems);
		if (!Instance.time.gameObject.transform.parent.gameObject.activeSelf) {
			Instance.time.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}

	void OnApplicationQuit()
	{
		NortevikUtils.NortevikDebugOut("***** GameLogicPuzzle:OnApplicationQuit");
		StopAllCoroutines();
	}
	
	void Update()
	{
		if (!endGame)
		{
			// Refreshes the hint display whenever the player's preview hint count changes.
			if(keepPreviewHintCount != AppController.Instance.nortevikPlayer.FeaturePreviewHint){
				keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
				scope.text = GUIHelper.GetScopeString(-1);
			}
			sec += Time.deltaTime;
			// Seconds wrap to zero at 60 and carry into min, so 59.98 s followed by a 0.03 s frame
			// shows 01:00.
			if (sec >= 60)
			{
				sec = 0;
				min++;
			}
			time.text = min.ToString("00") + ":" + sec.ToString("00");
		}
		else { return; }
	}

	public void RandomRotatePuzzles(List<GameObject> items)
	{
		foreach (GameObject puzzle in items)
		{
			// With int arguments Random.Range excludes the upper bound, so each piece gets one of
			// four cases; only case 0 leaves the rotation as it was and marks the piece solved
			// with 1.
			switch (Random.Range(0, 4))
			{
				case 0:
					puzzlesRot[items.IndexOf(puzzle)] = 1;
					break;
				case 1:
					puzzle.transform.rotation = Quaternion.Euler(0, 0, 90);
					break;
				case 2:
					puzzle.transform.rotation = Quaternion.Euler(0, 0, 180);
					break;
				case 3:
					puzzle.transform.rotation = Quaternion.Euler(0, 0, 270);
					break;
			}
		}

	}

	public void CheckPuzzleRotation()
	{
		int countPuzzles = 0;
		foreach (int value in puzzlesRot)
		{
			countPuzzles += value;
		}
		NortevikUtils.NortevikDebugOut("Puzzle:: puzzlesRot=" + puzzlesRot + " sum=" + countPuzzles);
		// The equality assumes each slot holds 0 or 1; for example, 9 pieces all marked 1 sum to 9
		// and end the level.
		if (countPuzzles == allActiveItems.Count)
		{
			foreach (GameObject puzzle in allActiveItems)
			{
				puzzle.GetComponent<CanvasGroup>().blocksRaycasts = false;
			}
			endGame = true;
			findText.text = LanguageController.Instance.GetString("Well done!");
			// Invoke looks up GameEnd by its name, so renaming that method stops the win sequence.
			Invoke("GameEnd", 2);
		}
	}

	public void GameEnd()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP - GameLogicPuzzle - GameEnd");
		GameObject guiPanel = GameObject.Find("GuiPanel");
		if(null != guiPanel){
			// Hides the timer child of the hint button; the step is skipped when no GuiPanel
			// object exists.
			guiPanel.GetComponent<GUIPanelResizer>().HintButton.transform.Find("timer").gameObject.SetActive(false);
		}
		dialogWin.SetActive(true);
		AppController.Instance.PlayedLevelsRateCount++;
		AppController.Instance.CheckRateDialog();
		if(null != GameButtonsPanel.Instance){
			// Raises the no-hint streak when no hints were used in this level, otherwise resets it
			// to zero.
			if(GameButtonsPanel.Instance.countHint == 0){
				AppController.Instance.AchivLevelsWithoutHint++;
			}else{
				AppController.Instance.AchivLevelsWithoutHint = 0;
			}
		}
		// Passes total elapsed seconds, so 2 min and 15.5 s gives 135.5.
		EndScreenController.Instance.ScoreAndStarsCalculation(min * 60 + sec);
	}
}
