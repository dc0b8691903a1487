// Stand-in for the ad networks and their waterfall: nothing is shown. It counts the interstitials
// asked for, and a rewarded ad plays to its end at once.
using System;
using Common.Managers;

namespace Common.Waterfall
{
    public class AdsContext
    {
        public enum ContextType
        {
            TITLE,
            GAMEPLAY,
            PAUSE,
            PATTERN
        }

        public static string ContextTypeToStringId(ContextType type)
        {
            return type.ToString().ToLowerInvariant();
        }
    }

    public class HeyzappAdWaterfallStep
    {
        public enum Mode
        {
            SHOW_INTERSTITIALS_INSTEAD_OF_REWARDED
        }
    }

    public class AdMobAdWaterfallStep
    {
        public enum Mode
        {
            SHOW_INTERSTITIALS_INSTEAD_OF_REWARDED
        }
    }

    public class AdsManager : Manager
    {
        public int interstitialsShown;

        public void ShowInterstitial()
        {
            interstitialsShown++;
        }

        public void ShowRewarded(Action onRewarded)
        {
            onRewarded();
        }
    }
}
