/*
 * Base obstacle. It remembers its spawn pose, and Start calls Reset, which restores that pose,
 * marks the obstacle collidable and sleeps its rigidbody. The first collision of any kind clears
 * IsCollidable, and the AI jump helper skips obstacles once that is clear. Floor hits and sliding
 * report sounds credited to the main character. Instantiate and the extent methods let level code
 * place obstacles and measure their footprint.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : Sellaria_GameObject
{
    /// <summary>
    /// A bit per type so masks can combine; for example BookStack | CrackFloor is 5.
    /// </summary>
    [System.FlagsAttribute]
    public enum ObstacleTypeMask
    {
        BookStack = 1 << 0,
        BookCase = 1 << 1,
        CrackFloor = 1 << 2,
        SpinningChair = 1 << 3,
    }

    public ObstacleTypeMask Type;

    public float ImpactSoundPower;
    public float FrictionSoundPower;

    public Collider Collider;

    private ATPGameManager mo_GameManager;
    public ATPGameManager GameManager { get { return mo_GameManager; } set { mo_GameManager = value; } }

    private Quaternion mo_OriginalRotation;

	private Vector3 mv3_OriginalStartPosition;

    private bool mb_IsCollidable;
    public bool IsCollidable { get { return mb_IsCollidable; } }

    protected override void Awake()
    {
        base.Awake();
        mo_OriginalRotation = transform.localRotation;
        mv3_OriginalStartPosition = transform.position;
        // Overwrites any inspector value with the first collider among the children.
        Collider = GetComponentInChildren<Collider>();
    }

    protected override void Start()
    {
        base.Start();
        Reset();
    }

    protected virtual void OnEnable()
    {
        // A re-enabled obstacle stays at rest until something hits it.
        if (CachedRigidbody != null)
            CachedRigidbody.Sleep();
    }

    public virtual void Reset()
    {
        transform.position = mv3_OriginalStartPosition;
        transform.localRotation = mo_OriginalRotation;
        mb_IsCollidable = true;

        if (CachedRigidbody != null)
            CachedRigidbody.Sleep();
    }

    public Bounds GetBounds()
    {
        return Collider.bounds;
    }

    public override void HandleOnCollisionEnter(Collision collision)
    {
        // Cleared on any collision, including with the floor.
        mb_IsCollidable = false;

        if (collision.gameObject == mo_GameManager.MainCharacter.gameObject)
        {
        }
        else if (GameManager.ObjectIsFloorCollider(collision.gameObject))
        {
            Vector3 impactForceSum = collision.impactForceSum;
            // Only the horizontal force counts. For example, (3, 10, 4) gives a magnitude of 5,
            // which is multiplied by ImpactSoundPower.
            impactForceSum.y = 0;
            GameManager.SoundEvent(mo_GameManager.MainCharacter, impactForceSum.magnitude * ImpactSoundPower);
        }
    }

    public override void HandleOnCollisionStay(Collision collision)
    {
        if (GameManager.ObjectIsFloorCollider(collision.gameObject))
        {
            // Horizontal sliding speed on the floor, ignoring vertical motion.
            float relativeMagnitude = new Vector2(collision.relativeVelocity.x, collision.relativeVelocity.z).magnitude;
            GameManager.SoundEvent(mo_GameManager.MainCharacter, relativeMagnitude * FrictionSoundPower);
        }
    }

    /// <summary>
    /// Clones this obstacle at the given position as a child of parent. It returns a list so that
    /// stacked variants are handled the same way.
    /// </summary>
    public virtual List<Obstacle> Instantiate(Transform parent, Vector3 position)
    {
        List<Obstacle> result = new List<Obstacle>();

        GameObject o = (GameObject)Instantiate(gameObject, position, Quaternion.identity);
        o.transform.parent = parent;

        result.Add(o.GetComponent<Obstacle>());

        return result;
    }

    /// <summary>
    /// Assumes a BoxCollider; the cast fails for other collider types. The value is a world-space
    /// x.
    /// </summary>
    public virtual float GetExtentLeft()
    {
        return ((BoxCollider)Collider).bounds.min.x;
    }

    public virtual float GetExtentRight()
    {
        return ((BoxCollider)Collider).bounds.max.x;
    }

    /// <summary>
    /// Uses the collider's local z scale, not its world bounds.
    /// </summary>
    public virtual float GetDepth()
    {
        return Collider.transform.localScale.z;
    }
};
