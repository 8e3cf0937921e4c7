/*
 * Waits until the active find game (GameLogicFind, or GameLogicFindPair when that is absent)
 * reports isNullItems. Three seconds later it shows the end dialog, has EndScreenController score
 * the level, and increments the played-levels counter.
 */
using UnityEngine;
using UnityEngine.UI;
using lannebex.domain;


/// <summary>
/// Ending Game
/// </summary>		
public class EndGame : MonoBehaviour 
{
    public GameObject dialog;
    private bool stop;


    void Update()
    {
        if (GameLogicFind.Instance != null)
        {
            if (GameLogicFind.Instance.isNullItems && !stop)
            {
                // The stop flag lets the delayed dialog be queued only once; without it every
                // later frame would queue another Invoke.
                stop = true;
                Invoke("DialogTrue", 3);
            }
        }
        else
        {
            if (GameLogicFindPair.Instance != null)
            {
                if (GameLogicFindPair.Instance.isNullItems && !stop)
                {
                    stop = true;
                    Invoke("DialogTrue", 3);
                }
            }            
        }
    }

    private void DialogTrue()
    {
		NortevikUtils.NortevikDebugOut("TIMETRAP - EndGame - DialogTrue");
        dialog.SetActive(true);
        if (null != EndScreenController.Instance)
        {
            EndScreenController.Instance.ScoreAndStarsCalculation(AppController.Instance.ScoreValue);
        }
        AppController.Instance.PlayedLevelsRateCount++;
    }
}
