/*
 * Preloads each prefab set in the inspector into the pool as preloadCount inactive copies when
 * this singleton wakes.
 */
using UnityEngine;

public class PrefabData : ManagerSingleton<PrefabData> 
{
    [SerializeField]
    GameObject[] mto_PrefabList;

    public int  preloadCount = 30;
    protected override void Awake()
    {
        base.Awake();

        foreach(GameObject go in mto_PrefabList)
        {
            GameObjectPool.Instance.PreLoad(go, this.preloadCount);
        }
    }
}
