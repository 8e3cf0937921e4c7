/*
 * Covers the main menu, the level map and the load screen. It checks the story text and when a tap
 * may leave the load screen, and the closing text after the last level. It checks the map locks
 * and last-played mark, and the hidden unlock after five opens of the options. It also checks the
 * store, social and quit buttons, and the sound slider's snapping ends.
 */
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        static void ToLoadScreen()
        {
            StartGame();
            // The game gets at most 300 frames to reach the load screen before the assert fails.
            for (int i = 0; i < 300 && Host.ActiveScene != "LoadScreen"; i++) Host.Step();
            Assert.Equal("LoadScreen", Host.ActiveScene);
        }

        [Fact]
        public void LoadScreenShowsTheStoryIgnoresAnEarlyTapAndLoadsTheLevelAfterTwentySeconds()
        {
            ToLoadScreen();
            Assert.StartsWith("An old house stands", Find<Text>("LoadScreen/StoryText").text);
            Host.Wait(1f);
            // The tap at 1 s is ignored: the screen is still up at 19.5 s and the level is loaded
            // by 20.5 s.
            Host.Tap(640f, 360f);
            Host.Wait(18.5f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            Host.Wait(1f);
            Assert.Equal("Level0", Host.ActiveScene);
        }

        [Fact]
        public void LoadScreenTapAfterTwoSecondsLoadsTheLevel()
        {
            ToLoadScreen();
            Host.Wait(2.1f);
            // A tap 2.1 s in leaves the load screen within 0.2 s.
            Host.Tap(640f, 360f);
            Host.Wait(0.2f);
            Assert.Equal("Level0", Host.ActiveScene);
        }

        [Fact]
        public void AfterTheLastLevelTheLoadScreenShowsTheClosingTextAndTheGameReturnsToTheMap()
        {
            PlayerPrefs.SetInt("Skip", 1);
            // Skipping scene 14, the last level, leads to the closing text instead of a story.
            OpenScene(14);
            Host.Click("SkipLevel");
            Host.Wait(4f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            Assert.Equal("You have found everything. Thank you for playing!", Find<Text>("LoadScreen/StoryText").text);

            Host.Wait(2f);
            // Here a tap after 6 s does not leave the screen; only the close button in LastDialog
            // returns to the map.
            Host.Tap(640f, 360f);
            Host.Wait(0.2f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            Host.Click("LastDialog/Panel/CloseBonusButton");
            Host.Step();
            Assert.Equal("MainMenu", Host.ActiveScene);
        }

        /// <summary>
        /// Level0 is never locked and Level1 is never highlighted; the two parameters cover the
        /// states that change.
        /// </summary>
        static void AssertMap(bool level1Locked, bool level0Highlighted)
        {
            Assert.Equal("MainMenu", Host.ActiveScene);
            Assert.False(Find("Level0Button/Lock").activeSelf);
            Assert.Equal(level1Locked, Find("Level1Button/Lock").activeSelf);
            Assert.Equal(level0Highlighted, Find("Level0Button/WhiteBackground").activeSelf);
            Assert.False(Find("Level1Button/WhiteBackground").activeSelf);
        }

        [Fact]
        public void LevelMapLocksFromProgressExplainsALockedLevelOpensAnOpenOneAndMarksTheLastPlayed()
        {
            OpenScene(1);
            AssertMap(level1Locked: true, level0Highlighted: false);

            Host.Click("Level1Button");
            // The dialog is kept as a Transform so that, once it is destroyed, Unity's equality
            // reports it as null.
            Transform dialog = Find("DialogCanvas").transform.Find("Dialog");
            Assert.True(dialog != null, "the level locked dialog is open");
            Assert.Equal("Level locked", dialog.Find("Panel/Title").GetComponent<Text>().text);
            Assert.Equal("Finish the previous levels to open this one.", dialog.Find("Panel/Info").GetComponent<Text>().text);
            Host.Click(dialog.Find("Panel/OkButton").gameObject);
            Host.Wait(0.6f);
            Assert.True(dialog == null, "OK closes the dialog");
            Assert.Equal("MainMenu", Host.ActiveScene);

            Host.Click("Level0Button");
            Host.Wait(0.2f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            // The Level0 button loads scene 2.
            Assert.Equal(2, AppController.Instance.LevelToLoad);
            Host.Wait(2f);
            Host.Tap(640f, 360f);
            Host.Wait(0.2f);
            Host.Click("MapInGame");
            Host.Wait(0.2f);
            // After playing Level0 it is marked as last played, while Level1 stays locked because
            // the level was not finished.
            AssertMap(level1Locked: true, level0Highlighted: true);
        }

        [Fact]
        public void OptionsUnlockAllLevelsAfterFiveOpensAndTheMenuButtonsCloseLinkAndQuit()
        {
            OpenScene(1);
            GameObject options = Find("OptionsBox");
            for (int i = 0; i < 5; i++)
            {
                // OpenAllLevels stays false before each of the five opens and turns true only
                // after the fifth.
                Assert.False(AppController.Instance.OpenAllLevels);
                Host.Click("OptionsButton");
            }
            Assert.True(AppController.Instance.OpenAllLevels);
            Host.Wait(1f);
            Host.Click("BackButton");
            Host.Wait(0.4f);
            // The options box closes with a delay: it is still active at 0.4 s and inactive by 0.6
            // s.
            Assert.True(options.activeSelf);
            Host.Wait(0.2f);
            Assert.False(options.activeSelf);

            Host.Click("LikeButton");
            // Like opens the store page for this application and sets PlayerRatedGame to 1.
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Host.OpenedUrls);
            Assert.Equal(1, AppController.Instance.PlayerRatedGame);
            Host.Click("FacebookButton");
            Assert.Equal(2, Host.OpenedUrls.Count);
            Assert.StartsWith("https://", Host.OpenedUrls[1]);
            Host.Click("ExitButton");
            Assert.True(Host.QuitRequested);

            Host.Click("Level1Button");
            // After the unlock, Level1 shows no lock and loads.
            Assert.False(Find("Level1Button/Lock").activeSelf);
            Host.Wait(0.2f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
        }

        [Fact]
        public void SoundSliderSetsTheVolumeWithSnapsAtTheEnds()
        {
            OpenScene(1);
            Host.Click("OptionsButton");
            Host.Wait(1f);
            GameObject knob = Find("SoundSlider");
            // Knob positions are set as fractions of the distance between the start and finish
            // markers.
            float start = Find("SoundSliderStart").transform.position.x, finish = Find("SoundSliderFinish").transform.position.x;
            float y = knob.transform.position.y;
            Host.Press(knob);
            Host.MovePointer(new Vector2(start + 0.5f * (finish - start), y));
            // Halfway gives a volume of 0.5, and the audio sources take the same value.
            Assert.Equal(0.5f, AppController.Instance.SoundVolume, 3);
            Assert.Equal(0.5f, AppController.Instance.AudioManager.MenuButonSource.volume, 3);
            // 8% of the track snaps to 0, and 97% snaps to 1.
            Host.MovePointer(new Vector2(start + 0.08f * (finish - start), y));
            Assert.Equal(0f, AppController.Instance.SoundVolume);
            Assert.Equal(0f, AppController.Instance.AudioManager.HintSource.volume);
            Host.MovePointer(new Vector2(start + 0.97f * (finish - start), y));
            Assert.Equal(1f, AppController.Instance.SoundVolume);
            Host.Release();
            Assert.Equal(1f, AppController.Instance.MusicVolume);
        }
    }
}
