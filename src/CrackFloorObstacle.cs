/*
 * Floor obstacle that reports noise while the main character is inside its trigger, in proportion
 * to the character's horizontal speed.
 */
using UnityEngine;

public class CrackFloorObstacle : Obstacle
{
    public override void HandleOnTriggerEnter(Collider thisCollider, Collider otherCollider)
    {
        // Forwarded so the first frame of contact makes noise as well.
        HandleOnTriggerStay(thisCollider, otherCollider);
    }

    public override void HandleOnTriggerStay(Collider thisCollider, Collider otherCollider)
    {
        if (otherCollider.gameObject == GameManager.MainCharacter.Collider.gameObject)
        {
            // Uses the magnitude of x velocity, so moving either way makes noise.
            float sound = Mathf.Abs(GameManager.MainCharacter.CachedRigidbody.velocity.x) * 0.1f * Time.fixedDeltaTime;
            GameManager.SoundEvent(GameManager.MainCharacter, sound);
        }
    }
}
