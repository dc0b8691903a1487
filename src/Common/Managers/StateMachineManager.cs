using System.Collections.Generic;
using Common.Managers.States;

namespace Common.Managers
{
    /// <summary>
    /// A stack of states: only the top one is updated, the ones below it are frozen.
    /// </summary>
    public class StateMachineManager : Manager
    {
        private readonly List<State> states = new List<State>();

        public State currentState
        {
            get { return states.Count > 0 ? states[states.Count - 1] : null; }
        }

        public void SetState<T>(StartParameter parameter = null) where T : State, new()
        {
            while (states.Count > 0)
                EndTop();
            StartNew<T>(parameter);
        }

        public void PushState<T>(StartParameter parameter = null) where T : State, new()
        {
            if (currentState != null)
                currentState.FreezeState();
            StartNew<T>(parameter);
        }

        public void PopState()
        {
            EndTop();
            if (currentState != null)
                currentState.UnfreezeState();
        }

        private void StartNew<T>(StartParameter parameter) where T : State, new()
        {
            // Added before it starts, so a state may push or pop others from its StartState.
            var state = new T();
            states.Add(state);
            state.StartState(parameter);
        }

        private void EndTop()
        {
            var state = currentState;
            states.RemoveAt(states.Count - 1);
            state.EndState();
        }

        private void Update()
        {
            if (currentState != null)
                currentState.UpdateState();
        }
    }
}
