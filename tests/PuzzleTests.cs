using System;
using System.Linq;
using Example;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest, IDisposable
    {
        public PuzzleTests()
        {
            AppController.LevelsData["PuzzleLevel"] = new LevelParameters(1000, 120, 0, 4, 4);
        }

        public new void Dispose()
        {
            AppController.LevelsData.Remove("PuzzleLevel");
            base.Dispose();
        }

        static void PuzzleLevel()
        {
            LevelParts parts = Scenes.LevelFrame();
            GameLogicPuzzle logic = parts.GameController.AddComponent<GameLogicPuzzle>();
            for (int i = 1; i <= 4; i++)
            {
                GameObject tile = Ui.Picture(i.ToString(), parts.Items, Ui.Sprite("Tile" + i), -150f + 100f * i, 0f).gameObject;
                tile.AddComponent<CanvasGroup>();
                logic.allActiveItems.Add(tile);
            }
            logic.items = parts.Items;
            logic.dialogWin = parts.EndDialog;
            logic.findText = parts.TextPanel.GetComponent<Text>();
            logic.scope = parts.Scope;
            Ui.Set(logic, "time", Ui.Label("Time", Ui.Node("TimeHolder", parts.GuiPanel, -300f, 0f), "00:00"));
        }

        static int Rotated()
        {
            return GameLogicPuzzle.Instance.allActiveItems.Count(t => t.transform.eulerAngles.z != 0f);
        }

        /// <summary>Opens the puzzle after waiting the given time, then solves it one hint at a time.</summary>
        static void SolveWithHints(float thinkingTime)
        {
            OpenLevel("PuzzleLevel", PuzzleLevel);
            Assert.Equal(GameButtonsPanel.HintsType.puzzle, GameButtonsPanel.Instance.hintsType);
            Assert.Equal(new[] { 1, 1, 0, 0 }, GameLogicPuzzle.Instance.puzzlesRot);
            Assert.Equal(2, Rotated());
            Host.Wait(thinkingTime);

            for (int left = 1; left >= 0; left--)
            {
                Host.Click("Hint");
                Host.Wait(1.6f);
                Assert.Equal(left, Rotated());
                if (left > 0) Host.Wait(30f);
            }
            Assert.Equal(new[] { 1, 1, 1, 1 }, GameLogicPuzzle.Instance.puzzlesRot);
            Assert.False(Find("EndDialog").activeSelf);
            Host.Wait(2f);
            Assert.True(Find("EndDialog").activeSelf);
        }

        [Fact]
        public void HintsTurnTilesHomeAndTheSolvedPuzzleShowsTheWinDialogWithTheTimeScore()
        {
            SolveWithHints(0f);
            Assert.Equal("00:33", Find<Text>("Time").text);
            Assert.Equal("3618", Find<Text>("EndDialog/Panel/Score").text);
            Assert.Equal(3, AppController.GetStarsForLevel(2));
        }

        [Fact]
        public void PuzzleSolvedAfterMoreThanAMinuteIsScoredByTheWholeTime()
        {
            SolveWithHints(60f);
            Assert.Equal("01:33", Find<Text>("Time").text);
            Assert.Equal(1, AppController.GetStarsForLevel(2));
        }
    }
}
