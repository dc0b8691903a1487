/*
 * Runs the block-selection menu that opens over the game. On start it assigns the connector's
 * click callbacks to handlers that push or pop states on the state machine, and it sets whether
 * the remove-ads, save and debug widgets are visible. It then opens either the rate-us reminder or
 * an ad, never both. While the menu is active, UpdateState polls the IAP manager so that an owned
 * remove-ads product updates the ads-free flag and closes the menu once. When a state pushed on
 * top returns, UnfreezeState makes the connector rebuild its locked-block display.
 */
using System.Collections.Generic;
using Assets.AssetStore.SimpleIAP;
using Common.Behaviours;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class Pattern2State : XCraftUIState<Pattern2StateConnector>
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

        /// <summary>
        /// Callers must pass a Pattern2StateStartParameter: the "as" cast yields null for any other
        /// type, and StartState and OnOptions read its fields without a null check.
        /// </summary>
        private Pattern2StateStartParameter startParameter;
        /// <summary>
        /// After StartState this refers to the connector's own list, not a copy, so it sees every
        /// later Clear and Add the connector makes.
        /// </summary>
        public List<Sprite> voxelSprites = new List<Sprite>();
        /// <summary>
        /// False while a purchase or restore started from this menu is pending; UpdateState pops
        /// the state once the product is owned and sets this back to true so the pop happens only
        /// once.
        /// </summary>
        bool blocksRefreshed = true;

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            startParameter = parameter as Pattern2StateStartParameter;
            
            // Plain assignment replaces any earlier handler, so starting the state again does not
            // stack callbacks.
            connector.onApplyButtonClicked = OnApply;
            connector.onOptionsButtonClicked = OnOptions;
            connector.onResetWorldButtonClicked = OnResetWorld;
            connector.onSaveWorldButtonClicked = OnSaveWorld;
            connector.onSupportButtonClicked = OnSupport;
            connector.onUnlockBlocksButtonClicked = OnUnlock;
            connector.onRemoveAdsButtonClicked = OnRemoveAds;
            // The button appears only for users who are not ads-free, and UpdateState keeps
            // re-checking ownership only while it is visible.
            connector.removeAdsButton.gameObject.SetActive(!Common.Managers.Manager.Get<ModelManager>().modulesContext.isAdsFree);

            // Returns 0 when the key was never stored; the time-based rate model decides from this
            // value alone.
            int timeSinceStartup = PlayerPrefs.GetInt("timeSinceStartup", 0);
            if (Common.Managers.Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder(timeSinceStartup))
            {
                Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<RateUsState>();
                
            }
            else
            {
                // Reached only when no rate reminder was pushed, so opening the menu shows at most
                // one of the two.
                TryToShowAd();
            }

            // Saving is offered only when the caller allowed it.
            connector.saveWorldButton.gameObject.SetActive(startParameter.canSave);
            voxelSprites = connector.voxelSpritesToUnlockNext;

            // The debug panel shows only in developer mode, but its three handlers are wired
            // either way.
            connector.debugGameObject.SetActive(DeveloperModeBehaviour.get.isDeveloper);
            connector.onDebugEditModeClicked = OnDebugEditMode;
            connector.onDebugTestWorldClicked = OnDebugTestWorld;
            connector.onDebugUnlockAllClicked = OnDebugUnlockAll;
        }

        /// <summary>
        /// Closes the menu by popping it; the debug unlock-all handler reuses this.
        /// </summary>
        private void OnApply()
        {
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PopState();
        }

        private void OnOptions()
        {
            // This local shadows the field, which is why the field is read through
            // this.startParameter.
            SettingsStateStartParameter startParameter = new SettingsStateStartParameter();
            startParameter.allowMoveModeChange = this.startParameter.allowMoveModeChange;
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<SettingsState>(startParameter);
        }

        private void OnSaveWorld()
        {
            // The label is set through a translation key with a default text, and ForceRefresh is
            // needed for the new key to show.
            var buttonTranslation = connector.saveWorldButton.GetComponentInChildren<TranslateText>();
            buttonTranslation.translationKey = "menu.savingworld";
            buttonTranslation.defaultText = "Saving...";
            buttonTranslation.ForceRefresh();
            // Saves synchronously inside this call, then relabels to the saved text, which stays
            // until the state is recreated.
            Uniblocks.Engine.SaveWorldInstant();
            buttonTranslation.translationKey = "menu.savedworld";
            buttonTranslation.defaultText = "Saved";
            buttonTranslation.ForceRefresh();
            Common.Managers.Manager.Get<GameCallbacksManager>().FrequentSave();
        }

        private void OnResetWorld()
        {
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<ResetWorldPopUpState>();
        }

        private void OnSupport()
        {
            SupportStateStartParameter startParameter = new SupportStateStartParameter();
            // When the support screen returns, this pops the top state, i.e. the support screen
            // itself, leaving this menu visible again.
            startParameter.onReturn = delegate ()
            {
                Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PopState();
            };
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<SupportState>(startParameter);
        }

        private void OnUnlock()
        {
            // Re-reads the connector list so the popup's parameters and this field refer to the
            // current preview of blocks an ad would unlock.
            voxelSprites = connector.voxelSpritesToUnlockNext;
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter());
        }

        private void OnRemoveAds()
        {
            var productToBuy = Common.Managers.IAP.RemoveAdsIAPProduct.productInfo;
            Common.Managers.Manager.Get<Common.Managers.IAP.SimpleIAPManager>().BuyProduct(productToBuy);
            // Arms the one-time pop in UpdateState for when the purchase shows as owned.
            blocksRefreshed = false;
            Common.Managers.Manager.Get<Common.Managers.StatsManager>().RemoveAdsClicked();
        }

        private void OnRestorePurchases()
        {
            // Same arming as for a purchase, so a successful restore also closes the menu.
            blocksRefreshed = false;
            Common.Managers.Manager.Get<Common.Managers.IAP.SimpleIAPManager>().RestorePurchases();
        }

        private void OnDebugEditMode()
        {
            Uniblocks.Engine.EditMode = true;
        }
        
        private void OnDebugTestWorld()
        {
            // Stores 1 under "generateTestWorld" before pushing the reset popup with instant
            // test-world reset requested.
            PlayerPrefs.SetInt("generateTestWorld", 1);
            var resetParameter = new ResetWorldPopUpStateStartParameter();
            resetParameter.instantTestWorldReset = true;
            Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PushState<ResetWorldPopUpState>(resetParameter);
        }

        private void OnDebugUnlockAll()
        {
            // With 99999 watched ads, the connector's unlock threshold becomes free count plus
            // 99999 times the per-ad count. After that, OnApply closes the menu.
            PlayerPrefs.SetInt("numberOfWatchedRewardedAds", 99999);
            PlayerPrefs.SetInt("levelsFinished", 99999);
            OnApply();
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // The check runs only while the button is shown; once hidden, the ads-free flag is no
            // longer refreshed here.
            if (connector.removeAdsButton.gameObject.activeSelf)
            {
                // Uses the flag from the previous call before the line below updates it, so the
                // button hides one call after ownership is detected.
                connector.removeAdsButton.gameObject.SetActive(!Common.Managers.Manager.Get<ModelManager>().modulesContext.isAdsFree);
                // Ads-free is true only when exactly one remove-ads product is owned.
                Common.Managers.Manager.Get<ModelManager>().modulesContext.isAdsFree = Common.Managers.Manager.Get<Common.Managers.IAP.SimpleIAPManager>().AmountOfOwnedProduct(Common.Managers.IAP.RemoveAdsIAPProduct.productInfo.ID) == 1;

            }
            // Fires only after a purchase or restore started here, and at most once per arming,
            // because the flag is reset right after the pop.
            if (Common.Managers.Manager.Get<Common.Managers.IAP.SimpleIAPManager>().AmountOfOwnedProduct(Common.Managers.IAP.RemoveAdsIAPProduct.productInfo.ID) == 1 && !blocksRefreshed)
            {
                Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PopState();
                blocksRefreshed = true;
            }
        }

        /// <summary>
        /// Runs when a state pushed above (unlock popup, settings, support, reset) is popped. It
        /// clears the preview sprites and then rebuilds the list, which refills the preview from
        /// the current ad count.
        /// </summary>
        public override void UnfreezeState()
        {
            base.UnfreezeState();
            connector.ResetBlocksToUnlockNext();
            connector.RefreshBlockList();
        }
    }
}
