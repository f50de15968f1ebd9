/*
 * A spawnable keeps a list of simple object spawners and preloads each one after its own preload,
 * logging and skipping null entries. CleanupSimpleSpawners rebuilds that list from the spawners on
 * this object and its children. IsSpawnersInChildren reports whether the list has any entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelPattern : Spawnable
{
    [SerializeField]
    private List<SimpleObjectSpawner> mto_SimpleObjectSpawners; public List<SimpleObjectSpawner> SimpleObjectSpawners { get { return mto_SimpleObjectSpawners; } }

    public override void Preload()
    {
        base.Preload();
        foreach (SimpleObjectSpawner simpleObjectSpawner in mto_SimpleObjectSpawners)
        {
            if (simpleObjectSpawner == null)
            {
                Debug.LogError("Null simpleObjectSpawner reference on object :" + name);
                continue;
            }
            simpleObjectSpawner.Preload();
        }
    }
	//-------------------------------------
	public bool IsSpawnersInChildren()
	{
		if(SimpleObjectSpawners == null)
		{
			return false;
		}

		return SimpleObjectSpawners.Count > 0;
	}

	//-------------------------------------
	public void CleanupSimpleSpawners()
	{
		mto_SimpleObjectSpawners.Clear();
		SimpleObjectSpawner[] simpleSpawners = gameObject.GetComponentsInChildren<SimpleObjectSpawner>();
		mto_SimpleObjectSpawners.AddRange(simpleSpawners);
	}

}
