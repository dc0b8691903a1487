using Common.Managers.States;

namespace States
{
    public class SettingsStateStartParameter : StartParameter
    {
        public bool allowMoveModeChange;
    }

    /// <summary>
    /// The settings screen is not in this code; the state keeps what it was started with.
    /// </summary>
    public class SettingsState : State
    {
        public SettingsStateStartParameter startParameter;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            startParameter = parameter as SettingsStateStartParameter;
        }
    }
}
