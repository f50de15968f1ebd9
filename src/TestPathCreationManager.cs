/*
 * Moves an object along track pieces from TrackGenerator for testing. Start loads the level, binds
 * the follower to the first path element and places the object at its spawn point. Each Update
 * finds the follower's element, trims old elements from the front, spawns new ones at the end,
 * then moves the object and eases its rotation toward the element's rotation.
 */
using UnityEngine;

public class TestPathCreationManager : ManagerSingleton<TestPathCreationManager>
{
    public Transform mo_ControlledObjectTransform;
    private SplineFollowerData mo_SplineFollowerData = new SplineFollowerData();
    public int mi_MaxPathElement = 50;
    public float mf_Speed = 100;
    public float mf_DistanceForDirectionLookAt = 5;
    public float mf_RotateSpeed = 1.0f;
    public int mi_playerNearPathEndMinBlockCount = 10;
    public GameTimer timer = new GameTimer(0.2f,true);

	void Start () 
    {
        ManagerSingleton<TrackGenerator>.Instance.PreloadLevel(false);
        ManagerSingleton<TrackGenerator>.Instance.InitLevel(0xFFFFFF, 0);

        mo_SplineFollowerData.Init(SplineType.eMainCharacter, ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[0], 0.0f);
        mo_ControlledObjectTransform.position = mo_SplineFollowerData.GetSpawnPosition();
	}

    public bool MustDeleteFirstBlock(int index)
    {
        // False while the follower is on one of the first three elements, so trimming waits until
        // it reaches index 3; a -1 from FindIndex returns true.
        return index != 0 && index != 1 && index != 2;
    }

	void Update () 
    {
        int currentIndex = ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.FindIndex(p => mo_SplineFollowerData.GetPath() == p);
        bool deleteFirstBlock = MustDeleteFirstBlock(currentIndex);

        // Because || short-circuits, timer.UpdateTimer runs only on frames where the count does
        // not exceed mi_MaxPathElement.
        if (( mi_MaxPathElement < ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count) || timer.UpdateTimer(Time.deltaTime))
        {
            if (deleteFirstBlock)
            {
                ManagerSingleton<TrackGenerator>.Instance.RemoveFirstBlock();
            }
        }

        // Exact equality: with 30 elements and the default 10, this is true only at index 20.
        bool playerNearPathEnd = (currentIndex == ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - mi_playerNearPathEndMinBlockCount);

        // With the default 50, spawning continues while the count is below 49.
        if ( (mi_MaxPathElement > ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count + 1 ) || playerNearPathEnd)
        {                        
            ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(deleteFirstBlock);
        }

        mo_ControlledObjectTransform.position = mo_SplineFollowerData.GetNextPosition(Time.deltaTime * mf_Speed );
         mo_ControlledObjectTransform.rotation = Quaternion.Lerp(mo_ControlledObjectTransform.rotation,mo_SplineFollowerData.GetPath().CachedTransform.rotation,Time.deltaTime*mf_RotateSpeed);
	}
}
