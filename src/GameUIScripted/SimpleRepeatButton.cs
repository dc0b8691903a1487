/*
 * A SimpleRepeatArea under another namespace, adding nothing of its own.
 */
namespace GameUIScripted
{
    public class SimpleRepeatButton : GameUI.SimpleRepeatArea
    {
    }
}
