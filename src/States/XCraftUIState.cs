using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Waterfall;
using Gameplay;

namespace States
{
    /// <summary>
    /// A UI state of this game: it shows an interstitial when it starts, unless it handles ads
    /// itself or the game is ad-free.
    /// </summary>
    public class XCraftUIState<T> : UIState<T> where T : UIConnector
    {
        protected virtual bool hasBackground
        {
            get { return true; }
        }

        protected virtual bool hasBackgroundOverlay
        {
            get { return false; }
        }

        protected virtual bool autoShowAds
        {
            get { return true; }
        }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            if (autoShowAds)
                TryToShowAd();
        }

        protected void TryToShowAd()
        {
            if (!Manager.Get<ModelManager>().modulesContext.isAdsFree)
                Manager.Get<AdsManager>().ShowInterstitial();
        }
    }
}
