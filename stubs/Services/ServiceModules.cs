// Stand-ins for the settings modules of the ad, notification and cross-promotion services, which
// only ModelManager constructs: each keeps what its constructor is given.
using System.Collections.Generic;
using Common.Waterfall;

namespace Common.Managers
{
    public class RetentionNotificationsTextsModule : ModelModule { }

    public class IOSAppURLModule : ModelModule { }

    public class AdsFreeModule : ModelModule { }

    public class GlobalBannerModule : ModelModule { }

    public class SeeOtherGamesModule : ModelModule { }

    public class TapjoyPlacementsModule : ModelModule
    {
        public readonly string[] placements;

        public TapjoyPlacementsModule(string[] placements)
        {
            this.placements = placements;
        }
    }

    public class AdWaterfallOrdersModule : ModelModule
    {
        public readonly HeyzappAdWaterfallStep.Mode heyzappMode;
        public readonly AdMobAdWaterfallStep.Mode adMobMode;

        public AdWaterfallOrdersModule(HeyzappAdWaterfallStep.Mode heyzappMode, AdMobAdWaterfallStep.Mode adMobMode)
        {
            this.heyzappMode = heyzappMode;
            this.adMobMode = adMobMode;
        }
    }

    public class LevelBasedAdRequirementsModule : ModelModule
    {
        public readonly List<string> allowedContexts;

        public LevelBasedAdRequirementsModule(List<string> allowedContexts)
        {
            this.allowedContexts = allowedContexts;
        }
    }

    public class TimeBasedAdRequirementsModule : ModelModule
    {
        public readonly List<string> allowedContexts;

        public TimeBasedAdRequirementsModule(List<string> allowedContexts)
        {
            this.allowedContexts = allowedContexts;
        }
    }
}
