using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An abstract object pool that provides pre-allocation of objects to avoid
/// runtime allocation costs. This is useful for items like VFX or other frequently 
/// created items. Note - using the Awake function on a pooled object is not very useful
/// since you'll want to initialize pooled objects with the Start function.
/// </summary>
/// <typeparam name="T">The type of component to cache.</typeparam>
public class ComponentPool<T> : ManagerSingleton<ComponentPool<T>> where T : MonoBehaviour {

    #region Member Variables
    /// <summary>
    /// Both per-prefab maps are keyed by the prefab component, not by its GameObject.
    /// </summary>
    private Dictionary<T, List<T>> _usedByPrefab = new Dictionary<T, List<T>>();
    private Dictionary<T, List<T>> _unusedByPrefab = new Dictionary<T, List<T>>();
    /// <summary>
    /// Maps each live instance back to its prefab so Unspawn can find the right lists. Add throws
    /// if the same instance is registered as used twice.
    /// </summary>
    private Dictionary<T, T> _usedObjects = new Dictionary<T, T>();
    #endregion


    #region Public and Protected Methods

    private bool mo_SendBroadcastMessageEnabled;

    private void AddEntry(Dictionary<T, List<T>> dict, T prefab, T comp)
    {
        List<T> list;
        if (!dict.TryGetValue(prefab, out list))
        {
            list = new List<T>();
            dict.Add(prefab, list);
        }
        list.Add(comp);
    }

    private bool RemoveEntry(Dictionary<T, List<T>> dict, T prefab, T comp)
    {
        List<T> list;
        if (!dict.TryGetValue(prefab, out list))
            return false;
        // Returns false when the prefab has no list or the component is not in it; nothing is
        // changed then.
        if (list.Exists(p => p == comp))
        {
            list.Remove(comp);
            return true;
        }
        return false;
    }

    private void AddUnusedComp(T prefab, T comp)
    {
        AddEntry(_unusedByPrefab, prefab, comp);
    }

    private void AddUsedComp(T prefab, T comp)
    {
        _usedObjects.Add(comp, prefab);
        AddEntry(_usedByPrefab, prefab, comp);
    }

    /// <summary>
    /// A spawnCount of zero or less creates nothing and returns an empty list.
    /// </summary>
    private List<T> SpawnMultiple(T prefab, int spawnCount, bool enabled)
    {
        List<T> ret = new List<T>();
        for (int i = 0; i < spawnCount; i++)
        {
            // Instantiating a component clones its whole GameObject and returns the matching
            // component on the clone.
            T clone = Instantiate(prefab) as T;
            clone.gameObject.SetActive(enabled);
            if (enabled)
                AddUsedComp(prefab, clone);
            else
                AddUnusedComp(prefab, clone);
            ret.Add(clone);
        }
        return ret;
    }

    /// <summary>
    /// Spawn or prespawn pooled objects from the associated prefab. Note that if you are spawning a
    /// pooled object with a Rigidbody you will need to wake it up with either Body.WakeUp or 
    /// Body.Acticate
    /// </summary>
    /// <param name="prefab">The prefab associated with the pool.</param>
    /// <param name="spawnCount">The number of objects to spawn.</param>
    /// <param name="isPrespawn">Should the objects be immediately turned off.</param>
    /// <returns></returns>
    private List<T> SpawnOrPrespawnMultiple(T prefab, bool isPrespawn, int spawnCount = -1)
    {
        if (prefab == null)
            return null;

        List<T> ret = new List<T>();
        if (_unusedByPrefab.ContainsKey(prefab))
        {
            List<T> cache = _unusedByPrefab[prefab];
            if (cache.Count > 0)
            {
                // Example: spawnCount 5 with 3 cached reuses 3 and creates 2. With spawnCount 2
                // and 3 cached this is -1, so SpawnMultiple creates none. For a prespawn this tops
                // the unused count up to spawnCount: 3 cached plus 2 created gives 5.
                int leftOverNeedToCreate = spawnCount - cache.Count;
                if (!isPrespawn)
                {
                    int amountToSpawn = Mathf.Min(spawnCount, cache.Count);
                    for (int i = 0; i < amountToSpawn; ++i)
                    {
                        // Taking from the end of the list makes RemoveAt cheap and avoids shifting
                        // elements.
                        T poolable = cache[cache.Count - 1];
                        poolable.gameObject.SetActive(true);
                        cache.RemoveAt(cache.Count - 1);
                        AddUsedComp(prefab, poolable);
                        // Only reused objects receive OnSpawned; freshly created clones do not.
                        if (mo_SendBroadcastMessageEnabled)
                            poolable.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
                        ret.Add(poolable);
                    }
                }
                // Do remaining spawns after the spawn count changes.
                // Note this code will only run if there are some objects left over.
                List<T> leftOvers = SpawnMultiple(prefab, leftOverNeedToCreate, !isPrespawn);
                ret.AddRange(leftOvers);
                return ret;
            }
        }
        return SpawnMultiple(prefab, spawnCount, !isPrespawn);
    }


    /// <summary>
    /// Spawn a single instance of the pooled object.
    /// </summary>
    /// <param name="prefab">The prefab that will be spawned.</param>
    /// <returns>A spawned object.</returns>
    public T SpawnOne(T prefab)
    {
        // Always asks for exactly one object and returns the first element of the resulting list.
        return SpawnOrPrespawnMultiple(prefab, false, 1)[0];
    }

    /// <summary>
    /// Spawn multiple instances of objects from the pool.
    /// </summary>
    /// <param name="prefab">The prefab that will be spawned.</param>
    /// <param name="count">The number of instances to spawn.</param>
    /// <returns>A list of spawned objects.</returns>
    public List<T> Spawn(T prefab, int count)
    {
        return SpawnOrPrespawnMultiple(prefab, false, count);
    }


    public bool IsAvailablePreloaded(T prefab)
    {
        // A prefab that was never preloaded or spawned has no entry here.
        if (!_unusedByPrefab.ContainsKey(prefab))
            return false;
        List<T> cache = _unusedByPrefab[prefab];
        return (cache.Count > 0);
    }

    /// <summary>
    /// Prespawn a number of items from the pool. They will be in the unused category
    /// so that they can be triggered using the Spawn call.
    /// </summary>
    /// <param name="prefab">Prefab that will be prespawned</param>
    /// <param name="count">Count of prefabs to create for the object.</param>
    public List<T> PreLoad(T prefab, int count)
    {
        return SpawnOrPrespawnMultiple(prefab, true, count);
    }

    /// <summary>
    /// Unspawns an instance of a pooled object. This object will be returned to the pool
    /// for later use. Don't destroy a pooled object, use this method instead.
    /// </summary>
    /// <param name="objectToUnspawn">The object to be returned to the pool.</param>
    /// <returns>True if the object was successfully unspawned and returned back to the
    /// pool, otherwise false if the object could not be unspawned back to the pool.</returns>
    public bool Unspawn(T objectToUnspawn)
    {
        if (objectToUnspawn == null)
            return false;

        T prefab;
        // Rejects objects that were not spawned by this pool or were already unspawned, so a
        // second Unspawn of the same object returns false.
        if (!_usedObjects.TryGetValue(objectToUnspawn, out prefab))
        {
            Debug.LogError("PoolManager - Unspawn objectToDestroy not found in used objects");
            return false;
        }
        _usedObjects.Remove(objectToUnspawn);
        RemoveEntry(_usedByPrefab, prefab, objectToUnspawn);
        AddEntry(_unusedByPrefab, prefab, objectToUnspawn);
        // Deactivated only after the bookkeeping, so the object is already in the unused list when
        // its disable handlers run.
        objectToUnspawn.gameObject.SetActive(false);
        return true;
    }

    #endregion

}
