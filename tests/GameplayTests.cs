/*
 * Checks the gameplay model and the HUD: the unlock defaults and the 9999 limit once ads are paid
 * for, when the rate reminder falls due, what the HUD buttons open and show, and the two ways out
 * of the reset popup. Each test begins from GameTest's clean scene. Most start gameplay themselves
 * and play a frame before any check that depends on per-frame work.
 */
using Common.Managers;
using Common.Waterfall;
using Gameplay;
using GameUI;
using States;
using Uniblocks;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    public class GameplayTests : GameTest
    {
        [Fact]
        public void ModelGivesUnlockDefaultsAndNoLimitWhenAdsFree()
        {
            var model = Manager.Get<ModelManager>();
            var blocks = model.blocksUnlocking;

            // Expected defaults: 5 free patterns and 1 more per ad; 10 free blocks in each
            // category and 5 more per ad.
            Assert.Equal(new[] { 5, 1 }, new[] { model.patternsUnlocking.GetNoOfFreePatterns(), model.patternsUnlocking.GetNoOfPatternsToUnlockPerAd() });
            Assert.Equal(new[] { 10, 10, 10, 5, 5, 5 }, new[] {
                blocks.GetNoOfFreeBasicBlocks(), blocks.GetNoOfFreeOrganicBlocks(), blocks.GetNoOfFreeCustomBlocks(),
                blocks.GetNoOfBasicBlocksToUnlockPerAd(), blocks.GetNoOfOrganicBlocksToUnlockPerAd(), blocks.GetNoOfCustomBlocksToUnlockPerAd() });

            // The same getters are read again after the flag changes, so the test expects them to
            // consult the context on every call.
            model.modulesContext.isAdsFree = true;

            Assert.Equal(9999, model.patternsUnlocking.GetNoOfPatternsToUnlockPerAd());
            Assert.Equal(9999, blocks.GetNoOfFreeOrganicBlocks());
        }

        [Fact]
        public void RateReminderIsDueFromItsMinutesUntilShown()
        {
            var reminder = Manager.Get<ModelManager>().timeBasedRateUs;

            // The threshold is inclusive: 9 minutes is not yet due, and 10 is.
            Assert.False(reminder.HasToShowRateReminder(9));
            Assert.True(reminder.HasToShowRateReminder(10));

            StateMachine.PushState<RateUsState>();

            // Once the rate screen has been pushed, the reminder is expected to stay off even at
            // 60 minutes.
            Assert.False(reminder.HasToShowRateReminder(60));
        }

        [Fact]
        public void HudOpensPauseAndPatternMenusAndKeepsPlayMinutes()
        {
            var hud = StartGameplay();
            // Starting gameplay is expected to show one interstitial; PauseMenuTests counts on
            // from this 1.
            Assert.Equal(1, Manager.Get<AdsManager>().interstitialsShown);
            PlayerPrefs.SetInt("timeSinceStartup", 99);
            Frame();
            // The default of -1 tells a missing key apart from the 0 the frame is expected to
            // write.
            Assert.Equal(0, PlayerPrefs.GetInt("timeSinceStartup", -1));

            Click(hud.pauseButton);
            Assert.IsType<PauseState>(Top);
            Assert.True(Live<PauseStateConnector>().saveWorldButton.gameObject.activeSelf);

            // The pause menu is popped so that the paint button is clicked on the HUD again.
            StateMachine.PopState();
            Click(hud.paintButton);
            Assert.IsType<PatternState>(Top);
        }

        [Fact]
        public void HudShowsFallButtonOnlyWhenFlying()
        {
            var hud = StartGameplay();
            Assert.False(hud.fallButton.gameObject.activeSelf);

            // The mode is changed directly, and the button is expected to follow it after a frame
            // in both directions.
            GlobalSettings.mode = GlobalSettings.MovingMode.FLYING;
            Frame();
            Assert.True(hud.fallButton.gameObject.activeSelf);

            GlobalSettings.mode = GlobalSettings.MovingMode.WALKING;
            Frame();
            Assert.False(hud.fallButton.gameObject.activeSelf);
        }

        [Fact]
        public void PressedArrowShowsItsDiagonalsUntilReleased()
        {
            var hud = StartGameplay();
            SimpleRepeatArea[] left = { hud.upLeftArrowButton, hud.downLeftArrowButton };
            SimpleRepeatArea[] right = { hud.upRightArrowButton, hud.downRightArrowButton };

            // The stub PointerEventData carries nothing, so null is passed.
            hud.leftArrowButton.OnPointerDown(null);
            Frame();
            Assert.All(left, b => Assert.True(b.gameObject.activeSelf));
            // Only the pressed arrow's own diagonals appear; the other side's stay hidden.
            Assert.All(right, b => Assert.False(b.gameObject.activeSelf));

            hud.leftArrowButton.OnPointerUp(null);
            Frame();
            Assert.All(left, b => Assert.False(b.gameObject.activeSelf));
        }

        [Fact]
        public void ResetPopupReturnsOrResetsTheWorld()
        {
            Click(StartGameplayPauseMenu().resetWorldButton);
            Assert.IsType<ResetWorldPopUpState>(Top);

            // Return goes back to the pause menu without a reset.
            Click(Live<ResetWorldPopUpStateConnector>().returnButton);
            Assert.IsType<PauseState>(Top);
            Assert.Equal(0, Engine.resetWorlds);

            Click(Live<PauseStateConnector>().resetWorldButton);
            Click(Live<ResetWorldPopUpStateConnector>().resetButton);
            Assert.Equal(1, Engine.resetWorlds);
            // A reset counts once and passes through LoadingState, which gives way to gameplay
            // after one frame.
            Assert.IsType<LoadingState>(Top);
            Frame();
            Assert.IsType<ColorGameplayState>(Top);
        }

        private static PauseStateConnector StartGameplayPauseMenu()
        {
            Click(StartGameplay().pauseButton);
            return Live<PauseStateConnector>();
        }
    }
}
