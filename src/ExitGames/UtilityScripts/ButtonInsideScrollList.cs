using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ExitGames.UtilityScripts
{
    /// <summary>
    /// Detects if the user has clicked on a button inside a scroll list and makes sure the scrolling doesn't get interrupted if the finger stays on the button for too long.
    /// </summary>
    public class ButtonInsideScrollList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {

        private ScrollRect scrollRect;

        private void Start()
        {
            // Looked up once; with no ScrollRect above it, presses change nothing.
            this.scrollRect = GetComponentInParent<ScrollRect>();
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (this.scrollRect != null)
            {
                // Stops any fling and disables scrolling, so holding the button isn't taken over
                // as a scroll drag.
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            // Re-enables scrolling on release, undoing OnPointerDown.
            if (this.scrollRect != null && !this.scrollRect.enabled)
            {
                this.scrollRect.enabled = true;
            }
        }
    }
}
