/*
 * Start options for the block menu: saving allowed, move-mode change allowed.
 */
using Common.Managers.States;
namespace States
{
    public class Pattern2StateStartParameter : StartParameter
    {
        public bool canSave;
        public bool allowMoveModeChange;
    }
}
