/*
 * Lays out a row of UI buttons in a horizontal scroll panel and gives them a cover-flow look. Each
 * frame, buttons turn around the vertical axis and shrink with their distance from a center
 * marker, and the nearest one is drawn on top. When not dragging, the panel slides so the selected
 * button lines up. StartDrag and EndDrug switch this sliding off and on, and GoToButton picks a
 * button by index instead of the nearest one.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

public class CoverFlowScroll : MonoBehaviour
{
	public RectTransform scrollPanel;
	public GameObject[] buttonsArray;
	public RectTransform center;
	public int distanceBetweenButtons;
	public int spacingBetweenButtons;
	public int startButtonIndex;

    public float maxAngle = 89f;
    public float angleChangeSpeed = 10f;

    public float minScale = 0.4f;
    public float scaleChangeSpeed = 10f;

	float[] distance;
	bool dragging = false;
	public int minDistanceButtonIndex;

    public float lerpSpeed = 100f;

    bool targetNearestButton = true;

    // Use this for initialization
    void Start ()
	{
		distance = new float[buttonsArray.Length];

		for (int i = 0; i < buttonsArray.Length; i++)
		{
			// distanceBetweenButtons is overwritten with each button's width, so the last width is
			// left in it; button i sits at (width + spacing) * i, so with width 200 and spacing
			// 20, button 2 sits at 440.
			distanceBetweenButtons = (int)buttonsArray[i].GetComponent<RectTransform>().sizeDelta.x;
			buttonsArray[i].GetComponent<RectTransform>().anchoredPosition = new Vector2((distanceBetweenButtons + spacingBetweenButtons) * i, 0f);
		}

		// The start offset uses the width alone, giving -400 for index 2 with width 200; the
		// snapping in Update then moves the panel to the button's own position.
		scrollPanel.anchoredPosition = new Vector2(startButtonIndex * -distanceBetweenButtons, 0f);
    }

	// Update is called once per frame
	void Update ()
	{
        float minDistance = float.MaxValue;

        for (int i = 0; i < buttonsArray.Length; i++)
		{
			distance[i] = center.transform.position.x - buttonsArray[i].transform.position.x;

			if (Mathf.Abs(distance[i]) < minDistance)
			{
				minDistance = Mathf.Abs(distance[i]);
			}

            // The angle is min(|maxAngle|, |distance| * 0.15 * angleChangeSpeed), with the sign
            // opposite to the distance; at speed 10, a distance of 50 gives 75 degrees and 100
            // caps at 89.
            buttonsArray[i].GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, -1f * Mathf.Sign(distance[i]) * Mathf.Sign(maxAngle) * Mathf.Min(Mathf.Abs(maxAngle), Mathf.Abs(distance[i]) * 0.15f * angleChangeSpeed), 0f);
            // scale = max(minScale, 1 - |distance| * 0.001 * scaleChangeSpeed); at speed 10, a
            // distance of 30 gives 0.7, and 60 or more gives 0.4.
            float scale = Mathf.Max(minScale, 1f - Mathf.Abs(distance[i]) * 0.001f * scaleChangeSpeed);
            buttonsArray[i].GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
        }

        // After GoToButton clears this flag, its index is kept until the next StartDrag; on ties,
        // the last matching index wins.
        if (targetNearestButton)
        {
            for (int i = 0; i < buttonsArray.Length; i++)
            {
                if (minDistance == Mathf.Abs(distance[i]))
                {
                    buttonsArray[i].transform.SetAsLastSibling();
                    minDistanceButtonIndex = i;
                }
            }
        }

		if (!dragging)
		{
            // Sliding the panel to minus the button's x brings that button to the panel's origin.
            LerpToButton(-(int)buttonsArray[minDistanceButtonIndex].GetComponent<RectTransform>().anchoredPosition.x);
		}
    }

	void LerpToButton(int position)
	{
		// Lerp clamps t at 1, so with the default lerpSpeed of 100, any frame of 10 ms or more
		// jumps straight to the target; StartDrag lowers the speed to 5 for a visible glide.
		float newX = Mathf.Lerp(scrollPanel.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);

        // Snapping within 5 units ends the approach instead of leaving it to creep by ever smaller
        // steps.
        if (Mathf.Abs(position - newX) < 5f)
        {
            newX = position;
        }

		Vector2 newPosition = new Vector2(newX, scrollPanel.anchoredPosition.y);
		scrollPanel.anchoredPosition = newPosition;
    }

	public void StartDrag()
	{
        lerpSpeed = 5f;
        dragging = true;
        targetNearestButton = true;
    }

	public void EndDrug()
	{
		dragging = false;
    }

    public void GoToButton(int buttonIndex)
    {
        targetNearestButton = false;

        minDistanceButtonIndex = buttonIndex;

        // Buttons 0 through buttonIndex are moved to the front in order, so the chosen one ends up
        // on top.
        for (int i = 0; i < buttonIndex + 1; i++)
        {
            buttonsArray[i].transform.SetAsLastSibling();
        }
    }
}
