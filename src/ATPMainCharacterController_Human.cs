/*
 * Touch controller for the main character. It handles input only when exactly one touch is
 * assigned. A drag adds to the speed change and keeps the speed from decaying that frame, and an
 * upward swipe sends a jump.
 */
using UnityEngine;

public class ATPMainCharacterController_Human : ATPMainCharacterController
{
	protected void Update()
    {
        if (GameFlowManager.IsPaused())
            return;

        // Set before reading input, so decay comes back on any frame without a drag.
        if (Control != null)
            Control.CanSlowDown = true;

        if (Control != null && InputController.GetInstance() != null)
        {
            if (GetInputControl().AssignedTouches != null &&
                GetInputControl().AssignedTouches.Count == 1)
            {
                TouchInfo info = GetInputControl().AssignedTouches[0].GetTouchInfo();

                if ( ! info.IsTapped())
                {
                    float speed = info.GetDeltaPos().x;
                    // A screen-width-relative drag. For example, 100 px on a 1000 px screen with
                    // MaxSpeed 6 adds 0.1·6·1.5 = 0.9.
                    speed = speed / Screen.width * Control.MaxSpeed * 1.5f;

                    Control.SpeedChange += speed;
                    Control.CanSlowDown = false;
                }

                if (info.IsSwiped())
                {
                    // The swipe must lean mostly upward.
                    if (info.GetSwipeDirection().y > 0.4f)
                    {
                        Control.Jump.Send(true);
                    }
                }
            }
        }
	}
}
