/*
 * Base state whose empty hooks StateMachineManager calls: start on entry, update while on top,
 * freeze and unfreeze around pushes and pops, end on removal.
 */
namespace Common.Managers.States
{
    public class StartParameter
    {
    }

    public class State
    {
        public virtual void StartState(StartParameter parameter)
        {
        }

        public virtual void UpdateState()
        {
        }

        public virtual void FreezeState()
        {
        }

        public virtual void UnfreezeState()
        {
        }

        public virtual void EndState()
        {
        }
    }
}
