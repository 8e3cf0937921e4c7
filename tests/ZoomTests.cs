/*
 * Tests zooming in a level scene. The zoom info panel shows a pinch or wheel picture to suit the
 * device, ignores a close before two seconds have passed, and is not shown again when the level is
 * loaded a second time. On a phone the level starts at 1.15 scale and a pinch scales it in
 * proportion. With a mouse it starts at 1 and the wheel scales it in steps, and both stay within
 * the zoom limits.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ZoomTests : GameTest
    {
        [Fact]
        public void ZoomInfoShowsThePinchPictureClosesOnlyAfterTwoSecondsAndOnlyOnTheFirstVisit()
        {
            OpenScene(2);
            GameObject panel = Find("ZoomInfoPanel");
            Assert.Equal("PinchZoom", Find<Image>("ZoomInfoPanel/ZoomImage").sprite.name);
            Host.Wait(1.5f);
            Host.Click("CloseZoomInfo");
            // At 1.5 seconds the close click fires no animator trigger; at 2.1 seconds below, it
            // does.
            Assert.Empty(panel.GetComponent<Animator>().triggers);

            Host.Wait(0.6f);
            Host.Click("CloseZoomInfo");
            Assert.Equal(new[] { "closeZoomInfoPanel" }, panel.GetComponent<Animator>().triggers);
            // The panel stays active for the close animation and turns inactive between 0.9 and
            // 1.1 seconds after the close.
            Host.Wait(0.9f);
            Assert.True(panel.activeSelf);
            Host.Wait(0.2f);
            Assert.False(panel.activeSelf);

            SceneManager.LoadScene(2);
            Host.Step();
            Host.Step();
            Assert.False(Find("ZoomInfoPanel").activeSelf);
        }

        [Fact]
        public void LevelStartsZoomedInOnAPhoneAndPinchOrWheelStaysWithinTheLimits()
        {
            OpenScene(2);
            Transform canvas = Find("LevelCanvas").transform;
            Assert.Equal(1.15f, canvas.localScale.x, 3);
            Host.Pinch(new Vector2(640f, 360f), 200f, 100f);
            // A pinch that widens a 200 spread by 100 scales by 300 / 200, so 1.15 becomes 1.725.
            Assert.Equal(1.725f, canvas.localScale.x, 3);
            for (int i = 0; i < 3; i++) Host.Pinch(new Vector2(640f, 360f), 200f, 200f);
            // Three pinches that each double the spread would give about 13.8, but the scale stops
            // at the upper limit of 3.
            Assert.Equal(3f, canvas.localScale.x, 3);
            for (int i = 0; i < 5; i++) Host.Pinch(new Vector2(640f, 360f), 200f, -100f);
            // Five pinches that each halve the spread would go from 3 to under 0.1, but the scale
            // stops at the lower limit of 0.845.
            Assert.Equal(0.845f, canvas.localScale.x, 3);

            Assert.Empty(Host.Errors);
            Host.Reset();
            Host.Echo = false;
            // A 160 dpi screen with a mouse gives the desktop setup: the wheel picture and a start
            // scale of 1.
            Screen.dpi = 160f;
            Input.mousePresent = true;
            OpenScene(2);
            canvas = Find("LevelCanvas").transform;
            Assert.Equal("WheelZoom", Find<Image>("ZoomInfoPanel/ZoomImage").sprite.name);
            Assert.Equal(1f, canvas.localScale.x, 3);
            Host.Scroll(2f);
            Assert.Equal(1.2f, canvas.localScale.x, 3);
            for (int i = 0; i < 10; i++) Host.Scroll(1f);
            // A scroll of 2 raises the scale from 1 to 1.2; ten more units would reach 2.2, but
            // the wheel stops at 2.
            Assert.Equal(2f, canvas.localScale.x, 3);
            for (int i = 0; i < 20; i++) Host.Scroll(-1f);
            // Twenty units down from 2 would go below zero, but the scale stops at the same lower
            // limit of 0.845.
            Assert.Equal(0.845f, canvas.localScale.x, 3);
        }
    }
}
