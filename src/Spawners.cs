/*
 * Spawner<T> is a Spawnable that draws one object of its prefab from SpawnableObjectPool, parents
 * it under itself and resets it, and returns it to the pool when disabled. MultiCollectableSpawner
 * sits above several CollectableSpawners and enables one of them per Spawn, chosen by a static
 * request or at random. ModelPatternSpawner and SimpleObjectSpawner only fix the spawned type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiCollectableSpawner : MonoBehaviour
{
    public delegate bool SpawnRequest(List<CollectableSpawner> collectableSpawnerList, ref CollectableType itemIndex);

    /// <summary>
    /// Called when want check if Respawner can spawn a CollectableObject
    /// </summary>
    public static SpawnRequest CanSpawnRequest;

    // set a it to true if you want forceAlwaysSpawn CanSpawnRequest
    public bool IsAlwaysSpawned = false;

    [SerializeField]
    private List<CollectableSpawner> _collectableSpawners = new List<CollectableSpawner>();
    /// <summary>
    /// A value of -1 means nothing is enabled; Unspawn reads this index to disable the chosen
    /// spawner.
    /// </summary>
    private int _itemIndex = -1;

    public void Spawn()
    {
        // Count acts as "no choice": a spawn forced or made with no request takes a random
        // spawner of the list.
        CollectableType itemType = CollectableType.Count;
        if (IsAlwaysSpawned || CanSpawnRequest == null || CanSpawnRequest(_collectableSpawners, ref itemType))
        {
            // Random.Range with ints excludes the upper bound, so three spawners give 0, 1 or 2.
            // An empty list gives 0, which the check below catches. A requested type missing from
            // the list gives -1. When the request refuses, the previous index is kept.
            _itemIndex = itemType == CollectableType.Count ? Random.Range(0, _collectableSpawners.Count) : _collectableSpawners.FindIndex(p => p.CollectableSpawnerType == itemType);
            if (_itemIndex == -1 || _itemIndex >= _collectableSpawners.Count)
            {
                return;
            }
            _collectableSpawners[_itemIndex].EnableSpawner();
        }
    }

    public void Unspawn()
    {
        if (_itemIndex == -1 || _itemIndex >= _collectableSpawners.Count)
        {
            return;
        }

        _collectableSpawners[_itemIndex].DisableSpawner();
    }
}

public class ModelPatternSpawner : Spawner<Spawnable>
{
}

public class SimpleObjectSpawner : Spawner<SimpleObjectSpawnable>
{
}

public class Spawner<T> : Spawnable where T : Spawnable
{
    [SerializeField]
    protected T mo_Prefab;
    protected T mo_SpawnedObject;

    public Vector3 LocalPosition
    {
        get { return CachedTransform.localPosition; }
        set { CachedTransform.localPosition = value; }
    }

    public Quaternion LocalRotation
    {
        get { return CachedTransform.localRotation; }
        set { CachedTransform.localRotation = value; }
    }

    public Vector3 LocalScale
    {
        get { return CachedTransform.localScale; }
        set { CachedTransform.localScale = value; }
    }

    public virtual T Prefab
    {
        get { return mo_Prefab; }
        set { mo_Prefab = value; }
    }

    public override void Reinit()
    {
        // Resets only the spawned object. Base Reinit is not called, so the spawner's own
        // transform stays as placed.
        if (mo_SpawnedObject)
        {
            mo_SpawnedObject.Reinit();
        }
    }

    protected virtual T GetPrefabToSpawn()
    {
        return Prefab;
    }

    protected virtual bool MustSpawn()
    {
        return true;
    }

    public virtual bool IsStateManagedByPathComponent()
    {
        return true;
    }

    public virtual void EnableSpawner()
    {
        // Holds at most one object; a second call while an object is held does nothing.
        if (mo_SpawnedObject == null && MustSpawn())
        {
            T prefab = GetPrefabToSpawn();
            // Checked before SpawnOne, so only objects the pool had not preloaded run their own
            // Preload.
            bool isAvailablePreloaded = SpawnableObjectPool.Instance.IsAvailablePreloaded(prefab);
            mo_SpawnedObject = SpawnableObjectPool.Instance.SpawnOne(prefab) as T;
            mo_SpawnedObject.transform.parent = transform;
            if (!isAvailablePreloaded)
            {
                mo_SpawnedObject.Preload();
            }
            // Resets the new object; a SimpleObjectSpawnable, for example, gets back its stored
            // local transform and its visibility.
            Reinit();
        }
    }

    public virtual void DisableSpawner()
    {
        if (mo_SpawnedObject)
        {
            SpawnableObjectPool.Instance.Unspawn(mo_SpawnedObject);
            // Clearing the reference lets the next EnableSpawner draw a new object.
            mo_SpawnedObject = null;
        }
    }

    public override void Preload()
    {
        base.Preload();

        // Without a prefab there is nothing to spawn, so this spawner stays empty while the block
        // keeps loading.
        if (GetPrefabToSpawn() == null)
        {
            Debug.Log("PathComponent - invalid PathObjectInfo - prefab is null : " + this.name);
            return;
        }

        EnableSpawner();
    }
}
