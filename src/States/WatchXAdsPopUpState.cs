using Common.Managers;
using Common.Managers.States;
using Common.Waterfall;
using UnityEngine;

namespace States
{
    public class WatchXAdsPopUpStateStartParameter : StartParameter
    {
    }

    /// <summary>
    /// Shows a rewarded ad; once it is watched, counts it and closes, so the state below refreshes.
    /// </summary>
    public class WatchXAdsPopUpState : State
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            Manager.Get<AdsManager>().ShowRewarded(() =>
            {
                PlayerPrefs.SetInt("numberOfWatchedRewardedAds", PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0) + 1);
                Manager.Get<StateMachineManager>().PopState();
            });
        }
    }
}
