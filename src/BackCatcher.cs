using UnityEngine;

/// <summary>
/// Sits on the background behind the level's items (added by initCatcher in GameLogicFind and
/// GameLogicFindPair), whose Button calls OnBackgroundTap for a tap that hits no item. The miss
/// itself is counted in the level's Update.
/// </summary>
public class BackCatcher : MonoBehaviour
{
    public void OnBackgroundTap()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK BackCatcher : OnBackgroundTap - missed tap on " + gameObject.name);
    }
}
