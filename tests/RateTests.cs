/*
 * Checks the rate prompt. It opens after the fifth level played. Rate opens the store page and
 * sets PlayerRatedGame to 1. The dialog closes after that and does not return over five more
 * plays.
 */
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RateTests : GameTest
    {
        static bool RateDialogOpen()
        {
            GameObject dialog = GameObject.Find("RateDialog");
            // GameObject.Find sees only active objects, so a missing or hidden dialog both read as
            // closed.
            return dialog != null && dialog.activeInHierarchy;
        }

        /// <summary>Back to the map and into Level0 again: one more played level.</summary>
        static void PlayAgain()
        {
            Host.Click("MapInGame");
            Host.Wait(0.2f);
            Host.Click("Level0Button");
            Host.Wait(0.2f);
            Assert.Equal("Level0", Host.ActiveScene);
        }

        [Fact]
        public void RateDialogOpensAfterFiveLevelsAndRateOpensTheStoreAndStopsIt()
        {
            OpenScene(2);
            // Opening the scene counts as the first play, and each PlayAgain adds one, so the loop
            // ends at five plays.
            for (int played = 1; played < 5; played++)
            {
                Assert.False(RateDialogOpen());
                PlayAgain();
            }
            Assert.True(RateDialogOpen());
            Assert.Equal("Do you enjoy the game? Please take a moment to rate it.", Find<Text>("RateDialog/Panel/TextRate").text);

            Host.Click("ButtonRate");
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Host.OpenedUrls);
            Assert.Equal(1, AppController.Instance.PlayerRatedGame);
            // The dialog takes up to 0.6 s to close.
            Host.Wait(0.6f);
            Assert.False(RateDialogOpen());

            // After rating, five more plays do not bring the dialog back.
            for (int played = 0; played < 5; played++) PlayAgain();
            Assert.False(RateDialogOpen());
        }
    }
}
