/*
 * Plays the key level in scene 6. A click sends the key to its slot with dragging off, and
 * dragging turns on only once every other item is found. A key dropped elsewhere returns to the
 * slot, while a drop on the lock uses up the key, unlocks it and ends the level. NextButton then
 * leads to the load screen for level 7.
 */
using UnityEngine;
using UnityEngine.UI;
using lannebex.domain;
using Xunit;

namespace Tests
{
    public class KeyLevelTests : GameTest
    {
        /// <summary>
        /// A drag here is a press on the object, a single pointer move to the target, then a
        /// release.
        /// </summary>
        static void Drag(GameObject key, Vector3 to)
        {
            Host.Press(key);
            Host.MovePointer(to);
            Host.Release();
        }

        [Fact]
        public void KeyFoundLastOpensTheLockAfterADragAndGoesBackWhenDroppedElsewhere()
        {
            OpenScene(6);

            GameLogicFind logic = GameLogicFind.Instance;
            GameObject key = Find("Key");
            Vector3 slot = Find("KeySlot").transform.position;
            Host.Click(key);
            Host.Wait(2f);
            Assert.True(key.activeSelf);
            Assert.Equal(slot, key.transform.position);
            // Before the other items are found, TransNeedEl stays disabled, so the key cannot be
            // dragged yet.
            Assert.False(key.GetComponent<TransNeedEl>().enabled);

            while (logic.activeItems.Count > 0) Host.Click(logic.activeItems[0]);
            // The drag component is turned on only after one more frame.
            Host.Step();
            Assert.True(key.GetComponent<TransNeedEl>().enabled);

            Drag(key, new Vector3(200f, 500f, 0f));
            Assert.NotEqual(slot, key.transform.position);
            Host.Wait(2f);
            // Within 2 s the key is back in its slot.
            Assert.Equal(slot, key.transform.position);
            Assert.False(Find("NextButton").activeSelf);

            GameObject lockObject = Find("Lock");
            Drag(key, lockObject.transform.position);
            Host.Step();
            // Unity's equality reports a destroyed object as null, which is how the test checks
            // that the key was used up.
            Assert.True(key == null);
            Assert.Equal("Unlocked", lockObject.GetComponent<Image>().sprite.name);
            Assert.True(logic.isEndGame);
            Assert.True(Find("NextButton").activeSelf);
            Host.Wait(1f);
            Assert.True(Find("EndDialog").activeSelf);
            Assert.NotNull(Find<Image>("EndDialog/Panel/Stars").sprite);

            Host.Click("NextButton");
            Host.Wait(1f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            // Finishing scene 6 sets LevelToLoad to 7.
            Assert.Equal(7, AppController.Instance.LevelToLoad);
        }
    }
}
