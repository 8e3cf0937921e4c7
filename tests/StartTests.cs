/*
 * Checks the start-up path: after 1.5 seconds of the splash, the app has counted one session,
 * started Fabric once, configured four in-app products, chosen English and faded out its cover.
 * After a further five seconds it has moved to the load screen, set to load level 2, and kept the
 * app object.
 */
using Example;
using Fabric.Crashlytics;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void SplashWakesTheAppObjectFadesAndMovesOnToTheLastPlayedLevel()
        {
            StartGame();
            Host.Wait(1.5f);

            Assert.Equal(1, AppController.Instance.SessionCount);
            Assert.Equal(1, Fabric.Runtime.Fabric.InitializeCount);
            Assert.Equal(4, AppController.Instance.nortevikPurchasing.configuredIaps.Length);
            Assert.Equal("en", LanguageController.Instance.GetLanguage());
            Assert.True(Find<Image>("FrontBackground").color.a <= 0f, "the cover has faded out");

            Host.Wait(5f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            Assert.Equal(2, AppController.Instance.LevelToLoad);
            Assert.True(AppController.Instance != null, "the app object is kept across scene loads");
        }
    }
}
