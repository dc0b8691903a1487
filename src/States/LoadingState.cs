/*
 * A loading screen that, on its first update, ends every state, itself included, and starts
 * ColorGameplayState.
 */
using Common.Managers;

namespace States
{
    public class LoadingState : XCraftUIState<LoadingStateConnector>
    {
        public override void UpdateState()
        {
            base.UpdateState();
            Manager.Get<StateMachineManager>().SetState<ColorGameplayState>(new GameplayStateStartParameter());
        }
    }
}
