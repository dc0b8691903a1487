/*
 * Tests the pause menu opened from the HUD: its block list, its save, options, support and apply
 * buttons, the remove-ads flow, what opening it shows, the developer-only debug group, and the
 * saved scroll position. Counts such as interstitials and purchase requests build on what starting
 * gameplay has already done, and some checks need one or two frames to pass first.
 */
using System.Linq;
using Common.Behaviours;
using Common.Managers;
using Common.Managers.IAP;
using Common.Waterfall;
using Gameplay;
using States;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    public class PauseMenuTests : GameTest
    {
        private static PauseStateConnector OpenMenu()
        {
            return OpenFromHud<PauseStateConnector>(hud => hud.pauseButton);
        }

        [Fact]
        public void BlockListChoosesAnUnlockedBlock()
        {
            // The list is expected to show IDs 1 to 3, so the block at index 0 is left out. Held
            // block 2 gets alpha 255 on its image and its normal color, while the others keep 1.
            Engine.Blocks = new[] { Block(Voxel.Category.basic, 0), Block(Voxel.Category.basic, 3), Block(Voxel.Category.organic, 1), Block(Voxel.Category.custom, 2) };
            ExampleInventory.HeldBlock = 2;
            var buttons = Buttons(OpenMenu().scrollListContentView);

            Assert.Equal(new ushort[] { 1, 2, 3 }, buttons.Select(b => b.GetComponent<ChooseBlockButtonController>().blockID));
            Assert.Equal(new[] { 1f, 255f, 1f }, buttons.Select(b => b.GetComponent<Image>().color.a));
            Assert.Equal(255f, buttons[1].GetComponent<Button>().colors.normalColor.a);

            // Showing the lock overlay makes button 0 count as locked, so the click is expected to
            // change nothing and keep the menu open.
            buttons[0].GetChild(1).gameObject.SetActive(true);
            Click(buttons[0].GetComponent<Button>());
            Assert.Equal(2, ExampleInventory.HeldBlock);
            Assert.IsType<PauseState>(Top);

            // buttons[2] is block 3, which is free, so it is held and the menu closes.
            Click(buttons[2].GetComponent<Button>());
            Assert.Equal(3, ExampleInventory.HeldBlock);
            Assert.IsType<ColorGameplayState>(Top);
        }

        [Fact]
        public void MenuButtonsSaveAndOpenTheirScreens()
        {
            var menu = OpenMenu();
            AssertSaveOptionsAndSupport<PauseState>(menu.saveWorldButton, menu.optionsButton, menu.supportButton);

            Click(menu.applyButton);
            Assert.IsType<ColorGameplayState>(Top);
        }

        [Fact]
        public void RemoveAdsStaysUnpaidUntilTheProductIsOwned()
        {
            var menu = OpenMenu();
            var store = Manager.Get<SimpleIAPManager>();
            var context = Manager.Get<ModelManager>().modulesContext;

            Click(menu.removeAdsButton);
            Click(menu.unlockAllPatternsButton);
            Click(menu.restorePurchasesButton);
            Frame(2);
            // Remove ads and unlock all patterns each request the remove-ads product, and restore
            // purchases adds no request: two entries from three clicks.
            Assert.Equal(new[] { RemoveAdsIAPProduct.productInfo, RemoveAdsIAPProduct.productInfo }, store.requestedProducts);
            Assert.Equal(2, Manager.Get<StatsManager>().removeAdsClicks);
            Assert.False(context.isAdsFree);
            Assert.True(menu.removeAdsButton.gameObject.activeSelf);

            store.SetAmountOfOwnedProduct(RemoveAdsIAPProduct.productInfo.ID, 1);
            // After the product is owned, one frame is expected to set isAdsFree, and the buttons
            // hide only on the frame after that.
            Frame();
            Assert.True(context.isAdsFree);
            Assert.True(menu.removeAdsButton.gameObject.activeSelf);
            Frame();
            Assert.False(menu.removeAdsButton.gameObject.activeSelf);
            Assert.False(menu.unlockAllPatternsButton.gameObject.activeSelf);
        }

        [Fact]
        public void OpeningShowsTheRateReminderOrAnAdUnlessAdsFree()
        {
            var ads = Manager.Get<AdsManager>();
            OpenMenu();
            // The count is 2 because starting gameplay already showed one interstitial.
            Assert.Equal(2, ads.interstitialsShown);

            StateMachine.PopState();
            Manager.Get<ModelManager>().modulesContext.isAdsFree = true;
            OpenMenu();
            Assert.Equal(2, ads.interstitialsShown);

            StateMachine.PopState();
            Manager.Get<ModelManager>().modulesContext.isAdsFree = false;
            // At 10 minutes the rate reminder is due, and the menu is expected to show it in place
            // of an interstitial.
            PlayerPrefs.SetInt("timeSinceStartup", 10);
            OpenMenu();
            Assert.IsType<RateUsState>(Top);
            Assert.Equal(2, ads.interstitialsShown);
        }

        [Fact]
        public void DebugGroupShowsForDevelopersAndResetsToATestWorld()
        {
            Assert.False(OpenMenu().debugGameObject.activeSelf);
            StateMachine.PopState();

            // The debug group is expected to show only once the developer flag is on.
            DeveloperModeBehaviour.get.isDeveloper = true;
            var menu = OpenMenu();
            Assert.True(menu.debugGameObject.activeSelf);

            Click(menu.debugEditModeButton);
            Assert.True(Engine.EditMode);

            Click(menu.debugTestWorldButton);
            // The test-world button sets "generateTestWorld" to 1 and resets the world, which
            // passes through LoadingState.
            Assert.Equal(1, PlayerPrefs.GetInt("generateTestWorld", 0));
            Assert.Equal(1, Engine.resetWorlds);
            Assert.IsType<LoadingState>(Top);
        }

        [Fact]
        public void ScrollPositionIsSavedOnCloseAndRestored()
        {
            var menu = OpenMenu();
            menu.scrollRect.verticalNormalizedPosition = 0.25f;
            Click(menu.applyButton);
            Frame();
            // The default of 1f differs from the value set, so the check proves the position was
            // written when the menu closed.
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("scrollRectYBlocks", 1f));

            Assert.Equal(0.25f, OpenMenu().scrollRect.verticalNormalizedPosition);
        }
    }
}
