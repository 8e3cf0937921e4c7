using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class KeyLevelTests : GameTest
    {
        static void KeyLevel()
        {
            LevelParts parts = Scenes.LevelFrame();
            GameLogicFind logic = Scenes.FindLogic(parts);
            Object.Destroy(parts.GameController.GetComponent<EndGame>());
            foreach (string name in new[] { "Umbrella", "Lantern" })
            {
                GameObject item = Scenes.Item(parts, name, name, -300f + 200f * logic.allActiveItems.Count, 100f);
                logic.allActiveItems.Add(item);
                logic.firstElements.Add(item);
            }

            GameObject lockObject = Ui.Picture("Lock", parts.Items, Ui.Sprite("Locked"), 300f, -100f).gameObject;
            lockObject.AddComponent<KeyElController>();
            GameObject key = Scenes.Item(parts, "Key", "Key", -400f, -100f);
            key.tag = "key";
            TransNeedEl drag = key.AddComponent<TransNeedEl>();
            drag.enabled = false;
            drag.locks = lockObject.transform;
            drag.locku = Ui.Sprite("Unlocked");
            logic.allActiveItems.Add(key);
            logic.needItems.Add(key);
            logic.panelUIPoint.Add(Ui.Node("KeySlot", parts.GuiPanel, 450f, 0f, 64f, 64f));

            TransitionNext next = parts.GameController.AddComponent<TransitionNext>();
            next.enabled = false;
            next.hand = Ui.Node("Hand", parts.GuiPanel, active: false);
            next.button = Ui.Node("NextButton", parts.GuiPanel, active: false);
            next.findText = parts.TextPanel;
        }

        static void Drag(GameObject key, Vector3 to)
        {
            Host.Press(key);
            Host.MovePointer(to);
            Host.Release();
        }

        [Fact]
        public void KeyFoundLastOpensTheLockAfterADragAndGoesBackWhenDroppedElsewhere()
        {
            OpenLevel("Level6", KeyLevel);

            GameLogicFind logic = GameLogicFind.Instance;
            GameObject key = Find("Key");
            Vector3 slot = Find("KeySlot").transform.position;
            Host.Click(key);
            Host.Wait(2f);
            Assert.True(key.activeSelf);
            Assert.Equal(slot, key.transform.position);
            Assert.False(key.GetComponent<TransNeedEl>().enabled);

            while (logic.activeItems.Count > 0) Host.Click(logic.activeItems[0]);
            Host.Step();
            Assert.True(key.GetComponent<TransNeedEl>().enabled);

            Drag(key, new Vector3(200f, 500f, 0f));
            Assert.NotEqual(slot, key.transform.position);
            Host.Wait(2f);
            Assert.Equal(slot, key.transform.position);

            GameObject lockObject = Find("Lock");
            Host.Press(key);
            Host.MovePointer(lockObject.transform.position);
            lockObject.GetComponent<KeyElController>().ElmenentEnter();
            Host.Release();
            Host.Step();
            Assert.True(key == null);
            Assert.Equal("Unlocked", lockObject.GetComponent<Image>().sprite.name);
            Assert.True(Find("GameController").GetComponent<TransitionNext>().enabled);
            Assert.True(logic.isEndGame);
            Assert.True(Find("NextButton").activeSelf);
            Assert.False(Find("EndDialog").activeSelf);
        }
    }
}
