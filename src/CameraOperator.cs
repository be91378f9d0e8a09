/*
 * Turns scroll and jump requests for a grid point into one ScrollToEvent, with animated true for
 * ScrollTo and false for JumpTo; with no subscribers the request is dropped.
 */
using UnityEngine;

namespace PELNEZA
{
    public class CameraOperator
    {
        public delegate void ScrollToEventHandler(GridPoint gridPoint, bool animated);

        public event ScrollToEventHandler ScrollToEvent;

        private void FireScrollToEvent(GridPoint gridPoint, bool animated)
        {
            if (ScrollToEvent != null)
            {
                ScrollToEvent(gridPoint, animated);
            }
        }

        public void ScrollTo(GridPoint gridPoint)
        {
            FireScrollToEvent(gridPoint, true);
        }

        public void JumpTo(GridPoint gridPoint)
        {
            FireScrollToEvent(gridPoint, false);
        }
    }
}
