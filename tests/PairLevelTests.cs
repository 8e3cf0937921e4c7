using System.Collections.Generic;
using System.Linq;
using Example;
using lannebex.domain;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PairLevelTests : GameTest
    {
        static void PairLevel()
        {
            LevelParts parts = Scenes.LevelFrame();
            GameLogicFindPair logic = parts.GameController.AddComponent<GameLogicFindPair>();
            logic.initOnStart = true;
            logic.score = parts.Score;
            logic.multi = parts.Multi;
            logic.timerBar = parts.TimerBar;
            logic.scope = parts.Scope;
            logic.TextPanel = parts.TextPanel;
            logic.black = parts.Black;
            logic.canvas = parts.LevelCanvas;
            parts.GameController.AddComponent<EndGameControllerSherlock>();
            parts.GameController.AddComponent<EndGame>().dialog = parts.EndDialog;
            string[] names = { "Key", "Key", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup", "Cup" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject card = Scenes.Item(parts, names[i], i % 2 == 0 ? names[i] : names[i] + "-copy", -550f + 100f * i, 100f);
                logic.allActiveItems.Add(card);
                logic.firstElements.Add(card);
            }
        }

        static string WordText(string item)
        {
            TaskObjectScript word = Find("TextPanel").GetComponentsInChildren<TaskObjectScript>().FirstOrDefault(w => w.ItemName == item);
            return word == null ? null : word.TextScript.text;
        }

        [Fact]
        public void PairsOfCardsScoreOnceCountDownAndEndTheLevel()
        {
            OpenLevel("Level3", PairLevel);

            GameLogicFindPair logic = GameLogicFindPair.Instance;
            Assert.Equal("5 pairs of Cup", WordText("Cup"));
            Assert.Equal("1 pairs of Key", WordText("Key"));
            List<GameObject> cups = logic.activeItems.Where(c => c.name == "Cup").ToList();
            List<GameObject> keys = logic.activeItems.Where(c => c.name == "Key").ToList();

            Host.Click(cups[0]);
            Assert.Same(cups[0], logic.newItem);
            Host.Click(keys[0]);
            Assert.Same(keys[0], logic.newItem);
            Assert.Same(cups[0], logic.oldItem);
            Assert.Equal(0, AppController.Instance.ScoreValue);
            Host.Click(keys[1]);
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Assert.False(keys[0].activeSelf || keys[1].activeSelf);
            Assert.Null(logic.newItem);
            Assert.Null(WordText("Key"));

            Host.Click(cups[0]);
            Host.Click(cups[0]);
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Host.Click(cups[1]);
            Assert.Equal(3000, AppController.Instance.ScoreValue);
            Assert.Equal("4 pairs of Cup", WordText("Cup"));

            foreach (GameObject cup in cups.Skip(2)) Host.Click(cup);
            Assert.Empty(logic.activeItems);
            Host.Wait(3.5f);
            Assert.True(Find("EndDialog").activeSelf);
        }
    }
}
