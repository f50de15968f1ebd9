/*
 * A spawner tagged with a collectable type. While IsInMultiSpawner holds, PathComponent leaves its
 * state to MultiCollectableSpawner.
 */
using UnityEngine;

public class CollectableSpawner : SimpleObjectSpawner 
{
    public CollectableType CollectableSpawnerType;
    public bool IsInMultiSpawner = true;

    public override bool IsStateManagedByPathComponent()
    {
        return !IsInMultiSpawner;
    }
}
