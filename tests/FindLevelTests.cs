/*
 * Plays the hidden-object levels through the Host driver. The cases cover the path from the load
 * screen into Level0, scoring with a multiplier, the word panel, miss penalties with the black
 * overlay, and the end dialog's message, stars and buttons. They also check which items a visit
 * picks based on the played items saved per level, the word panel layout on phone and tablet
 * screens, and the star cut-offs in points and in seconds. Chosen, Words and WordText read
 * GameLogicFind and the TextPanel directly to compare what the scene shows.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using lannebex.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FindLevelTests : GameTest
    {
        static TaskObjectScript[] Words()
        {
            return Find("TextPanel").GetComponentsInChildren<TaskObjectScript>();
        }

        static string WordText(string item)
        {
            TaskObjectScript word = Words().FirstOrDefault(w => w.ItemName == item);
            // Null once no word is listed for the item, for example after every copy of it was
            // found.
            return word == null ? null : word.TextScript.text;
        }

        /// <summary>Sprite names of the items this visit plays, found or not yet listed.</summary>
        static string[] Chosen()
        {
            GameLogicFind logic = GameLogicFind.Instance;
            // Distinct works on objects, so one object in both lists counts once, while two coin
            // objects still give "Coin" twice.
            return logic.activeItems.Concat(logic.selectedItems).Distinct().Select(GUIHelper.GetSpriteName).OrderBy(n => n).ToArray();
        }

        static void MissTaps()
        {
            // Six misses trigger the black overlay and a 2000-point loss, as the first case shows.
            for (int i = 0; i < 6; i++) Host.Tap(640f, 400f);
        }

        static void FinishLevel()
        {
            GameLogicFind logic = GameLogicFind.Instance;
            while (logic.activeItems.Count > 0) Host.Click(logic.activeItems[0]);
            Host.Wait(3.5f);
            Assert.True(Find("EndDialog").activeSelf);
        }

        [Fact]
        public void LevelFromTheLoadScreenScoresPicksPunishesMissesAndEnds()
        {
            StartGame();
            Host.Wait(6.5f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            Host.Wait(2f);
            Host.Tap(640f, 360f);
            Host.Wait(0.5f);
            Assert.Equal("Level0", Host.ActiveScene);

            GameLogicFind logic = GameLogicFind.Instance;
            Assert.Equal(new[] { "Coin", "Lantern", "Teapot", "Umbrella" }, Words().Select(w => w.ItemName).OrderBy(n => n));
            // Two coins share one word with a count: "Coin x2" drops to "Coin" after the first
            // find, and the word disappears after the second.
            Assert.Equal("Coin x2", WordText("Coin"));

            List<GameObject> coins = logic.activeItems.Where(i => i.name == "Coin").ToList();
            Host.Click(coins[0]);
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Assert.Equal("x2", Find<Text>("Multi").text);
            Assert.False(coins[0].activeSelf);
            Assert.Equal("Coin", WordText("Coin"));
            Host.Click(coins[1]);
            // The second coin scores at multiplier 2: 1000 + 2000 = 3000.
            Assert.Equal(3000, AppController.Instance.ScoreValue);
            Assert.Null(WordText("Coin"));

            MissTaps();
            Assert.True(logic.black.activeSelf);
            // The penalty takes 2000 (3000 → 1000), and the overlay clears after 3.5 s.
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Host.Wait(3.5f);
            Assert.False(logic.black.activeSelf);
            MissTaps();
            // A second penalty would go below zero; the score stops at 0.
            Assert.Equal(0, AppController.Instance.ScoreValue);
            Host.Wait(3.5f);

            // The list is copied because each click removes the item from activeItems.
            foreach (GameObject item in logic.activeItems.ToList()) Host.Click(item);
            Assert.Equal(6000, AppController.Instance.ScoreValue);
            Assert.Empty(Words());
            Host.Wait(3.5f);
            Assert.True(Find("EndDialog").activeSelf);
            Assert.Equal("6000", Find<Text>("EndDialog/Panel/Score").text);
            Assert.Equal("OneStar", Find<Image>("EndDialog/Panel/Stars").sprite.name);
        }

        [Fact]
        public void EndDialogTellsWhatIsLeftSavesPlayedItemsAndItsButtonsMoveOn()
        {
            OpenScene(2);
            FinishLevel();
            Text message = Find<Text>("EndDialog/Panel/ScoreMessage");
            Assert.True(message.gameObject.activeSelf);
            // Scene 2 holds 12 items: the first visit plays 5 and leaves 7, and the second plays 5
            // more and leaves 2.
            Assert.Equal("You have found 5 items here. 7 more are still hidden: play again to find them!", message.text);
            Assert.Equal(1, AppController.GetStarsForLevel(2));
            // The saved list ends with a comma, as in "Umbrella,Lantern,", so empty entries are
            // dropped before comparing.
            Assert.Equal(new[] { "Coin", "Coin-copy", "Lantern", "Teapot", "Umbrella" },
                PlayerPrefs.GetString("PlayedItems_2").Split(',', System.StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));

            Host.Click("Menu");
            Host.Wait(1f);
            Assert.Equal("MainMenu", Host.ActiveScene);
            Host.Click("Level0Button");
            Host.Wait(1f);
            Assert.Equal("Level0", Host.ActiveScene);
            Assert.Equal(Scenes.SecondSet.OrderBy(n => n), Chosen());
            FinishLevel();
            Assert.Equal("You have found 10 items here. 2 more are still hidden: play again to find them!", Find<Text>("EndDialog/Panel/ScoreMessage").text);

            Host.Click("Replay");
            Host.Wait(1f);
            Assert.Equal("Level0", Host.ActiveScene);
            // The replay plays 10 items, including the two still unplayed, Violin and Hammer; once
            // every item has been seen, the message is hidden.
            Assert.Equal(10, GameLogicFind.Instance.selectedItemsCount);
            Assert.Contains("Violin", Chosen());
            Assert.Contains("Hammer", Chosen());
            FinishLevel();
            Assert.False(Find("EndDialog/Panel/ScoreMessage").activeSelf);

            Host.Click("Next");
            Host.Wait(1f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
        }

        [Fact]
        public void TwoGroupsOfLookalikesListedInOneFillStayFindable()
        {
            // FirstSet is shared, so it is restored in finally for the other cases. Umbrella twice
            // gives two lookalike groups, both listed with x2, and five active items.
            Scenes.FirstSet[1] = "Umbrella";
            try
            {
                OpenScene(2);
                Assert.Equal("Umbrella x2", WordText("Umbrella"));
                Assert.Equal("Coin x2", WordText("Coin"));
                Assert.Equal(5, GameLogicFind.Instance.activeItems.Count);
                Assert.All(GameLogicFind.Instance.activeItems, item => Assert.True(item.activeSelf));
                FinishLevel();
            }
            finally
            {
                Scenes.FirstSet[1] = "Lantern";
            }
        }

        [Fact]
        public void LaterVisitTakesUnplayedItemsWhenThereAreEnough()
        {
            // A visit count of 2 marks a later visit; the ten items picked leave out the played
            // Umbrella and Lantern and include both coins.
            PlayerPrefs.SetInt("FindGame2", 2);
            PlayerPrefs.SetString("PlayedItems_2", "Umbrella,Lantern,");
            OpenScene(2);
            Assert.Equal(new[] { "Anchor", "Bottle", "Candle", "Coin", "Coin", "Compass", "Feather", "Hammer", "Teapot", "Violin" }, Chosen());
        }

        [Fact]
        public void WordPanelUsesOneLineOnAPhoneAndTwoOnATablet()
        {
            OpenScene(7);
            float[] phone = Words().Select(w => w.transform.localPosition.y).ToArray();
            Assert.Equal(2, phone.Length);
            Assert.Equal(phone[0], phone[1]);
            Assert.Equal(2, GameLogicFind.Instance.activeItems.Count);
            Assert.Empty(Host.Errors);

            // Errors from the phone run are checked before Reset drops them; dpi 160 then counts
            // as a tablet.
            Host.Reset();
            Host.Echo = false;
            Screen.dpi = 160f;
            OpenScene(7);
            float[] tablet = Words().Select(w => w.transform.localPosition.y).ToArray();
            Assert.Equal(6, tablet.Length);
            Assert.Equal(6, GameLogicFind.Instance.activeItems.Count);
            // Six words in two rows of three, the second row lower.
            Assert.Equal(2, tablet.Distinct().Count());
            Assert.All(tablet.Skip(3), y => Assert.True(y < tablet[0]));
            Assert.All(tablet.Take(3), y => Assert.Equal(tablet[0], y));
        }

        /// <summary>
        /// Loads the scene without the splash, shows the end dialog by hand, and feeds each value
        /// to the score calculation, reading back the stars saved for that scene.
        /// </summary>
        static int[] Stars(int scene, params float[] values)
        {
            SceneManager.LoadScene(scene);
            Host.Step();
            Host.Step();
            Find("EndDialog").SetActive(true);
            return values.Select(v =>
            {
                EndScreenController.Instance.ScoreAndStarsCalculation(v);
                return AppController.GetStarsForLevel(scene);
            }).ToArray();
        }

        [Fact]
        public void StarCutOffsInPointsAndInSecondsMode()
        {
            LevelParameters level2 = AppController.LevelsData["Level2"];
            AppController.LevelsData["Level2"] = new LevelParameters(1000, 120, 0, 10, 10);
            try
            {
                OpenScene(2);
                // Points mode: 19600 gives 1 star, 19601 gives 2, 38500 gives 2 and 38501 gives 3,
                // so the cut-offs sit just above 19600 and 38500.
                Assert.Equal(new[] { 1, 2, 2, 3 }, Stars(2, 19600f, 19601f, 38500f, 38501f));
                // In seconds mode, fewer seconds earn more stars: 60 gives 1, 59.5 gives 2, 40
                // gives 2 and 39.5 gives 3.
                Assert.Equal(new[] { 1, 2, 2, 3 }, Stars(4, 60f, 59.5f, 40f, 39.5f));
                // In seconds mode the dialog shows a score converted from the time: 39.5 s shows
                // 3037, and 1 s shows 24000.
                Assert.Equal("3037", Find<Text>("EndDialog/Panel/Score").text);
                EndScreenController.Instance.ScoreAndStarsCalculation(1f);
                Assert.Equal("24000", Find<Text>("EndDialog/Panel/Score").text);
            }
            finally
            {
                AppController.LevelsData["Level2"] = level2;
            }
        }
    }
}
