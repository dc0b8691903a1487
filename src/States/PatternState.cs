/*
 * Runs a pattern-selection menu over the game with a background overlay and its own ad handling.
 * StartState gives the connector apply and change-pattern callbacks, then pushes the rate-us
 * reminder when the time-based model asks for it and otherwise tries to show an ad. Apply pops
 * this state. Changing pattern stores -1 as the inventory's held pattern before asking the
 * connector to redraw its window. When a state pushed on top is popped, UnfreezeState has the
 * connector refresh its pattern list.
 */
using System.Collections.Generic;
using Assets.AssetStore.SimpleIAP;
using Common.Behaviours;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class PatternState : XCraftUIState<PatternStateConnector>
    {
        protected override bool hasBackground
        {
            get { return false; }
        }

        protected override bool hasBackgroundOverlay
        {
            get { return true; }
        }

        protected override bool autoShowAds
        {
            get
            {
                // handled by the state
                return false;
            }
        }

        private PatternStateStartParameter startParameter;
        public List<Sprite> voxelSprites = new List<Sprite>();
        bool blocksRefreshed = true;

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            // The "as" cast gives null for other parameter types; this class reads none of the
            // fields.
            startParameter = parameter as PatternStateStartParameter;

            connector.onApplyButtonClicked = OnApply;
            connector.onChangePatternButtonClicked = OnChangePattern;

            int timeSinceStartup = PlayerPrefs.GetInt("timeSinceStartup", 0);
            if (Common.Managers.Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder(timeSinceStartup))
            {
                Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<RateUsState>();

            }
            else
            {
                TryToShowAd();
            }
        }

        private void OnApply()
        {
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PopState();
        }

        private void OnChangePattern()
        {
            // Must be set before the refresh so the redraw sees the new held pattern.
            Uniblocks.ExampleInventory.HeldPattern = -1;
            connector.RefreshPatternWindow();
        }

        public override void UpdateState()
        {
            base.UpdateState();
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();
            connector.RefreshPatternList();
        }
    }
}
