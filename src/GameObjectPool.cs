using System.Collections.Generic;
using UnityEngine;

/**
 * Pooling implementation for the game objects we spawn and destroy a lot to
 * increase performance. It stores unused objects and provides functions
 * to aquire and dispose them after usage.
 */
public class GameObjectPool : ManagerSingleton<GameObjectPool>
{
    /// <summary>
    /// Indicates if OnSpawned-Message should be sent. Newly created instances never receive
    /// OnSpawned; only reused ones do, and only when this flag is set.
    /// </summary>
    public bool mo_SendBroadcastMessageEnabled = false;

    /// <summary> Stores used game objects by prefab </summary>
    public Dictionary<Object, List<GameObject>> mdo_UsedByPrefab =
        new Dictionary<Object, List<GameObject>>();
    
    /// <summary> Stores unused game objects by prefab </summary>
    public Dictionary<Object, List<GameObject>> mdo_UnusedByPrefab =
        new Dictionary<Object, List<GameObject>>();
    
    /// <summary> Stores used game objects by themselves for faster despawning </summary>
    public Dictionary<GameObject, Object> mdo_Used =
        new Dictionary<GameObject, Object>();

    /// <summary>
    /// add an entry to the target dictionary.
    /// </summary>
    /// <param name="dict"></param>
    /// <param name="prefab"></param>
    /// <param name="go"></param>
    private void AddEntry(Dictionary<Object, List<GameObject>> dict, Object prefab, GameObject go)
    {
        List<GameObject> curList;
        if (!dict.TryGetValue(prefab, out curList))
        {
            curList = new List<GameObject>();
            dict.Add(prefab, curList);     
        }

        curList.Add(go);
    }

    /// <summary>
    /// removes the given game object ref from the target dictionary.
    /// </summary>
    /// <param name="dict"></param>
    /// <param name="prefab"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    private bool RemoveEntry(Dictionary<Object, List<GameObject>> dict, Object prefab, GameObject go)
    {
        List<GameObject> curList;
        if (!dict.TryGetValue(prefab, out curList))
            return false;

        if (curList.Exists(p => p == go))
        {
            curList.Remove(go);
            return true;
        }

        return false;
    }

  

    /// <summary>
    /// moves the gameobject in the unused dictionary.
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="go"></param>
    private void AddUnusedGameObject(Object prefab, GameObject go)
    {
        AddEntry(mdo_UnusedByPrefab, prefab, go);
    }

    /// <summary>
    /// moves the gameobject in the used dictionary.
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="go"></param>
    private void AddUsedGameObject(Object prefab, GameObject go)
    {
        mdo_Used.Add(go, prefab);
        AddEntry(mdo_UsedByPrefab, prefab, go);
    }

    /// <summary>
    /// spawns new objects by calling Object.Instantiate().
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="spawnCount"></param>
    /// <param name="enabled"></param>
    /// <returns>list of spawned elements from the function</returns>
    private List<GameObject> SpawnMultiple(Object prefab, int spawnCount, bool enabled)
    {
        List<GameObject> returnList = new List<GameObject>();

        // New objects go into the used lists when enabled and into the unused lists when not, so
        // every created object is tracked by exactly one of them.
        for (int i = 0; i < spawnCount; i++)
        {
            GameObject go = (GameObject)Object.Instantiate(prefab);

            go.SetActive(enabled);

            if (enabled)
            {
                AddUsedGameObject(prefab, go);
            }
            else
            {
                AddUnusedGameObject(prefab, go);
            }

            returnList.Add(go);
        }

        return returnList;
    }
     
    /// <summary>
    /// Caution: List contains all elements... the UNUSED and the new created ones!
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="isPrespawn"></param>
    /// <param name="spawnCount"></param>
    /// <returns>List of created and unused elements</returns>
    private List<GameObject> SpawnOrPrespawnMultiple(Object prefab, bool isPrespawn, int spawnCount = -1)
	{
		List<GameObject> returnList = new List<GameObject>();

		// nothing to do
		if (prefab == null)
			return returnList;

		// spawn from unused list 
		if (mdo_UnusedByPrefab.ContainsKey(prefab))
		{
			List<GameObject> unusedList = mdo_UnusedByPrefab[prefab];
			if (unusedList.Count > 0)
			{
								
				// How many new objects are still needed after the unused ones are taken. This can
				// be negative, and then the spawn loop below creates nothing.
				int howManyMore = spawnCount - unusedList.Count;
				
				// if not as prespawn then move the existing from unused to the used list
				if (isPrespawn == false)
				{
					// Every unused object is reused, even when there are more than spawnCount. The
					// returned list can therefore hold more objects than were asked for.
					int unusedCount = unusedList.Count;
					for (int i = 0; i < unusedCount; i++)
					{
						// Taking objects from the end keeps RemoveAt cheap and keeps indexes valid
						// while the list shrinks.
						GameObject go = unusedList[unusedList.Count- 1]; 
						go.SetActive(isPrespawn == false);
						unusedList.RemoveAt(unusedList.Count - 1);
						AddUsedGameObject(prefab, go);

						// BroadcastMessage to the object
						if (mo_SendBroadcastMessageEnabled)
						{
							// send a broadcast message
							go.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
						}

						returnList.Add(go);
					}

                }

                // For a prespawn, the existing unused objects count toward the requested total.
                // Only the shortfall is created.
                spawnCount = howManyMore;
			}
		}
		
		// spawn new elements, if there are some missing
		List<GameObject> newList = SpawnMultiple(prefab, spawnCount, isPrespawn == false) ;
		returnList.AddRange(newList);

		return returnList;
	}
	     
    /// <summary>
    /// spawns the given amount of elements by the given prefab
    /// Caution: List contains all elements... the unused and the newly created ones!
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="count"></param>
    /// <returns>List of created and unused elements</returns>
    public List<GameObject> Spawn(Object prefab, int count)
    {
        return SpawnOrPrespawnMultiple(prefab, false, count);
    }

    /// <summary>
    /// preloads/prespawns the given amount of elements of the given prefab into the unused list.
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public List<GameObject> PreLoad(Object prefab, int count)
    {
        return SpawnOrPrespawnMultiple(prefab, true, count);
    }

    /// <summary>
    /// moves the given gameobject from the used list into the unsued list.
    /// </summary>
    /// <param name="objectToDestroy"></param>
    /// <returns></returns>
    public bool Unspawn(GameObject objectToDestroy)
    {
        // Only objects registered in mdo_Used can be returned. Anything else, or an object
        // returned twice, is logged and rejected.
        if (objectToDestroy == null)
            return false;

        Object objPooledByPrefab;
        if (!mdo_Used.TryGetValue(objectToDestroy, out objPooledByPrefab))
        {
			Debug.LogError("PoolManager - Unspawn objectToDestroy not found in used objects");
            return false;
        }

        mdo_Used.Remove(objectToDestroy);       
        RemoveEntry(mdo_UsedByPrefab, objPooledByPrefab, objectToDestroy);
        // The object is moved into the unused lists before it is deactivated, so a later Spawn
        // will find it.
        AddEntry(mdo_UnusedByPrefab, objPooledByPrefab, objectToDestroy);
        objectToDestroy.SetActive(false);
        return true;
    }
}
