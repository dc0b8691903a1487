using Common.Managers.States;
namespace States
{
    /// <summary>
    /// Settings passed to PauseState when it starts.
    /// </summary>
    public class PauseStateStartParameter : StartParameter
    {
        public bool canSave;
        public bool allowMoveModeChange;
    }
}
