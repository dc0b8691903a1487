/*
 * Registers a free count and a per-ad unlock count for each of three block categories, defaulting
 * to 10 and 5. Its getters return those counts, or 9999 instead while the shared context is
 * ad-free. AbstractModelManager.Awake fills the description and then sets settings and contextIAP,
 * so the getters work only after that Awake has run.
 */
using Common.Json;

namespace Common.Managers
{
    /// <summary>
    /// Free blocks and blocks unlocked per ad for each block category, as PatternsUnlockingModule
    /// does for patterns.
    /// </summary>
    public class BlocksUnlockingModule : ModelModule
    {
        /// <summary>
        /// Each key must match an entry added in FillModelDescription, or GetInt throws.
        /// </summary>
        private const string keyNoOfFreeBasicBlocks = "number.free.basic.blocks";
        private const string keyNoOfFreeOrganicBlocks = "number.free.organic.blocks";
        private const string keyNoOfFreeCustomBlocks = "number.free.custom.blocks";
        private const string keyNoOfBasicBlocksToUnlockPerAd = "number.basic.blocks.unlock.per.ad";
        private const string keyNoOfOrganicBlocksToUnlockPerAd = "number.organic.blocks.unlock.per.ad";
        private const string keyNoOfCustomBlocksToUnlockPerAd = "number.custom.blocks.unlock.per.ad";

        public override void FillModelDescription(Model.ModelDescription descriptions)
        {
            descriptions.AddDescription(keyNoOfFreeBasicBlocks, 10);
            descriptions.AddDescription(keyNoOfFreeOrganicBlocks, 10);
            descriptions.AddDescription(keyNoOfFreeCustomBlocks, 10);
            descriptions.AddDescription(keyNoOfBasicBlocksToUnlockPerAd, 5);
            descriptions.AddDescription(keyNoOfOrganicBlocksToUnlockPerAd, 5);
            descriptions.AddDescription(keyNoOfCustomBlocksToUnlockPerAd, 5);
        }

        /// <summary>
        /// Example: with ads on, GetNoOfFreeBasicBlocks gives 10 and
        /// GetNoOfBasicBlocksToUnlockPerAd gives 5; once isAdsFree is set, both give 9999.
        /// </summary>
        public int GetNoOfFreeBasicBlocks() { return GetUnlessAdsFree(keyNoOfFreeBasicBlocks); }
        public int GetNoOfFreeOrganicBlocks() { return GetUnlessAdsFree(keyNoOfFreeOrganicBlocks); }
        public int GetNoOfFreeCustomBlocks() { return GetUnlessAdsFree(keyNoOfFreeCustomBlocks); }
        public int GetNoOfBasicBlocksToUnlockPerAd() { return GetUnlessAdsFree(keyNoOfBasicBlocksToUnlockPerAd); }
        public int GetNoOfOrganicBlocksToUnlockPerAd() { return GetUnlessAdsFree(keyNoOfOrganicBlocksToUnlockPerAd); }
        public int GetNoOfCustomBlocksToUnlockPerAd() { return GetUnlessAdsFree(keyNoOfCustomBlocksToUnlockPerAd); }

        /// <summary>
        /// isAdsFree is read on every call, so setting it changes the results without rebuilding
        /// the model.
        /// </summary>
        private int GetUnlessAdsFree(string key)
        {
            // 9999 acts as no limit for ad-free purchasers.
            return contextIAP.isAdsFree ? 9999 : settings.GetInt(key);
        }
    }
}
