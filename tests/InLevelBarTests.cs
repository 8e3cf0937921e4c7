/*
 * Checks the in-level button bar. The scroll bar is sized by the GUI aspect. SkipLevel without the
 * Skip feature offers the time machine and stays in the level. MapInGame returns to the menu. With
 * the feature, the level canvas shakes and the game then loads the load screen for the next level.
 */
using Example;
using lannebex.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class InLevelBarTests : GameTest
    {
        [Fact]
        public void SkipWithoutTheFeatureOffersItAndMapGoesToTheMap()
        {
            OpenScene(2);
            // The expected size is the 130 by 200 base scaled by ASPECT.
            Assert.Equal(new Vector2(130f, 200f) * AppController.Instance.GUIParams.ASPECT, Find<RectTransform>("GuiCanvas/ScrollBar").sizeDelta);
            Host.Click("SkipLevel");
            Assert.True(Find("DialogCanvas/Dialog").activeSelf);
            Assert.Equal("Time Machine is not armed", Find<Text>("Dialog/Panel/Text1").text);
            Assert.Equal("Would you like to activate Time Machine now?", Find<Text>("Dialog/Panel/Text2").text);
            Host.Wait(1f);
            // One second after the dialog opens, the level is still loaded, so the offer alone
            // does not skip the level.
            Assert.Equal("Level0", Host.ActiveScene);

            Host.Click("MapInGame");
            Host.Wait(0.5f);
            Assert.Equal("MainMenu", Host.ActiveScene);
        }

        [Fact]
        public void SkipWithTheFeatureShakesTheLevelThenLoadsTheNextScene()
        {
            // The pref must be set before the scene opens so that the level starts with the skip
            // feature on.
            PlayerPrefs.SetInt("Skip", 1);
            OpenScene(2);
            Transform canvas = Find("LevelCanvas").transform;
            Vector3 home = canvas.localPosition;
            Host.Click("SkipLevel");
            bool moved = false;
            // Any one of these 88 frames with the canvas off its home position counts as the
            // shake.
            for (int frame = 0; frame < 88; frame++)
            {
                Host.Step();
                moved |= canvas.localPosition != home;
            }
            Assert.True(moved, "the level canvas shakes");
            Host.Wait(0.1f);
            // 0.1 s later the canvas is back home, still in Level0 and with no dialog.
            Assert.Equal(home, canvas.localPosition);
            Assert.Equal("Level0", Host.ActiveScene);
            Assert.False(Find("DialogCanvas/Dialog").activeSelf);

            Host.Wait(0.5f);
            Assert.Equal("LoadScreen", Host.ActiveScene);
            // Skipping scene 2 leaves LastPlayedLevel at 3.
            Assert.Equal(3, AppController.Instance.LastPlayedLevel);
        }
    }
}
