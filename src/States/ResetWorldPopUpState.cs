/*
 * A pop-up that either pops itself on return, or resets the world and replaces the whole stack
 * with LoadingState.
 */
using Common.Managers;
using Common.Managers.States;

namespace States
{
    public class ResetWorldPopUpState : XCraftUIState<ResetWorldPopUpStateConnector>
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            this.connector.onReturnButtonClicked = OnReturn;
            this.connector.onResetButtonClicked = OnReset;

            var resetParameter = parameter as ResetWorldPopUpStateStartParameter;
            // This is checked after the handlers are set, so a test can reset on start. The state
            // is already on the stack, so SetState ends it too.
            if (resetParameter != null && resetParameter.instantTestWorldReset)
                OnReset();
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnReset()
        {
            Uniblocks.Engine.ResetWorld();
            Manager.Get<StateMachineManager>().SetState<LoadingState>();
        }
    }
}
