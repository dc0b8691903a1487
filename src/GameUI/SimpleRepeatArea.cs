/*
 * Tracks whether a pointer is held on a UI element, set by the event system's pointer down and up
 * callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameUI
{
    /// <summary>
    /// Pressed from pointer down until pointer up.
    /// </summary>
    public class SimpleRepeatArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool pressed { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // All pointers share one flag, so any pointer going up clears it.
            pressed = false;
        }
    }
}
