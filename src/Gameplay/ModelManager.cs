/*
 * Builds the game's list of model modules and keeps typed references to most of them in public
 * fields, so other code can read their settings. modelVersion reports 5 to the base manager. Title
 * and gameplay ad context ids go to the level-based ad requirements module, and pause and pattern
 * ids go to the time-based one. The Tapjoy module gets eight placement names, each paired with a
 * "_nofloor" twin.
 */
using System.Collections.Generic;
using Common.Managers;
using Common.Waterfall;

namespace Gameplay {
	public class ModelManager : AbstractModelManager {

		public RetentionNotificationsTextsModule retentionNotificationsTexts;
		public IOSAppURLModule iOSAppURL;
		public AdsFreeModule adsFree;
		public TimeBasedRateUsReminderModule timeBasedRateUs;
		public LevelBasedAdRequirementsModule levelBasedAdRequirements;
		public TimeBasedAdRequirementsModule timeBasedAdRequirements;
		public BlocksUnlockingModule blocksUnlocking;
		public PatternsUnlockingModule patternsUnlocking;
		public GlobalBannerModule globalBanner;
		public SeeOtherGamesModule sog;

		protected override int modelVersion {
			get { return 5; }
		}

		/// <summary>
		/// Each field is assigned inside its Add call, so the field and the list entry are the same
		/// instance.
		/// </summary>
		protected override List<ModelModule> ConstructModelModules() {
			var result = new List<ModelModule>();

            result.Add(retentionNotificationsTexts = new RetentionNotificationsTextsModule());
            result.Add(adsFree = new AdsFreeModule());
            result.Add(iOSAppURL = new IOSAppURLModule());
            result.Add(timeBasedRateUs = new TimeBasedRateUsReminderModule());
            result.Add(blocksUnlocking = new BlocksUnlockingModule());
            result.Add(patternsUnlocking = new PatternsUnlockingModule());

			var allowedInitial = new List<string> {
				AdsContext.ContextTypeToStringId (AdsContext.ContextType.TITLE),
				AdsContext.ContextTypeToStringId (AdsContext.ContextType.GAMEPLAY)
			};
			result.Add (levelBasedAdRequirements = new LevelBasedAdRequirementsModule(allowedInitial));

			var allowedAlways = new List<string> {
				AdsContext.ContextTypeToStringId (AdsContext.ContextType.PAUSE),
				AdsContext.ContextTypeToStringId (AdsContext.ContextType.PATTERN)
			};
			result.Add (timeBasedAdRequirements = new TimeBasedAdRequirementsModule(allowedAlways));

			result.Add(globalBanner = new GlobalBannerModule());

			// The Tapjoy placements and waterfall order modules get no field and are reachable
			// only through the returned list.
			result.Add(new TapjoyPlacementsModule(new string[] {
				"Title",
				"Title_nofloor",
				"Pause",
				"Pause_nofloor",
				"Gameplay",
				"Gameplay_nofloor",
				"Getpatterns",
				"Getpatterns_nofloor"
			}));

			// Both waterfall steps are set to show interstitials in place of rewarded ads.
			result.Add(new AdWaterfallOrdersModule(HeyzappAdWaterfallStep.Mode.SHOW_INTERSTITIALS_INSTEAD_OF_REWARDED, AdMobAdWaterfallStep.Mode.SHOW_INTERSTITIALS_INSTEAD_OF_REWARDED));

			result.Add(sog = new SeeOtherGamesModule());

			return result;
		}
	}
}
