/*
 * Supplies two tunable counts for unlocking patterns: how many are free, and how many one ad
 * unlocks. FillModelDescription registers their keys with defaults of 5 and 1. The getters read
 * the current values from settings, or return 9999 when the ads-free purchase is active.
 */
using Common.Json;
using Gameplay;

namespace Common.Managers
{
    public class PatternsUnlockingModule : ModelModule
    {
        private string keyNoOfFreePatterns() { return "number.free.patterns"; }
        private string keyNoOfPatternsToUnlockPerAd() { return "number.patterns.unlock.per.ad"; }

        public override void FillModelDescription(Model.ModelDescription descriptions)
        {
            descriptions.AddDescription(keyNoOfFreePatterns(), 5);
            descriptions.AddDescription(keyNoOfPatternsToUnlockPerAd(), 1);
        }

        public override void OnModelDownloaded()
        {
            //nothing here
        }

        public int GetNoOfFreePatterns()
        {
            if (contextIAP.isAdsFree)
                return 9999;
            else
                return settings.GetInt(keyNoOfFreePatterns());
        }

        public int GetNoOfPatternsToUnlockPerAd()
        {
            if (contextIAP.isAdsFree)
                return 9999;
            else
                return settings.GetInt(keyNoOfPatternsToUnlockPerAd());
        }
    }
}
