/*
 * Opens the shop from scene 2 after two hints and a photo hint, then checks that Escape turns off
 * the Umbrella word's button and highlight at once and hides the shop within a second.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BackButtonTests : GameTest
    {
        [Fact]
        public void BackKeyClosesTheShopAndTheWordHighlighting()
        {
            OpenScene(2);
            Host.Click("Hint");
            Host.Click("Hint");
            Host.Click("ButtonOk");
            Host.Wait(1f);
            Host.Click("PhotoHint");
            GameObject shop = Find("DialogCanvas/Shop");
            Assert.True(shop.activeSelf);
            Assert.True(Find<Button>("TextPanel/Umbrella/Button").interactable);

            // The button and highlight change in the same step as the key; the shop only closes
            // after the wait.
            Host.Key(KeyCode.Escape);
            Assert.False(Find<Button>("TextPanel/Umbrella/Button").interactable);
            Assert.False(Find<Image>("TextPanel/Umbrella/Highlight").enabled);
            Host.Wait(1f);
            Assert.False(shop.activeSelf);
        }
    }
}
