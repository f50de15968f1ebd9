using UnityEngine;

/// <summary>
/// Makes the character jump on its own when an obstacle ahead is low enough to clear.
/// </summary>
public class ATPMainCharacterController_AIAssist : ATPMainCharacterController
{
    public ATPGameManager GameManager;

	protected void Update()
    {
        if (GameFlowManager.IsPaused())
            return;

        foreach (Obstacle obstacleInfo in GameManager.Obstacles)
        {
            if (obstacleInfo.IsCollidable)
            {
                Bounds b1 = obstacleInfo.GetBounds();
                Bounds b2 = Control.ControlledObject.Collider.bounds;

                // Overlap is tested on y and z only, meaning the obstacle shares the runner's
                // lane; x is handled by the jump window below.
                if (b1.min.y < b2.max.y && b1.max.y > b2.min.y &&
                    b1.min.z < b2.max.z && b1.max.z > b2.min.z)
                {
                    if (b1.max.y - b1.min.y < Control.GetCurrentJumpHeight())
                    {
                        // The window runs from half a jump's travel before the obstacle centre up
                        // to touching distance. With speed 4, jump time 1.8 and centre 10,
                        // endJumpX is 10 - 0.9 * 4 = 6.4.
                        float startJumpX = b1.center.x - (b1.extents.x + b2.extents.x) * Mathf.Sign(Control.SideSpeed);
                        float endJumpX = b1.center.x - Control.GetCurrentJumpTime() / 2 * Control.SideSpeed;

                        float playerPosX = b2.center.x;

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
