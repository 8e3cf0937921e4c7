/*
 * Checks the cross-promotion dialog shown over the splash and the cover-flow promo panel inside
 * scene 2. Promoted games come from the comma-separated TAG value, and StoreLink builds the market
 * URL for each one. The second case runs several launches against one preferences file, so counts
 * and times written by one launch are read by the next.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CrossPromoTests : GameTest
    {
        static string[] PromotedIds()
        {
            return AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_applicationIDForPromo).Split(',');
        }

        static string StoreLink(string id)
        {
            return "market://details?id=" + id;
        }

        [Fact]
        public void FromTheSecondLaunchTheSplashPromotesTheFirstGameNotInstalledThenMovesOn()
        {
            // A stored count of 1 makes this launch a later one, which may show the promo.
            PlayerPrefs.SetInt("SessionsCount", 1);
            StartGame();
            Host.Step();
            string[] ids = PromotedIds();
            // Marked installed after the first step but before the dialog is checked, so ids[0] is
            // skipped and the click opens ids[1].
            Host.InstalledApps.Add(ids[0]);
            Host.Wait(0.2f);
            GameObject promo = Find("CrossPromoDialog");
            Assert.True(promo.activeSelf);
            Assert.NotNull(Find<Image>("PromoImage").sprite);

            Host.Click("PromoImage");
            Assert.Equal(new[] { StoreLink(ids[1]) }, Host.OpenedUrls);
            // The dialog is gone within 0.6 s, and 5 s more bring the splash to LoadScreen.
            Host.Wait(0.6f);
            Assert.False(promo.activeSelf);
            Host.Wait(5f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
        }

        /// <summary>One launch of the game on the kept preferences: the promoted link, or null.</summary>
        static string Launch()
        {
            // Errors are checked here because Host.Reset next drops them.
            Assert.Empty(Host.Errors);
            Host.Reset();
            Host.Echo = false;
            StartGame();
            Host.Wait(0.2f);
            string link = null;
            if (Find("CrossPromoDialog").activeSelf)
            {
                Host.Click("PromoImage");
                // Single also fails if the click opened no URL or more than one.
                link = Host.OpenedUrls.Single();
            }
            Host.Wait(6f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            return link;
        }

        [Fact]
        public void PromosWaitForTheLaunchesOrHoursBetweenAndPutOpenedGamesLast()
        {
            // Preferences go to a fresh temp file, so they survive each Reset inside Launch; the
            // old setting is restored and the file deleted in finally.
            string old = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
            try
            {
                // Trace: launch 1 shows nothing, launch 2 promotes ids[0], launch 3 shows nothing,
                // and launch 4 promotes ids[1], so one silent launch falls between promos.
                Assert.Null(Launch());
                string[] ids = PromotedIds();
                Assert.Equal(StoreLink(ids[0]), Launch());
                Assert.Null(Launch());
                Assert.Equal(StoreLink(ids[1]), Launch());
                // Moving the last promo time back 13 hours lets launch 5 promote ids[2] straight
                // after a promo, with no silent launch between them.
                PlayerPrefs.SetString("TimeFromLastPromo", DateTime.Now.AddHours(-13).ToString());
                // Written to the file so the next launch reads it.
                PlayerPrefs.Save();
                Assert.Equal(StoreLink(ids[2]), Launch());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", old);
                File.Delete(file);
            }
        }

        [Fact]
        public void CoverFlowPanelHidesTheCanvasesCentresTheNearestGameAndOpensItsStorePage()
        {
            OpenScene(2);
            Host.Click("OpenPromo");
            Host.Wait(0.2f);
            Assert.True(Find("PromoPanel").activeSelf);
            Assert.False(Find("DialogCanvas").activeSelf || Find("GuiCanvas").activeSelf || Find("LevelCanvas").activeSelf);

            CoverFlowScroll flow = Find<CoverFlowScroll>("SelectLevelScrollView");
            Text top = Find<Text>("TopText");
            // Games sit 140 apart. A -110 swipe from -140 ends near -250, which is closer to -280
            // than to -140, so index 2 is centred at -280; the +110 swipe back lands near -170 and
            // snaps to index 1.
            Assert.Equal(1, flow.minDistanceButtonIndex);
            Assert.Equal(-140f, flow.scrollPanel.anchoredPosition.x, 1);
            string secondName = top.text;

            Host.Swipe(Find("SelectLevelScrollView"), new Vector2(-110f, 0f));
            Host.Wait(1f);
            Assert.Equal(2, flow.minDistanceButtonIndex);
            Assert.Equal(-280f, flow.scrollPanel.anchoredPosition.x, 1);
            Assert.NotEqual(secondName, top.text);
            Host.Swipe(Find("SelectLevelScrollView"), new Vector2(110f, 0f));
            Host.Wait(1f);
            Assert.Equal(1, flow.minDistanceButtonIndex);
            Assert.Equal(secondName, top.text);

            Host.Click("Game1");
            // The button's number selects the promoted game, so Game1 opens the store page of
            // PromotedGames[1].
            Assert.Equal(new[] { StoreLink(Scenes.PromotedGames[1]) }, Host.OpenedUrls);
            Host.Click("ClosePromo");
            Assert.False(Find("PromoPanel").activeSelf);
            Assert.True(Find("DialogCanvas").activeSelf && Find("GuiCanvas").activeSelf && Find("LevelCanvas").activeSelf);
        }
    }
}
