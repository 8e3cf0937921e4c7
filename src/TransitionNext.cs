/*
 * At Start shows the button and passes the task text to the panel, then blinks a hint hand: hidden
 * ten seconds, shown ten, repeating.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionNext : MonoBehaviour 
{
	public GameObject hand;
	public GameObject button;
	public GameObject findText;

	float timeHandVisible;
	float timeHandInVisible = 10;

	void Start () 
	{ 
		button.SetActive(true);

		string taskPanelText = string.Empty;

		if(taskPanelText.Equals(string.Empty))
		{
			NortevikUtils.NortevikDebugError("TIMETRAP TransitionNext: taskPanelText is empty");
		}

		findText.GetComponent<TextPanelWorker>().DisplayText(true, taskPanelText);
	}

	void Update ()
	{
		// The counter runs from 10 down to -10: the hand appears at 0, and at -10 it hides and the
		// counter resets to 10.
		timeHandInVisible -= Time.deltaTime;
		if (timeHandInVisible <= 0)
		{
			hand.SetActive(true);
		}

		if (timeHandInVisible <= -10)
		{
			hand.SetActive(false);
			timeHandInVisible = 10;
		}
	}
}
