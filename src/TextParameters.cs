/*
 * Value type with the default font path, text color and per-element font sizes, filled by one of
 * two presets for phones or tablets.
 */
using UnityEngine;

public struct TextParameters
{
	public string DefaultFont;
	public Color DefaultTextColor;

	//Text sizes
	public int ScopeSize;
	public int WordsTextSize;
	public int TaskPanelTextSize;
	public int DownMessageTextSize;

	public int HintTimerSize;

	public int HolderScoreSize;
	public int HolderMultiSize;

	public int DialogOkTextSize;
	public int DialogCancelTextSize;
	public int DialogStr1Size;
	public int DialogStr2Size;
	public int FirstScreenTextSize;

	public void initForPhones()
	{
		DefaultFont = "Fonts/NotoSans-Regular";
		// Channels are divided by 255 because Color takes 0 to 1 floats: full red and green, blue
		// about 0.88.
		DefaultTextColor = new Color(255f / 255f, 255f / 255f, 224f / 255f ,1.0f);
		ScopeSize = 20;
		WordsTextSize = 30;
		TaskPanelTextSize = 20;
		DownMessageTextSize = 30;
		HintTimerSize =  24;
		HolderScoreSize = 18;
		HolderMultiSize = 16;
		DialogOkTextSize = 18;
		DialogCancelTextSize = 18;
		DialogStr1Size = 18;
		DialogStr2Size = 18;
		FirstScreenTextSize = 16;
	}
	
	public void initForTablets()
	{
		DefaultFont = "Fonts/NotoSans-Regular";	
		DefaultTextColor = new Color(255f / 255f, 255f / 255f, 224f / 255f ,1.0f);
		ScopeSize = 20;
		// This preset differs from the phone one only in words text size (20, not 30) and the two
		// dialog button sizes (20, not 18).
		WordsTextSize = 20;
		TaskPanelTextSize = 20;
		DownMessageTextSize = 30;
		HintTimerSize =  24;
		HolderScoreSize = 18;
		HolderMultiSize = 16;
		DialogOkTextSize = 20;
		DialogCancelTextSize = 20;
		DialogStr1Size = 18;
		DialogStr2Size = 18;
		FirstScreenTextSize =16;
	}
	
}
