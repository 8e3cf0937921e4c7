using UnityEngine;

/// <summary>
/// Sits on "GuiPanel" and holds the level's hint button, so the end of a level can reach the
/// button's "timer" child.
/// </summary>
public class GUIPanelResizer : MonoBehaviour
{
    public GameObject HintButton;
}
