/*
 * Tests the pattern picker against eight sprites given to PatternsManager, opened from the HUD's
 * paint button. With 5 free patterns and one more per ad, the locked buttons are numbered by the
 * ad that opens them. The tests also check choosing a pattern, the held-pattern view and the
 * return to gameplay.
 */
using System.Linq;
using Common.Managers;
using States;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    public class PatternPickerTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own eight sprites.
        /// </summary>
        private readonly Sprite[] sprites = Enumerable.Range(0, 8).Select(i => new Sprite()).ToArray();

        public PatternPickerTests()
        {
            Manager.Get<PatternsManager>().patternSprites = sprites;
        }

        private static PatternStateConnector OpenPicker()
        {
            return OpenFromHud<PatternStateConnector>(hud => hud.paintButton);
        }

        [Fact]
        public void FreePatternsAreOpenAndARewardedAdOpensTheNext()
        {
            var buttons = Buttons(OpenPicker().scrollListContentView);

            // Child 0 of each button holds the images, and the second image carries the pattern
            // sprite, in list order.
            Assert.Equal(sprites, buttons.Select(b => b.GetChild(0).GetChild(1).GetComponent<Image>().sprite));
            Assert.All(buttons.Take(5), b => Assert.False(Locked(b)));
            Assert.All(buttons.Skip(5), b => Assert.True(Locked(b)));
            // At one pattern per ad, patterns 6, 7 and 8 need 1, 2 and 3 ads.
            Assert.Equal(new[] { "1", "2", "3" }, buttons.Skip(5).Select(AdNumber));

            // Pushing the watch-ads popup is expected to count as one watched ad while leaving the
            // picker on top: buttons[5] opens and the later numbers each drop by one.
            StateMachine.PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter());
            Assert.IsType<PatternState>(Top);
            Assert.False(Locked(buttons[5]));
            Assert.True(buttons[5].GetComponent<Image>().enabled);
            Assert.Equal(new[] { "1", "2" }, buttons.Skip(6).Select(AdNumber));
        }

        [Fact]
        public void ChoosingAnOpenPatternHoldsItAndCloses()
        {
            var buttons = Buttons(OpenPicker().scrollListContentView);

            // buttons[6] is locked, so the click must keep the picker open; the open buttons[3]
            // becomes the held pattern.
            Click(buttons[6].GetComponent<Button>());
            Assert.IsType<PatternState>(Top);

            Click(buttons[3].GetComponent<Button>());
            Assert.Equal(3, ExampleInventory.HeldPattern);
            Assert.IsType<ColorGameplayState>(Top);
        }

        [Fact]
        public void HeldPatternIsShownUntilChangedAndApplyCloses()
        {
            ExampleInventory.HeldPattern = 2;
            var picker = OpenPicker();
            Assert.Equal("Your pattern:", picker.patternWindowTitle.defaultText);
            Assert.Same(sprites[2], picker.patternImage.sprite);
            // While a pattern is held, the picker shows that pattern instead of a list.
            Assert.Empty(Buttons(picker.scrollListContentView));

            Click(picker.changePattern);
            // Changing clears the held pattern to -1 and brings back all eight buttons.
            Assert.Equal(-1, ExampleInventory.HeldPattern);
            Assert.Equal("Choose your pattern:", picker.patternWindowTitle.defaultText);
            Assert.Equal(8, Buttons(picker.scrollListContentView).Length);

            Click(picker.applyButton);
            Assert.IsType<ColorGameplayState>(Top);
        }
    }
}
