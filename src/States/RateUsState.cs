/*
 * Records in PlayerPrefs that the rate-us reminder was shown, which makes
 * TimeBasedRateUsReminderModule stop asking for it.
 */
using Common.Managers.States;
using UnityEngine;

namespace States
{
    public class RateUsState : State
    {
        public const string reminderShownKey = "rateUsReminderShown";

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            PlayerPrefs.SetInt(reminderShownKey, 1);
        }
    }
}
