using UnityEngine;

/// <summary>
/// Ends a hidden-object level once all items are found: GameLogicFind and GameLogicFindPair call
/// EndGame from their Update, and the isNullItems flag it sets lets EndGame show the end dialog and
/// TransNeedEl take the key.
/// </summary>
public class EndGameControllerSherlock : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake wins.
    /// </summary>
    public static EndGameControllerSherlock Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void EndGame()
    {
        NortevikUtils.NortevikDebugOut("NORTEVIK EndGameControllerSherlock : EndGame");
        if (GameLogicFind.Instance != null)
        {
            GameLogicFind.Instance.isNullItems = true;
        }
        else if (GameLogicFindPair.Instance != null)
        {
            GameLogicFindPair.Instance.isNullItems = true;
        }
    }
}
