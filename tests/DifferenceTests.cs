using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DifferenceTests : GameTest
    {
        static readonly string[] Differences = { "Vase", "Clock", "Bird" };

        /// <summary>A spot-the-difference level: two scrolled pictures with the same tiles on each side.</summary>
        static void DifferenceLevel()
        {
            LevelParts parts = Scenes.LevelFrame();
            ScrollToFinger follow = parts.GameController.AddComponent<ScrollToFinger>();
            GameLogicDifference logic = parts.GameController.AddComponent<GameLogicDifference>();
            logic.selectedElementsLeft = Side("Left", follow, "PickDiffLeft", out follow.levelLeft);
            logic.selectedElementsRight = Side("Right", follow, "PickDiffRight", out follow.levelRight);
            logic.cycle = Host.Prefab("Circle", root => root.AddComponent<Image>());
            logic.dialogWin = parts.EndDialog;
            DifferenceTimer timer = parts.GameController.AddComponent<DifferenceTimer>();
            timer.score = parts.Score;
            timer.multi = parts.Multi;
            timer.timerBar = parts.TimerBar;
        }

        static List<GameObject> Side(string side, ScrollToFinger follow, string pick, out ScrollRect view)
        {
            GameObject canvas = Ui.Canvas("LevelCanvas" + side);
            GameObject scroll = Ui.Node("View", canvas, side == "Left" ? -320f : 320f, 60f, 620f, 560f);
            view = scroll.AddComponent<ScrollRect>();
            scroll.AddComponent<MouseOverControl>();
            view.onValueChanged.AddPersistentListener(follow, "ScrollFinger" + side);
            GameObject picture = Ui.Node("Picture", scroll, 0f, 0f, 900f, 700f);
            view.content = (RectTransform)picture.transform;
            picture.AddComponent<Image>();
            List<GameObject> tiles = new List<GameObject>();
            for (int i = 0; i < Differences.Length; i++)
            {
                GameObject tile = Ui.Node(Differences[i], picture, -300f + 300f * i, 100f * i, 40f, 40f);
                RectTransform rt = (RectTransform)tile.transform;
                rt.anchorMin = rt.anchorMax = new Vector2(0.2f + 0.3f * i, 0.7f - 0.2f * i);
                tile.AddComponent<Image>();
                PickDifferenceItem item = tile.AddComponent<PickDifferenceItem>();
                item.popUpScorePrefab = Host.Prefab("ScorePopup", root => root.AddComponent<Text>());
                tile.AddComponent<Button>().onClick.AddPersistentListener(item, pick);
                tiles.Add(tile);
            }
            return tiles;
        }

        static void OpenDifferenceLevel()
        {
            OpenLevel("Level1", DifferenceLevel);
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
            Assert.False(Find<Button>("LevelCanvasRight/View/Picture/Vase").interactable);

            Host.Click(Find("LevelCanvasRight/View/Picture/Clock"));
            Assert.Equal("3000", Find<Text>("ScoreHolder/Score").text);
            Assert.Equal("x3", Find<Text>("ScoreHolder/Multi").text);
            Transform gui = Find("GuiPanel").transform;
            Assert.Equal("+2000", gui.GetChild(gui.childCount - 1).GetComponent<Text>().text);
            Assert.Equal(1, GameLogicDifference.Instance.countDiff);

            Host.Click("Hint");
            Assert.Equal("6000", Find<Text>("ScoreHolder/Score").text);
            Host.Wait(1.2f);
            ScrollRect left = Find<ScrollRect>("LevelCanvasLeft/View"), right = Find<ScrollRect>("LevelCanvasRight/View");
            Assert.True(left.normalizedPosition.x > 0.7f, "the hint scrolls to the last difference");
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
            Host.Wait(5.2f);
            Assert.Equal(string.Empty, multi.text);
            Host.Click(Find("LevelCanvasRight/View/Picture/Clock"));
            Assert.Equal("2000", score.text);

            for (int i = 0; i < 5; i++) Host.Tap(640f, 400f);
            Host.Wait(16f);
            for (int i = 0; i < 5; i++) Host.Tap(640f, 400f);
            Host.Click(Find("LevelCanvasLeft/View/Picture/Vase"));
            Host.Tap(640f, 100f);
            Assert.Equal("2000", score.text);
            Assert.Equal(0, Find<AudioSource>("Audio/Penalty").playCount);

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
            Assert.Equal(Vector2.zero, right.normalizedPosition);

            Host.BeginDrag(leftView);
            left.normalizedPosition = new Vector2(0.3f, 0.8f);
            Assert.Equal(new Vector2(0.3f, 0.8f), right.normalizedPosition);

            Host.EndDrag(leftView);
            left.normalizedPosition = new Vector2(0.9f, 0.1f);
            Assert.Equal(new Vector2(0.3f, 0.8f), right.normalizedPosition);
        }
    }
}
