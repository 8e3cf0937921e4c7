/*
 * Plays the pair level in scene 3. Word texts count the pairs left, and clicks move through
 * newItem and oldItem. A matching pair scores, hides both cards and counts down its word. Clicking
 * the same card twice does not count as a pair. Clearing every card ends the level. A second test
 * keeps the level from dealing on start and checks that it does not end before its cards are
 * dealt.
 */
using System.Collections.Generic;
using System.Linq;
using lannebex.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class PairLevelTests : GameTest
    {
        static string WordText(string item)
        {
            // Returns null once the word for that item has left the panel.
            TaskObjectScript word = Find("TextPanel").GetComponentsInChildren<TaskObjectScript>().FirstOrDefault(w => w.ItemName == item);
            return word == null ? null : word.TextScript.text;
        }

        [Fact]
        public void PairsOfCardsScoreOnceCountDownAndEndTheLevel()
        {
            OpenScene(3);

            GameLogicFindPair logic = GameLogicFindPair.Instance;
            Assert.Equal("5 pairs of Cup", WordText("Cup"));
            Assert.Equal("1 pairs of Key", WordText("Key"));
            List<GameObject> cups = logic.activeItems.Where(c => c.name == "Cup").ToList();
            List<GameObject> keys = logic.activeItems.Where(c => c.name == "Key").ToList();

            Host.Click(cups[0]);
            Assert.Same(cups[0], logic.newItem);
            Host.Click(keys[0]);
            // A card of another kind moves the earlier card to oldItem and scores nothing.
            Assert.Same(keys[0], logic.newItem);
            Assert.Same(cups[0], logic.oldItem);
            Assert.Equal(0, AppController.Instance.ScoreValue);
            // The matching key scores 1000, hides both keys, clears newItem and removes the Key
            // word.
            Host.Click(keys[1]);
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Assert.False(keys[0].activeSelf || keys[1].activeSelf);
            Assert.Null(logic.newItem);
            Assert.Null(WordText("Key"));

            Host.Click(cups[0]);
            // The same card clicked twice is not a pair, so the score stays at 1000.
            Host.Click(cups[0]);
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Host.Click(cups[1]);
            // This pair adds 2000, taking the score from 1000 to 3000.
            Assert.Equal(3000, AppController.Instance.ScoreValue);
            Assert.Equal("4 pairs of Cup", WordText("Cup"));

            // Of the ten cups, the eight left are clicked in list order and must pair up with each
            // other.
            foreach (GameObject cup in cups.Skip(2)) Host.Click(cup);
            Assert.Empty(logic.activeItems);
            Host.Wait(3.5f);
            Assert.True(Find("EndDialog").activeSelf);
        }

        [Fact]
        public void PairLevelLeftToStartLaterDoesNotEndBeforeItsCardsAreDealt()
        {
            // The handler stays registered for the whole test and turns off initOnStart on the
            // pair logic of each loaded scene.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                GameLogicFindPair logic = Object.FindObjectOfType<GameLogicFindPair>();
                if (logic != null) logic.initOnStart = false;
            };
            OpenScene(3);
            Host.Wait(1f);
            // With no cards dealt, the empty item list must not be read as a finished level.
            Assert.False(GameLogicFindPair.Instance.isEndGame);
            Assert.False(Find("EndDialog").activeSelf);

            // Dealing by hand fills the panel as a normal start would.
            GameLogicFindPair.Instance.InitGameLogicFind();
            Assert.Equal("5 pairs of Cup", WordText("Cup"));
        }
    }
}
