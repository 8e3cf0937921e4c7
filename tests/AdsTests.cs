/*
 * Plays Level0 from a fresh launch and checks which ad units are requested and shown. The high
 * unit is loaded for the level and shown when the player leaves through the menu. If the high unit
 * fails, the next visit loads the low unit instead. A saved no-ads unlock stops any ad from
 * loading.
 */
using System.Linq;
using GoogleMobileAds.Api;
using lannebex.domain;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdsTests : GameTest
    {
        static string Unit(string key)
        {
            return AppController.Instance.TAGsManager.getTAGsValue(key);
        }

        static void ToLevel0()
        {
            StartGame();
            // The 6.5 s wait reaches LoadScreen, and the further 2.1 s come before the centre tap
            // that has to bring up Level0.
            Host.Wait(6.5f);
            Host.Wait(2.1f);
            Host.Tap(640f, 360f);
            Host.Wait(0.2f);
            Assert.Equal("Level0", Host.ActiveScene);
        }

        static void FinishAndLeaveByMenu()
        {
            GameLogicFind logic = GameLogicFind.Instance;
            while (logic.activeItems.Count > 0) Host.Click(logic.activeItems[0]);
            // 3.5 s lets the finished level reach its end dialog, where the Menu button is
            // clicked.
            Host.Wait(3.5f);
            Host.Click("Menu");
            Host.Wait(0.2f);
            Assert.Equal("MainMenu", Host.ActiveScene);
        }

        [Fact]
        public void LevelRequestsTheHighAdShownOnLeavingAndFallsBackToTheLowUnit()
        {
            ToLevel0();
            string high = Unit(TAGsManager.feature_AdmobAndroidHighID), low = Unit(TAGsManager.feature_AdmobAndroidID);
            Assert.Equal(high, AdsStandIn.LoadedUnits.Last());
            Assert.Empty(AdsStandIn.ShownUnits);
            FinishAndLeaveByMenu();
            Assert.Equal(new[] { high }, AdsStandIn.ShownUnits);

            // From here every load of the high unit fails, so the level's request falls back to
            // the low unit, which is then the one shown.
            AdsStandIn.FailingUnits.Add(high);
            Host.Click("Level0Button");
            Host.Wait(0.3f);
            Assert.Equal("Level0", Host.ActiveScene);
            Assert.Equal(low, AdsStandIn.LoadedUnits.Last());
            FinishAndLeaveByMenu();
            Assert.Equal(new[] { high, low }, AdsStandIn.ShownUnits);
        }

        [Fact]
        public void NoAdsOwnerGetsNoAdAndTheLevelLoadsStraightOn()
        {
            // Stored before the launch so the unlock is already in place when the game reads its
            // preferences.
            PlayerPrefs.SetInt(HdoPlayer.FeatureId_UnlockNoAds, 1);
            ToLevel0();
            FinishAndLeaveByMenu();
            Assert.Empty(AdsStandIn.LoadedUnits);
            Assert.Empty(AdsStandIn.ShownUnits);
        }
    }
}
