/*
 * Exercises the in-level hints through the GameTest host: the lasso hint with its cooldown and
 * upsell dialog, the photo hint that spends one of three previews, the first-run tutorial bubbles,
 * where the cooldown length comes from, and the cancel path that offers an instant hint for a
 * download. Each test drives the scene with Host.Click, Host.Wait and Host.Step and reads the UI
 * by hierarchy path through Find, so every path here must match the scene. Cooldown relaunches the
 * game inside one test and may point it at a temporary remote config file. Its finally block
 * clears that setup so later launches start clean.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using lannebex.domain;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HintTests : GameTest
    {
        /// <summary>
        /// Both the recharge message and the used-up message are read through this one panel path.
        /// </summary>
        static string DialogText(string name)
        {
            return Find<Text>("DialogCanvas/Dialog/Panel/" + name).text;
        }

        /// <summary>
        /// A word counts as lit only when its highlight is enabled and its button is interactable;
        /// either one alone returns false.
        /// </summary>
        static bool Lit(string word)
        {
            return Find<Image>("TextPanel/" + word + "/Highlight").enabled && Find<Button>("TextPanel/" + word + "/Button").interactable;
        }

        [Fact]
        public void HintDrawsALassoThenCoolsDownAndThePhotoHintSpendsAPreview()
        {
            OpenScene(2);
            Host.Click("Hint");
            GameObject lasso = GameObject.Find("HintLasso");
            Assert.NotNull(lasso);
            // The lasso must sit on one of the active items, compared on x and y only.
            Assert.Contains(GameLogicFind.Instance.activeItems, item => item.transform.position.x == lasso.transform.position.x && item.transform.position.y == lasso.transform.position.y);
            // 00:30 is the default cooldown, the same value the Cooldown test expects when no flag
            // or remote tag applies.
            Assert.Equal("00:30", Find<Text>("Hint/timer").text);

            // A second click during the cooldown opens the upsell dialog instead of drawing
            // another lasso.
            Host.Click("Hint");
            Assert.True(Find("DialogCanvas/Dialog").activeSelf);
            Assert.Equal("The Hint is recharging; it takes some time", DialogText("Text1"));
            Assert.Equal("Get an Instant Hint and always be fully armed!", DialogText("Text2"));
            // Closed and opened again before its fade ends, the dialog stays up.
            Host.Click("ButtonWatchVideo");
            Host.Wait(0.3f);
            Host.Click("Hint");
            Host.Wait(1f);
            Assert.True(Find("DialogCanvas/Dialog").activeSelf);

            // With the 0.3 s and 1 s waits above, 31.1 s have passed, which is past the 30 s
            // cooldown, so the timer and the lasso are gone.
            Host.Wait(29.8f);
            Assert.Null(GameObject.Find("Hint/timer"));
            Assert.Null(GameObject.Find("HintLasso"));
            Host.Click("Hint");
            Assert.NotNull(GameObject.Find("HintLasso"));
            Assert.Equal("00:30", Find<Text>("Hint/timer").text);

            // Scope shows how many previews are left, and the count starts at 3.
            Assert.Equal("3", Find<Text>("PhotoHint/Scope").text);
            Host.Click("PhotoHint");
            Assert.True(Lit("Umbrella"));
            // Picking a word spends one preview: the word goes dark, the backdrop shows that
            // item's sprite, and the count drops from 3 to 2.
            Host.Click(Find("TextPanel/Umbrella/Button"));
            Assert.False(Lit("Umbrella"));
            Assert.True(Find("PhotoHintBG").activeSelf);
            Assert.Equal(Find<Image>("Items/Umbrella").sprite, Find<Image>("PhotoHintBG/Photo").sprite);
            Assert.Equal("2", Find<Text>("PhotoHint/Scope").text);

            // Two more rounds of close, open and pick spend the last two previews, and zero is
            // shown as "-" rather than 0.
            foreach (string word in new[] { "Lantern", "Teapot" })
            {
                Host.Click("ClosePhoto");
                Host.Click("PhotoHint");
                Host.Click(Find("TextPanel/" + word + "/Button"));
            }
            Assert.Equal("-", Find<Text>("PhotoHint/Scope").text);
            Host.Click("ClosePhoto");
            Host.Click("PhotoHint");
            // With no previews left, the button lights no word and opens the refill dialog
            // instead.
            Assert.False(Lit("Coin"));
            Assert.Equal("Preview hints are used up", DialogText("Text1"));
            Assert.Equal("Would you like to refill now?", DialogText("Text2"));
        }

        [Fact]
        public void FirstRunTutorialShowsThePhotoHintBubbleOnceAfterTheZoomPanel()
        {
            OpenScene(2);
            // For the first 4 s the photo tab stays hidden and no flag is stored, so the tab waits
            // for the zoom info panel to be closed.
            Host.Wait(4f);
            Assert.False(Find("PhotoHintInfoTab").activeSelf);
            Assert.False(PlayerPrefs.HasKey("HintInfoPanelShown"));

            // 3.1 s after CloseZoomInfo, the tab and its blocker are up and HintInfoPanelShown is
            // stored.
            Host.Click("CloseZoomInfo");
            Host.Wait(3.1f);
            Assert.True(Find("PhotoHintInfoTab").activeSelf);
            Assert.True(Find("PhotoBlocker").activeSelf);
            Assert.True(PlayerPrefs.HasKey("HintInfoPanelShown"));

            Host.Click("PhotoHint");
            Assert.Equal("Select an object to hint", Find<Text>("PhotoHintInfoTab/Bubble/Text").text);
            Assert.True(Find("BlockToActivate").activeSelf);
            // The preview picked during the tutorial is free: the tab closes within about a second
            // and Scope stays at 3.
            Host.Click(Find("TextPanel/Umbrella/Button"));
            Host.Wait(1.1f);
            Assert.False(Find("PhotoHintInfoTab").activeSelf);
            Assert.Equal("3", Find<Text>("PhotoHint/Scope").text);

            Host.Wait(5f);
            // 5 s after the photo tab closes, the lasso tab follows, and the tutorial hint gets a
            // 3 s cooldown instead of 30 s.
            Assert.True(Find("HintInfoTab").activeSelf);
            Host.Click("Hint");
            Assert.Equal("00:03", Find<Text>("Hint/timer").text);

            // Tapped bubbles skip their tabs, but only after 2 s up, and spend no hint.
            PlayerPrefs.DeleteKey("HintInfoPanelShown");
            // Deleting the flag and reloading restarts the tutorial from the beginning.
            SceneManager.LoadScene(2);
            Host.Wait(2.1f);
            // The tap 2.1 s after the reload leaves the tab up; the tap 2.1 s later closes it.
            Host.Click("PhotoHintInfoTab/Bubble");
            Host.Wait(1.1f);
            Assert.True(Find("PhotoHintInfoTab").activeSelf);
            Host.Wait(1f);
            Host.Click("PhotoHintInfoTab/Bubble");
            Host.Wait(1.1f);
            Assert.False(Find("PhotoHintInfoTab").activeSelf);
            Assert.Equal("3", Find<Text>("PhotoHint/Scope").text);
            Host.Wait(5f);
            // The tap as soon as the lasso tab appears is ignored, and the tap 2.1 s later closes
            // it.
            Host.Click("HintInfoTab/Bubble");
            Assert.True(Find("HintInfoTab").activeSelf);
            Host.Wait(2.1f);
            Host.Click("HintInfoTab/Bubble");
            Host.Wait(1.1f);
            Assert.False(Find("HintInfoTab").activeSelf);
            // No timer appears, so skipping the lasso tab starts no cooldown.
            Assert.Null(GameObject.Find("Hint/timer"));

            // The flag is now stored, so after 8 s neither tutorial panel appears.
            SceneManager.LoadScene(2);
            Host.Wait(8f);
            Assert.False(Find("HintInfoPanel").activeSelf);
            Assert.False(Find("PhotoHintInfoTab").activeSelf);
        }

        /// <summary>The cooldown the first hint of a fresh launch shows, with the given device and remote setup.</summary>
        static string Cooldown(Action setup, string remoteTimeout = null)
        {
            // Each call relaunches the game within the same test, so errors from the previous
            // launch are checked before the host is reset.
            Assert.Empty(Host.Errors);
            Host.Reset();
            Host.Echo = false;
            // A remote timeout is handed over as a temp file named by REMOTE_CONFIG_FILE, holding
            // one HintTimeout line; null means no file at all.
            string file = remoteTimeout == null ? null : Path.GetTempFileName();
            if (file != null)
            {
                File.WriteAllText(file, "HintTimeout=" + remoteTimeout + "\n");
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
            }
            try
            {
                setup();
                OpenScene(2);
                Stopwatch clock = Stopwatch.StartNew();
                Func<string> tag = () => AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_HintTimeout);
                while (file != null && tag() != remoteTimeout && clock.ElapsedMilliseconds < 5000) Host.Step();
                // Without a file the tag must be the default "30". With a file the tag holds the
                // raw string, even a non-numeric one such as "soon".
                Assert.Equal(remoteTimeout ?? "30", tag());
                Host.Click("Hint");
                return Find<Text>("Hint/timer").text;
            }
            finally
            {
                // These resets run even when an assert fails, so the next Cooldown call or the
                // next test starts without the file or the debug flag.
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
                if (file != null) File.Delete(file);
                AppController.isDebugBuild = false;
            }
        }

        [Fact]
        public void CooldownIsFourWithFastHintFiveInADebugBuildElseTheRemoteTagOrThirty()
        {
            // FastHint in a debug build gives 4 s. A debug build alone gives 5 s even when the
            // remote tag is 12. Otherwise the tag is used (12 s). A non-numeric tag such as "soon"
            // falls back to 30 s.
            Assert.Equal("00:04", Cooldown(() => { PlayerPrefs.SetInt("FastHint", 1); Debug.isDebugBuild = AppController.isDebugBuild = true; }));
            Assert.Equal("00:05", Cooldown(() => Debug.isDebugBuild = AppController.isDebugBuild = true, "12"));
            Assert.Equal("00:12", Cooldown(() => { }, "12"));
            Assert.Equal("00:30", Cooldown(() => { }, "soon"));
        }

        [Fact]
        public void UpsellOkOpensTheShopAndTheFirstCancelOffersAnInstantHintForADownload()
        {
            OpenScene(2);
            // The first click starts the cooldown, and the second opens the upsell dialog.
            Host.Click("Hint");
            Host.Click("Hint");
            // OK opens the shop, and the dialog is closed within 1 s.
            Host.Click("ButtonOk");
            Assert.True(Find("DialogCanvas/Shop").activeSelf);
            Host.Wait(1f);
            Assert.False(Find("DialogCanvas/Dialog").activeSelf);

            // Each round of hint then cancel must leave exactly one HintBonusPanelManager, so a
            // second cancel never stacks a second offer.
            for (int i = 0; i < 2; i++)
            {
                Host.Click("Hint");
                Host.Click("ButtonCancel");
                Host.Wait(1f);
                Assert.Single(Find("DialogCanvas").GetComponentsInChildren<HintBonusPanelManager>());
            }
            // The offer text is read before the download click because the dialog is gone one step
            // after it.
            string offer = Find<Text>("InstantHintBonusDialog/Panel/Description").text;

            Host.Click("InstantHintBonusDialog/Panel/DownloadButton");
            // The download opens exactly one store URL and turns on FeatureFastHint, which is why
            // the next cooldown is 00:04.
            Assert.StartsWith("market://details?id=", Assert.Single(Host.OpenedUrls));
            Assert.Equal("Just now! Download our new hit and get Instant Hint as a reward", offer);
            Assert.True(AppController.Instance.nortevikPlayer.FeatureFastHint);
            Host.Step();
            Assert.Null(GameObject.Find("InstantHintBonusDialog"));
            Host.Click("Hint");
            Assert.Equal("00:04", Find<Text>("Hint/timer").text);
        }
    }
}
