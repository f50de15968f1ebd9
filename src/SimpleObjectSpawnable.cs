/*
 * Spawnable is the base of pooled scene objects: Awake caches the transform, game object and
 * rigidbody, and Reinit resets the transform and fires registered callbacks. SimpleObjectSpawnable
 * records its starting local transform in Awake and restores it on each Reinit, optionally with a
 * random offset. It then shows or hides itself according to a static spawn request. Awake must run
 * before Reinit, since the cached references are empty until then.
 */
using UnityEngine;

public class SimpleObjectSpawnable : Spawnable
{
    public delegate bool SpawnRequest(ItemType itemType);

    /// <summary>
    /// Called when want check if Respawner can spawn a CollectableObject
    /// </summary>
    public static SpawnRequest CanSpawnRequest;

    // set a it to true if you want forceAlwaysSpawn CanSpawnRequest
    public bool IsAlwaysSpawned = false;

    [SerializeField]
    private ItemType OwnItemType;

    private Vector3 _positionInit;
    private Quaternion _rotationInit;
    private Vector3 _scaleInit;

    [SerializeField]
    private Vector3 _offsetRandomSpawnPosition = Vector3.zero;

    public override void Reinit()
    {
        base.Reinit();
        // Restoring the Awake values after base.Reinit replaces the transform reset done there.
        transform.localRotation = _rotationInit;
        transform.localPosition = _positionInit;
        transform.localScale = _scaleInit;

        if (_offsetRandomSpawnPosition != Vector3.zero)
        {
            // Adds a random vector from VectorTools.RandomRange, bounded by the negated offset and
            // the offset itself.
            CachedTransform.localPosition += VectorTools.RandomRange(-_offsetRandomSpawnPosition, _offsetRandomSpawnPosition);
        }

        // A hidden object stays in place and is only deactivated, so the next Reinit can show it
        // again.
        CachedGameObject.SetActive(MustSpawn());
    }

    protected bool MustSpawn()
    {
        // With no request subscribed, the object always spawns. With several handlers subscribed,
        // only the last handler's result counts, as with any multicast delegate.
        return (IsAlwaysSpawned || CanSpawnRequest == null || CanSpawnRequest(OwnItemType));
    }

    public override void Awake()
    {
        base.Awake();
        _rotationInit = transform.localRotation;
        _positionInit = transform.localPosition;
        _scaleInit = transform.localScale;
    }
}

public abstract class Spawnable : MonoBehaviour
{
    public delegate void ReinitCallback();

    /// <summary>cached transform of this object</summary>
    private Transform _cachedTransform;

    /// <summary>cached rigidbody of this object</summary>
    private Rigidbody _cachedRigidbody;

    /// <summary> Cached Game object of this object </summary>
    private GameObject _cachedGameObject;

    /// <summary> Callback list to be called when Reinit is called</summary>
    [SerializeField]
    private ReinitCallback _reinitCallbacks;

    public Transform CachedTransform { get { return _cachedTransform; } }
    public Rigidbody CachedRigidbody { get { return _cachedRigidbody; } }
    public GameObject CachedGameObject { get { return _cachedGameObject; } }

    public ReinitCallback ReinitCallbacks
    {
        get { return _reinitCallbacks; }
        set { _reinitCallbacks = value; }
    }

    public virtual void Awake()
    {
        _cachedTransform = transform;
        _cachedGameObject = gameObject;
        // Cached once; it may be null when the object has no Rigidbody.
        _cachedRigidbody = rigidbody;
    }

    public virtual void Reinit()
    {
        // The transform is reset before the callbacks run, so they see the reset state.
        _cachedTransform.ChangeTransformToIndentity();

        if (ReinitCallbacks != null)
        {
            ReinitCallbacks();
        }
    }

    public virtual void Preload()
    {
    }

    public static Spawnable ShowAllDebugObject(Spawnable spawnablePrefab, Transform transf)
    {
        Spawnable instance = Instantiate(spawnablePrefab) as Spawnable;
        // Marks the root and every child with TempObjectToDestroy before the instance is parented
        // under transf.
        TempObjectToDestroy tempDestroy = instance.CachedGameObject.AddComponent<TempObjectToDestroy>();
        tempDestroy.OnAwake();
        instance.CachedTransform.AddComponentOnAllChilds<TempObjectToDestroy>();
        instance.CachedTransform.parent = transf;
        instance.CachedTransform.ChangeTransformToIndentity();

        return instance;
    }

    public static void HideAllDebugObject(Spawnable simpleObject)
    {
        // Destroys the object at once rather than at the end of the frame.
        DestroyImmediate(simpleObject.CachedGameObject);
    }
}

public class SpawnableObjectPool : ComponentPool<Spawnable> { }
