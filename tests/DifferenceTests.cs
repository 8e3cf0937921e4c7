/*
 * Plays the spot-the-difference level (scene 5). A difference clicked on either picture marks both
 * sides and scores with a rising multiplier. A hint completes the last pair and scrolls to it.
 * Miss taps are punished only on the sixth within a window, and the right view copies the left
 * only while the left is dragged.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DifferenceTests : GameTest
    {
        static void OpenDifferenceLevel()
        {
            OpenScene(5);
        }

        [Fact]
        public void PairsFromEitherSideScoreWithCirclesAndAHintFindsTheLastOne()
        {
            OpenDifferenceLevel();
            Assert.Equal(GameButtonsPanel.HintsType.difference, GameButtonsPanel.Instance.hintsType);

            Host.Click(Find("LevelCanvasLeft/View/Picture/Vase"));
            Assert.Equal("1000", Find<Text>("ScoreHolder/Score").text);
            Assert.Equal("x2", Find<Text>("ScoreHolder/Multi").text);
            Assert.NotNull(Find("LevelCanvasLeft/View/Picture/Circle(Clone)"));
            Assert.NotNull(Find("LevelCanvasRight/View/Picture/Circle(Clone)"));
            // The right twin of a found difference stops taking clicks, so one pair cannot score
            // twice.
            Assert.False(Find<Button>("LevelCanvasRight/View/Picture/Vase").interactable);

            Host.Click(Find("LevelCanvasRight/View/Picture/Clock"));
            // The second find within the window scores 1000 × 2 = 2000, giving 3000; the newest
            // child of GuiPanel is the floating "+2000".
            Assert.Equal("3000", Find<Text>("ScoreHolder/Score").text);
            Assert.Equal("x3", Find<Text>("ScoreHolder/Multi").text);
            Transform gui = Find("GuiPanel").transform;
            Assert.Equal("+2000", gui.GetChild(gui.childCount - 1).GetComponent<Text>().text);
            Assert.Equal(1, GameLogicDifference.Instance.countDiff);

            Host.Click("Hint");
            // The hint finds the last pair at multiplier 3: 3000 + 3000 = 6000.
            Assert.Equal("6000", Find<Text>("ScoreHolder/Score").text);
            Host.Wait(1.2f);
            ScrollRect left = Find<ScrollRect>("LevelCanvasLeft/View"), right = Find<ScrollRect>("LevelCanvasRight/View");
            Assert.True(left.normalizedPosition.x > 0.7f, "the hint scrolls to the last difference");
            // Both views end at the same position because the hint scrolls them together.
            Assert.Equal(left.normalizedPosition, right.normalizedPosition);

            Host.Wait(2f);
            Assert.True(Find("EndDialog").activeSelf);
            Assert.Equal("6000", Find<Text>("EndDialog/Panel/Score").text);
            Assert.Equal("OneStar", Find<Image>("EndDialog/Panel/Stars").sprite.name);
        }

        [Fact]
        public void MissTapsCostPointsOnlySixWithinFifteenSecondsAndTheScoreWindowResetsTheMultiplier()
        {
            OpenDifferenceLevel();
            Text score = Find<Text>("ScoreHolder/Score"), multi = Find<Text>("ScoreHolder/Multi");
            Host.Click(Find("LevelCanvasLeft/View/Picture/Vase"));
            // After 5.2 s the multiplier text is empty, so the clock scores only 1000, for 2000 in
            // all.
            Host.Wait(5.2f);
            Assert.Equal(string.Empty, multi.text);
            Host.Click(Find("LevelCanvasRight/View/Picture/Clock"));
            Assert.Equal("2000", score.text);

            for (int i = 0; i < 5; i++) Host.Tap(640f, 400f);
            // The 16 s wait takes the first five misses out of the 15 s window, so the next five
            // count from zero; the tap at height 100 is not counted as a miss.
            Host.Wait(16f);
            for (int i = 0; i < 5; i++) Host.Tap(640f, 400f);
            Host.Click(Find("LevelCanvasLeft/View/Picture/Vase"));
            Host.Tap(640f, 100f);
            Assert.Equal("2000", score.text);
            Assert.Equal(0, Find<AudioSource>("Audio/Penalty").playCount);

            // This sixth miss within the window costs 2000 (2000 → 0) and plays the penalty sound
            // once.
            Host.Tap(640f, 400f);
            Assert.Equal("0", score.text);
            Assert.Equal(1, Find<AudioSource>("Audio/Penalty").playCount);
        }

        [Fact]
        public void TheRightViewFollowsTheLeftOnlyWhileTheLeftIsDragged()
        {
            OpenDifferenceLevel();
            GameObject leftView = Find("LevelCanvasLeft/View");
            ScrollRect left = leftView.GetComponent<ScrollRect>(), right = Find<ScrollRect>("LevelCanvasRight/View");

            left.normalizedPosition = new Vector2(0.4f, 0.6f);
            // Setting the left position in code does not move the right view, which stays at zero.
            Assert.Equal(Vector2.zero, right.normalizedPosition);

            // A drag of (-56, 14) from (0.4, 0.6) gives (0.6, 0.5). In x that means 56 / range =
            // 0.2, so the content is 280 wider than the view; in y, 14 / range = 0.1, so it is 140
            // taller.
            Host.Swipe(leftView, new Vector2(-56f, 14f));
            Assert.Equal(0.6f, left.normalizedPosition.x, 3);
            Assert.Equal(0.5f, left.normalizedPosition.y, 3);
            Assert.Equal(left.normalizedPosition, right.normalizedPosition);

            // Not a drag, so the right view keeps the 0.6 it copied during the swipe.
            left.normalizedPosition = new Vector2(0.9f, 0.1f);
            Assert.Equal(0.6f, right.normalizedPosition.x, 3);
        }
    }
}
