/*
 * An obstacle that spins about Y, with velocity reset on Reset and OnEnable. While the main
 * character is within Radius, it plays FX and adds a multiplier of MaxRatio keyed by this object;
 * when the character leaves, both are removed.
 */
using UnityEngine;

public class SpinningChairObstacle : Obstacle {
    public ParticleSystem InRangeFX;
    public float Radius = 5.0f;
    public float MaxRatio = 2.0f;

    public override void Reset() {
        base.Reset();
        UpdateVelocity();
        CachedRigidbody.WakeUp();
    }

    protected override void OnEnable() {
        base.OnEnable();
        UpdateVelocity();
    }

    void UpdateVelocity() {
        CachedRigidbody.velocity = Vector3.zero;
        CachedRigidbody.angularVelocity = new Vector3(0.0f, 1.0f, 0.0f);
    }

    protected void Update() {
        // Comparing squared distance with Radius squared avoids a square root.
        if ((GameManager.MainCharacter.CachedTransform.position - CachedTransform.position).sqrMagnitude < Radius * Radius) {
            // Whether the FX is playing serves as the in-range flag, so the multiplier is added
            // once per entry and removed once per exit.
            if (!InRangeFX.isPlaying) {
                InRangeFX.Play();
                GameManager.MainCharacter.AddMultiplier(gameObject, MaxRatio);
            }
        }
        else if (InRangeFX.isPlaying) {
            InRangeFX.Stop();
            GameManager.MainCharacter.RemoveMultiplier(gameObject);
        }
    }

    public void OnDrawGizmos() {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
