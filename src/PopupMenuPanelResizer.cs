using UnityEngine;
using lannebex.domain;

/// <summary>
/// Scales the in-level popup menu from its native size to the screen; GameButtonsPanel calls it on
/// Start.
/// </summary>
public class PopupMenuPanelResizer : MonoBehaviour
{
    public void InitPopupMenuPanelResizer()
    {
        GUIHelper.ResizeComponentByAspect(gameObject, AppController.Instance.GUIParams.ASPECT);
    }
}
