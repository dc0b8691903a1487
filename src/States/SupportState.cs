using System;
using Common.Managers.States;

namespace States
{
    public class SupportStateStartParameter : StartParameter
    {
        public Action onReturn;
    }

    /// <summary>
    /// The support screen is not in this code; the state keeps what it was started with.
    /// </summary>
    public class SupportState : State
    {
        public SupportStateStartParameter startParameter;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            startParameter = parameter as SupportStateStartParameter;
        }
    }
}
