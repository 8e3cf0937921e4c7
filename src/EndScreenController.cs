/*
 * Records the end of a level and turns the level's result into a shown score and a one-to-three
 * star rating. On wake it registers itself as the shared instance, raises the highest played level
 * to the last played one, and bumps a per-scene play counter in PlayerPrefs.
 * ScoreAndStarsCalculation reads the active scene's level parameters and picks a mode. When
 * ItemScore is zero or less, the value is a time in seconds and faster finishes score and rate
 * higher. Otherwise the value is already the points total and is compared against multiples of the
 * base score. Stars are stored through AppController per build index and shown by swapping the
 * placeStar sprite.
 */
using lannebex.domain;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndScreenController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the score routine writes its results through this reference, so the end screen
    /// that woke last receives them.
    /// </summary>
    public static EndScreenController Instance;

    public GameObject placeStar;
    public Sprite oneStar, twoStar, theerStar;
    public Text scores;
    public GameObject scoreMessage;
    public int score;

    /// <summary>
    /// Build index of the scene this end screen lives in, captured once in Awake and used as the
    /// key for stars, play counts and item counts.
    /// </summary>
    private int sceneBuildIndex;

    private void Awake()
    {
        Instance = this;
        sceneBuildIndex = SceneManager.GetActiveScene().buildIndex;

        if (AppController.Instance.LastPlayedLevel > AppController.Instance.MaxPlayedLevel)
        {
            AppController.Instance.MaxPlayedLevel = AppController.Instance.LastPlayedLevel;
        }

        // Per-scene counter of how often this end screen was reached: the first time creates it at
        // 1 and each later time adds one, so 3 becomes 4.
        if (!PlayerPrefs.HasKey("FindGame" + sceneBuildIndex))
        {
            PlayerPrefs.SetInt("FindGame" + sceneBuildIndex, 1);
        }
        else
        {
            PlayerPrefs.SetInt("FindGame" + sceneBuildIndex,
                PlayerPrefs.GetInt("FindGame" + sceneBuildIndex) + 1);
        }
    }

    /// <summary>
    /// value is seconds in time mode or points in item mode; the level's ItemScore below decides
    /// which.
    /// </summary>
    public void ScoreAndStarsCalculation(float value)
    {
        string levelName = SceneManager.GetActiveScene().name;
        NortevikUtils.NortevikDebugOut("Score for level " + levelName);

        if(AppController.getLevelParameters(levelName).BaseScore == -1)
        {
            NortevikUtils.NortevikDebugOut("we have no LevelParameters for LevelName = " + levelName);
            Instance.score = 10000;
        }

        float baseScore = AppController.getLevelParameters(levelName).BaseScore;
        float baseTime = AppController.getLevelParameters(levelName).BaseTime;
        float score = 0;

        // Time mode. Example with BaseScore 1000 and BaseTime 60: a 20 s finish gives 1000 * 60 /
        // 20 = 3000 points; 20 is not under 19.8 but is under 30, so it earns two stars.
        if (0 >= AppController.getLevelParameters(levelName).ItemScore)
        {
            //Show in seconds
            float minTimeSpend = 5f;// sec
            // Clamps the time to at least 5 s so a near-zero time cannot inflate the baseTime /
            // levelTimeSpend multiplier; with the numbers above, a 3 s finish counts as 5 s and
            // scores 12000.
            float levelTimeSpend = Mathf.Max(minTimeSpend, value);

            score = (int)baseScore;

            // Only finishes quicker than BaseTime get a bonus; at or past it the score stays at
            // the base and never drops below it.
            if (levelTimeSpend < baseTime)
            {
                score = (int)(score * (baseTime / levelTimeSpend));
            }

            Instance.score = (int)score;
            Instance.scores.text = ((int)score).ToString();

            // Thresholds are fractions of BaseTime: under a third gives three stars, under half
            // gives two, and anything slower gives one.
            if (levelTimeSpend < baseTime * 0.33)
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 3);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.theerStar;
             }
            else if (levelTimeSpend < baseTime * 0.5)
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 2);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.twoStar;
            }
            else
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 1);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.oneStar;
            }
            Instance.CheckAchiv();
        }
        else
        {
            // Item mode. The replay prompt is filled only for the three game types checked here;
            // two of them save their played items before the counts are read, so the counts
            // include this round.
            if ((null != GameLogicFind.Instance) || (GameLogicFindPair.Instance != null) || (GameLogicDifference.Instance != null))
            {
                Text messageText = scoreMessage.GetComponent<Text>();
                messageText.text = LanguageController.Instance.GetString("replay_prompt_msg"); 

                if (null != GameLogicFind.Instance)
                {
                    GameLogicFind.Instance.SavePlayedItemsToPrefs();
                }
                else if (null != GameLogicFindPair.Instance)
                {
                    GameLogicFindPair.Instance.SavePlayedItemsToPrefs();
                }

                int maxItemsCountForCurrentLevel = AppController.GetMaxPlayedItemsCountForLevel(sceneBuildIndex);
                int currentItemsCount = AppController.GetPlayedItemsCountForLevel(sceneBuildIndex);

                // A max count of -1 means no limit is known, so the prompt stays hidden; it is
                // also hidden once every item has been played.
                if ((maxItemsCountForCurrentLevel != -1) && (currentItemsCount != maxItemsCountForCurrentLevel))
                {
                    scoreMessage.SetActive(true);
                    string text = messageText.text;

                    // The localized prompt carries two %d slots filled in order, and each Replace
                    // touches only the first remaining one: with 4 played of 10, the first slot
                    // becomes 4 and the second 10 - 4 = 6.
                    Regex regex = new Regex(Regex.Escape("%d"));
                    string newText = regex.Replace(text, currentItemsCount.ToString(), 1);
                    int number = maxItemsCountForCurrentLevel - currentItemsCount;
                    newText = regex.Replace(newText, number.ToString(), 1);
                    messageText.text = newText;
                }
            }

            // Show in points
            score = value;
            // Truncates the points to a whole number, so 2750.9 becomes 2750, which then does not
            // beat 2.75 times a base of 1000.
            score = (int)score;
            Instance.score = (int)score;
            Instance.scores.text = score.ToString();

            // Star limits are multiples of BaseScore: above 2.75x gives three, above 1.4x gives
            // two, and anything else gives one; with a base of 1000, 3000 points earn three and
            // 1500 earn two.
            if (score > baseScore * 2.75)
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 3);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.theerStar;
            }
            else if (score > baseScore * 1.4)
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 2);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.twoStar;
            }
            else
            {
                AppController.SetStarsForLevel(sceneBuildIndex, 1);
                Instance.placeStar.GetComponent<Image>().sprite = Instance.oneStar;
            }
        }
    }

    public void CheckAchiv()
    {
    }
}
