/*
 * Checks the gesture rules through simulated input. Swipes turn the tower, taps and long presses
 * speed up the falling piece, shop swipes browse the planets, and each tutorial closes only on its
 * own gesture.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The swipe and tap rules of MainBlock, SwipeSetting and TutorialTouchDetector.</summary>
    public class InputTests
    {
        /// <summary>
        /// Rounding before % 360 keeps a near-full turn comparable: 359.7 rounds to 360 and becomes
        /// 0.
        /// </summary>
        static float Yaw => Mathf.Round(Tower.transform.eulerAngles.y) % 360;

        [Fact]
        public void TheTowerTurnsOnFastSwipesAndTheyRotateAboutTheCentre()
        {
            Start();
            Run("click Play", "wait 1.5", "swipe 540 900 840 900", "wait 0.5");
            Assert.Equal(90, Yaw);
            Run("swipe 800 900 800 1200", "wait 0.5");
            Assert.Equal(180, Yaw);
            Run("swipe 200 900 200 1200", "wait 0.5");
            Assert.Equal(90, Yaw);
            Run("swipe 540 900 560 900", "wait 0.5");
            // A swipe only 20 units long leaves the yaw at 90.
            Assert.Equal(90, Yaw);
        }

        [Fact]
        public void ATapOrALongPressDropsThePieceFast()
        {
            Start();
            Run("click Play", "wait 1.5");
            var piece = Falling;
            Run("tap 540 900");
            Assert.Equal(125, piece.velocity);
            Run("wait 1.5");
            piece = Falling;
            for (int i = 0; i < 12; i++) EngineHost.Frame(new Vector2(540, 900), true);
            // Twelve held frames are not yet a long press, so the piece keeps a speed of 9. After
            // eight more frames, twenty in all, it drops at 125, as after a tap.
            Assert.Equal(9, piece.velocity);
            for (int i = 0; i < 8; i++) EngineHost.Frame(new Vector2(540, 900), true);
            Assert.Equal(125, piece.velocity);
        }

        [Fact]
        public void ShopSwipesBrowseAndTapsSelectOnlyUnlockedPlanets()
        {
            Start();
            Run("click Shop", "wait 1", "swipe 300 900 700 900", "wait 1");
            Assert.NotNull(Active("Planet0(Clone)"));
            Run("swipe 700 900 300 900", "wait 1");
            Assert.NotNull(Active("Planet1(Clone)"));
            Run("tap 540 900", "wait 1");
            // The tap on Planet1 must leave the shop open, while the hold on Planet0 below closes
            // it.
            Assert.NotNull(Active("ShopPanel"));
            Run("key LeftArrow", "wait 1", "hold 540 900 0.6", "wait 1");
            Assert.NotNull(Active("Planet0(Clone)"));
            Assert.Null(Active("ShopPanel"));
        }

        [Fact]
        public void TutorialsAnswerTheirOwnGestureOnly()
        {
            Start(tutorialsDone: false);
            Run("click Play", "wait 4", "swipe 300 900 700 900");
            Assert.NotNull(Active("TutorialSwipeLeft"));
            Run("swipe 700 900 300 900");
            Assert.Null(Active("TutorialSwipeLeft"));
            Run("wait 6", "tap 540 900");
            Assert.NotNull(Active("TutorialSwipeRight"));
            Run("swipe 300 900 700 900", "wait 6", "hold 540 900 0.4");
            Assert.Null(Active("TutorialTap"));
            Assert.True(SaveManager.GetInstance().GetTutorialTapShown());
        }
    }
}
