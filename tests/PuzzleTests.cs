/*
 * Plays the rotating-tile puzzle in scene 4, solving it with hints and scoring it by time. The
 * constructor replaces Level2's entry in the shared static LevelsData and Dispose puts the saved
 * entry back, so other tests see the original. SolveWithHints opens the level and optionally
 * waits. It then spends two hints 30 s apart and checks the win dialog, leaving the clock for each
 * test to read.
 */
using System;
using System.Linq;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PuzzleTests : GameTest, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the entry the
        /// constructor is about to replace.
        /// </summary>
        readonly LevelParameters level2 = AppController.LevelsData["Level2"];

        /// <summary>Level2 with parameters that score it by time.</summary>
        public PuzzleTests()
        {
            AppController.LevelsData["Level2"] = new LevelParameters(1000, 120, 0, 4, 4);
        }

        public new void Dispose()
        {
            AppController.LevelsData["Level2"] = level2;
            base.Dispose();
        }

        static int Rotated()
        {
            // A tile counts as rotated when its z angle is not 0.
            return GameLogicPuzzle.Instance.allActiveItems.Count(t => t.transform.eulerAngles.z != 0f);
        }

        /// <summary>Opens the puzzle after waiting the given time, then solves it one hint at a time.</summary>
        static void SolveWithHints(float thinkingTime)
        {
            OpenScene(4);
            Assert.Equal(GameButtonsPanel.HintsType.puzzle, GameButtonsPanel.Instance.hintsType);
            // In puzzlesRot, 1 marks a tile in place: two of the four start rotated, and all four
            // read 1 once solved.
            Assert.Equal(new[] { 1, 1, 0, 0 }, GameLogicPuzzle.Instance.puzzlesRot);
            Assert.Equal(2, Rotated());
            Host.Wait(thinkingTime);

            // Each hint turns one tile home within 1.6 s, and the 30 s wait between hints lets the
            // cooldown run out.
            for (int left = 1; left >= 0; left--)
            {
                Host.Click("Hint");
                Host.Wait(1.6f);
                Assert.Equal(left, Rotated());
                if (left > 0) Host.Wait(30f);
            }
            Assert.Equal(new[] { 1, 1, 1, 1 }, GameLogicPuzzle.Instance.puzzlesRot);
            Assert.False(Find("EndDialog").activeSelf);
            // The win dialog appears only after a 2 s delay.
            Host.Wait(2f);
            Assert.True(Find("EndDialog").activeSelf);
        }

        [Fact]
        public void HintsTurnTilesHomeAndTheSolvedPuzzleShowsTheWinDialogWithTheTimeScore()
        {
            SolveWithHints(0f);
            // 1.6 + 30 + 1.6 s of play shows as 00:33.
            Assert.Equal("00:33", Find<Text>("Time").text);
            Assert.Equal("3618", Find<Text>("EndDialog/Panel/Score").text);
            Assert.Equal(3, AppController.GetStarsForLevel(4));

            // With every tile home a hint has nothing to turn: it neither fails nor blocks the button.
            Host.Wait(30f);
            // With the cooldown over and no tile left to turn, the hints start no timer and open
            // no upsell dialog.
            Host.Click("Hint");
            Host.Click("Hint");
            Assert.Null(GameObject.Find("Hint/timer"));
            Assert.False(Find("DialogCanvas/Dialog").activeSelf);
        }

        [Fact]
        public void PuzzleSolvedAfterMoreThanAMinuteIsScoredByTheWholeTime()
        {
            SolveWithHints(60f);
            // The 60 s wait plus the same 33.2 s gives 01:33, and only 1 star.
            Assert.Equal("01:33", Find<Text>("Time").text);
            Assert.Equal(1, AppController.GetStarsForLevel(4));
        }
    }
}
