/*
 * Start options for the pattern menu: saving allowed, move-mode change allowed.
 */
using Common.Managers.States;
namespace States
{
    public class PatternStateStartParameter : StartParameter
    {
        public bool canSave;
        public bool allowMoveModeChange;
    }
}
