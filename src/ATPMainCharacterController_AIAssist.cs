/*
 * Automatic jump helper. For each collidable obstacle that overlaps the character in y and z, and
 * that is lower than the current jump height, it works out an x window before the obstacle. It
 * sends a jump when the character's center lies inside that window and the control allows jumping.
 */
using UnityEngine;

public class ATPMainCharacterController_AIAssist : ATPMainCharacterController
{
    public ATPGameManager GameManager;

	protected void Update()
    {
        if (GameFlowManager.IsPaused())
            return;

        foreach (Obstacle obstacle in GameManager.Obstacles)
        {
            if (obstacle.IsCollidable)
            {
                Bounds obstacleBounds = obstacle.GetBounds();
                Bounds characterBounds = Control.ControlledObject.Collider.bounds;

                if (obstacleBounds.min.y < characterBounds.max.y && obstacleBounds.max.y > characterBounds.min.y &&
                    obstacleBounds.min.z < characterBounds.max.z && obstacleBounds.max.z > characterBounds.min.z)
                {
                    if (obstacleBounds.max.y - obstacleBounds.min.y < Control.GetCurrentJumpHeight())
                    {
                        // The point where the character's edge meets the obstacle's edge.
                        float startJumpX = obstacleBounds.center.x - (obstacleBounds.extents.x + characterBounds.extents.x) * Mathf.Sign(Control.SideSpeed);
                        // For example, with obstacle center 10, combined extents 0.75, speed 4 and
                        // jump time 1.8, startJumpX is 9.25 and endJumpX is 10 - 0.9·4 = 6.4. A
                        // jump fires for an x from 6.4 up to, but not including, 9.25.
                        float endJumpX = obstacleBounds.center.x - Control.GetCurrentJumpTime() / 2 * Control.SideSpeed;

                        float playerPosX = characterBounds.center.x;

                        if (playerPosX >= endJumpX && playerPosX < startJumpX)
                        {
                            if (Control.CanJump())
                                Control.Jump.Send(true);
                        }
                    }
                }
            }
        }
	}
}
