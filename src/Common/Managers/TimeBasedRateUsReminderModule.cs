using Common.Json;
using States;
using UnityEngine;

namespace Common.Managers
{
    public class TimeBasedRateUsReminderModule : ModelModule
    {
        private const string keyReminderMinutes = "rateus.reminder.minutes";

        public override void FillModelDescription(Model.ModelDescription descriptions)
        {
            descriptions.AddDescription(keyReminderMinutes, 10);
        }

        /// <summary>
        /// True once the play minutes reach the reminder's minutes, until RateUsState has been shown.
        /// </summary>
        public bool HasToShowRateReminder(int minutesSinceStartup)
        {
            return minutesSinceStartup >= settings.GetInt(keyReminderMinutes)
                && PlayerPrefs.GetInt(RateUsState.reminderShownKey, 0) == 0;
        }
    }
}
