using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Score window and miss taps of a spot-the-difference level. PickDifferenceItem.ChangeScore
/// opens the window after each find; when it runs out the multiplier returns to 1. Taps in the
/// play area that hit no difference are counted, and too many in a short time cost points.
/// </summary>
public class DifferenceTimer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; PickDifferenceItem writes the score fields through it.
	/// </summary>
	public static DifferenceTimer Instance;

	public Text score;
	public Text multi;
	/// <summary>
	/// Optional bar that shows the part of the score window left.
	/// </summary>
	public Image timerBar;

	public float maxTimeClick = 15f;
	public int maxCountPress = 6;
	public int penaltyScore = 2000;

	/// <summary>
	/// Each find adds 0.2, and the window lasts 5 / countClick seconds, so quick finds shorten it.
	/// </summary>
	public float countClick = 0.8f;
	public float timeScore;
	public float timeScoreFull;
	public bool startTimer;

	public int countPress;
	public float timeClick;
	/// <summary>
	/// Set through AppController.IgnoreClicking while a dialog or panel takes the taps.
	/// </summary>
	public bool ignoreClickCounting = false;

	private Vector3 pressPosition;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		UpdateScoreWindow();
		CountMissTaps();
	}

	private void UpdateScoreWindow()
	{
		if (!startTimer)
		{
			return;
		}
		timeScore -= Time.deltaTime;
		if (null != timerBar && timeScoreFull > 0)
		{
			timerBar.fillAmount = Mathf.Max(0f, timeScore) / timeScoreFull;
		}
		if (timeScore <= 0)
		{
			// Once the window runs out the multiplier returns to 1 and the step to its 0.8 base.
			NortevikUtils.NortevikDebugOut("TIMETRAP DifferenceTimer : score window ends");
			startTimer = false;
			timeScore = 0;
			countClick = 0.8f;
			if (null != multi)
			{
				multi.text = string.Empty;
			}
			AppController.Instance.ScoreMultiplierValue = 1;
		}
	}

	private void CountMissTaps()
	{
		if (null != GameLogicDifference.Instance && GameLogicDifference.Instance.isEndGame)
		{
			return;
		}
		if (Input.GetButtonDown("Fire1"))
		{
			pressPosition = Input.mousePosition;
		}
		// Counts only releases in the play area that land on no difference tile.
		if (Input.GetButtonUp("Fire1") && !ignoreClickCounting && GUIHelper.IsPlayArea(Input.mousePosition) &&
			!GUIHelper.IsActiveItem(Input.mousePosition) && !IsOverDifferenceTile())
		{
			// A release more than 10 pixels from the press point is a drag of the pictures, not a
			// tap.
			if (Input.mousePresent && Vector3.Distance(Input.mousePosition, pressPosition) > 10)
			{
				NortevikUtils.NortevikDebugOut("TIMETRAP DifferenceTimer : drag, not a tap");
			}
			else
			{
				countPress++;
				NortevikUtils.NortevikDebugOut("TIMETRAP DifferenceTimer : miss tap - countPress = " + countPress);
			}
		}

		// The window opens at the first counted tap; maxCountPress taps before maxTimeClick
		// seconds pass (6 in 15 by default) cost penaltyScore points.
		if (countPress > 0)
		{
			timeClick += Time.deltaTime;
		}
		if (timeClick > maxTimeClick && countPress < maxCountPress)
		{
			countPress = 0;
			timeClick = 0;
		}
		if (countPress >= maxCountPress)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP DifferenceTimer : PlayPenalty");
			countPress = 0;
			timeClick = 0;
			AppController.Instance.AudioManager.PlayPenalty();
			AppController.Instance.ScoreValue -= penaltyScore;
			if (null != score)
			{
				score.text = AppController.Instance.ScoreValue.ToString();
			}
			startTimer = false;
			countClick = 0.8f;
			if (null != multi)
			{
				multi.text = string.Empty;
			}
			if (null != timerBar)
			{
				timerBar.fillAmount = 0;
			}
			AppController.Instance.ScoreMultiplierValue = 1;
		}
	}

	/// <summary>
	/// A tile's own click can take it out of the lists before this Update runs, so a tap on any
	/// difference tile, found or not, is never a miss.
	/// </summary>
	private static bool IsOverDifferenceTile()
	{
		GameObject eventSystemObject = GameObject.Find("EventSystem");
		if (null == eventSystemObject || !eventSystemObject.GetComponent<EventSystem>().IsPointerOverGameObject())
		{
			return false;
		}
		foreach (GameObject hovered in ExtendedStandaloneInputModule.GetPointerEventData(-1).hovered)
		{
			if (null != hovered && null != hovered.GetComponent<PickDifferenceItem>())
			{
				return true;
			}
		}
		return false;
	}
}
