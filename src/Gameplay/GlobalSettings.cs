/*
 * Holds the game-wide movement mode in a static field, walking by default.
 */
namespace Gameplay
{
    public class GlobalSettings
    {
        public enum MovingMode
        {
            WALKING,
            FLYING
        }

        public static MovingMode mode = MovingMode.WALKING;
    }
}
