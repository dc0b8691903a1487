/*
 * Drives the block picker, Pattern2State with its connector, through GameTest's shared scene. Each
 * test starts from a catalogue of 17 basic, 3 organic and 12 custom blocks with gameplay already
 * running, then pushes the picker and clicks its buttons through onClick. It checks which list
 * buttons are shown, locked and numbered, and which state ends on top. Frame plays an engine frame
 * between a click and any check that waits on a later frame, such as the picker closing or a
 * purchase being noticed.
 */
using System.Linq;
using Common.Managers;
using Common.Managers.IAP;
using States;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    public class BlockPickerTests : GameTest
    {
        public BlockPickerTests()
        {
            // Array indexes run 0–16 for basic, 17–19 for organic and 20–31 for custom, while
            // priorities restart at 1 in each category; Shown reads a button's category back
            // through these indexes.
            Engine.Blocks = Enumerable.Range(1, 17).Select(p => Block(Voxel.Category.basic, p))
                .Concat(Enumerable.Range(1, 3).Select(p => Block(Voxel.Category.organic, p)))
                .Concat(Enumerable.Range(1, 12).Select(p => Block(Voxel.Category.custom, p)))
                .ToArray();
            // Gameplay starts in the constructor, so every test pushes the picker over
            // ColorGameplayState, the state the picker is expected to close back to.
            StartGameplay();
        }

        private static Pattern2StateConnector OpenPicker()
        {
            StateMachine.PushState<Pattern2State>(new Pattern2StateStartParameter { canSave = true, allowMoveModeChange = true });
            // The connector is looked up only after a frame has played, once the pushed state has
            // had a frame to bring it into the scene.
            Frame();
            return Live<Pattern2StateConnector>();
        }

        private static Transform[] Shown(Pattern2StateConnector picker, Voxel.Category category)
        {
            // Only active buttons count. The assert then maps each blockID into Engine.Blocks, so
            // a button of another tab left active fails the test instead of being counted.
            var shown = Buttons(picker.scrollListContentView).Where(b => b.gameObject.activeSelf).ToArray();
            Assert.All(shown, b => Assert.Equal(category, Engine.Blocks[b.GetComponent<ChooseBlockButtonController>().blockID].blockCategory));
            return shown;
        }

        [Fact]
        public void TabsShowTheirBlocksAndTheOpenTabIsRestored()
        {
            var picker = OpenPicker();
            Assert.Equal(17, Shown(picker, Voxel.Category.basic).Length);

            Click(picker.categoryOrganic);
            Assert.Equal(3, Shown(picker, Voxel.Category.organic).Length);
            // Each tab holds child 0 for idle and child 1 for selected, as GameTest.Tab builds it:
            // the basic tab shows idle only, and the organic tab shows selected.
            Assert.True(picker.categoryParents[0].GetChild(0).gameObject.activeSelf);
            Assert.False(picker.categoryParents[0].GetChild(1).gameObject.activeSelf);
            Assert.True(picker.categoryParents[1].GetChild(1).gameObject.activeSelf);

            // The scroll position and the organic tab are set before apply, the picker closes over
            // a frame, and on reopening both are expected back.
            picker.scrollRect.verticalNormalizedPosition = 0.4f;
            Click(picker.applyButton);
            Frame();
            picker = OpenPicker();
            Assert.Equal(3, Shown(picker, Voxel.Category.organic).Length);
            Assert.Equal(0.4f, picker.scrollRect.verticalNormalizedPosition);
        }

        [Fact]
        public void LockedBlocksAreNumberedByAdAndPreviewed()
        {
            var basic = Shown(OpenPicker(), Voxel.Category.basic);

            // With 10 free basic blocks and 5 unlocked per ad, the 7 locked ones read "1" five
            // times, then "2" twice: blocks 11–15 fall to the first ad and 16–17 to the second.
            Assert.All(basic.Take(10), b => Assert.False(Locked(b)));
            Assert.All(basic.Skip(10), b => Assert.True(Locked(b)));
            Assert.Equal(new[] { "1", "1", "1", "1", "1", "2", "2" }, basic.Skip(10).Select(AdNumber));

            // The previews are the sprites of the five blocks the next ad would open, priorities
            // 11 to 15 in order.
            var nextFive = Engine.Blocks.Where(b => b.priority > 10 && b.priority <= 15).OrderBy(b => b.priority).Select(VoxelSprite.GetVoxelSprite);
            Assert.Equal(nextFive, ((Pattern2State)Top).voxelSprites);
        }

        [Fact]
        public void RewardedAdUnlocksTheNextBlocksUntilAllAreInReach()
        {
            var picker = OpenPicker();
            Click(picker.unlockBlocksButton);

            // One click is expected to count one watched ad while the picker stays open; 15 blocks
            // are then free and the last two need just one more ad.
            Assert.Equal(1, PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0));
            Assert.IsType<Pattern2State>(Top);
            var basic = Shown(picker, Voxel.Category.basic);
            Assert.All(basic.Take(15), b => Assert.False(Locked(b)));
            Assert.All(basic.Take(15), b => Assert.True(b.GetComponent<Image>().enabled));
            Assert.Equal(new[] { "1", "1" }, basic.Skip(15).Select(AdNumber));
            // The unlock bar is the unlockBlocksButton's parent, set up in GameTest. It stays
            // while some blocks are locked and hides once the second ad brings all 17 into reach.
            Assert.True(picker.unlockBlocksButton.transform.parent.gameObject.activeSelf);

            Click(picker.unlockBlocksButton);
            Assert.False(picker.unlockBlocksButton.transform.parent.gameObject.activeSelf);
        }

        [Fact]
        public void ChoosingAnUnlockedBlockHoldsItAndCloses()
        {
            var basic = Shown(OpenPicker(), Voxel.Category.basic);

            // basic[12] is still locked, so the click must neither hold it nor close the picker;
            // the free basic[4] does both.
            Click(basic[12].GetComponent<Button>());
            Assert.IsType<Pattern2State>(Top);

            Click(basic[4].GetComponent<Button>());
            Assert.Equal(4, ExampleInventory.HeldBlock);
            Assert.IsType<ColorGameplayState>(Top);
        }

        [Fact]
        public void RemoveAdsClosesTheMenuOnlyOnceOwned()
        {
            var store = Manager.Get<SimpleIAPManager>();
            Click(OpenPicker().removeAdsButton);
            // Two frames play before the checks, giving the purchase request time to reach the
            // store.
            Frame(2);
            Assert.Equal(new[] { RemoveAdsIAPProduct.productInfo }, store.requestedProducts);
            Assert.Equal(1, Manager.Get<StatsManager>().removeAdsClicks);
            Assert.IsType<Pattern2State>(Top);

            // Only once the store reports the product as owned does the next frame close the
            // picker.
            store.SetAmountOfOwnedProduct(RemoveAdsIAPProduct.productInfo.ID, 1);
            Frame();
            Assert.IsType<ColorGameplayState>(Top);
        }

        [Fact]
        public void MenuButtonsWorkAndDebugUnlockAllOpensEveryBlock()
        {
            var picker = OpenPicker();
            AssertSaveOptionsAndSupport<Pattern2State>(picker.saveWorldButton, picker.optionsButton, picker.supportButton);

            Click(picker.resetWorldButton);
            Assert.IsType<ResetWorldPopUpState>(Top);
            // The reset popup is popped so the debug button below is clicked with the picker on
            // top again.
            StateMachine.PopState();

            Click(picker.debugUnlockAllButton);
            Assert.IsType<ColorGameplayState>(Top);
            Frame();
            // Buttons also returns inactive children, so this checks every block in all three
            // categories, not just the open tab.
            Assert.All(Buttons(OpenPicker().scrollListContentView), b => Assert.False(Locked(b)));
        }
    }
}
