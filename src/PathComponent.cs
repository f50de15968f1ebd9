/*
 * Describes one path block in the scene: where its entry and exit points lie in world space, which
 * levels and exotic slot it belongs to, and which splines and child spawners it carries. Awake
 * builds the caches of child spawners and the spline table. Preload, Reinit and
 * DisablePathComponent then walk those caches to fill, reset or empty the block's content. Splines
 * are stored once per single type flag, so exact lookups and the fallback to lower flags go
 * through one dictionary. PathInOutInfo holds the position, rotation and type values of each end,
 * and PathInOutData orders environment markers by type name.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

public class PathComponent : MonoBehaviour
{
    /////////////////////////////////////////////////////
    // Path orientation
    private Vector3 _nextOrientation;
    public Vector3 NextOrientation
    {
        get { return _nextOrientation; }
        set { _nextOrientation = value; }
    }

    /////////////////////////////////////////////////////
    // Pathcomponent prefab it is instanced from
    private PathComponent _prefab;
    /// <summary>
    /// Nothing here assigns it; Awake only reads its name for the missing-levels log.
    /// </summary>
    public PathComponent Prefab
    {
        get { return _prefab; }
        set { _prefab = value; }
    }

    /////////////////////////////////////////////////////
    // Splines
    //	Uses: required by SplineFollower.
    //	Method: AddSpline, GetSpline
    //	Note: - Do not to use the Dictionary public attribute (to allow replacing it by another (sorted ?) collection )
    //		 - SplineFollower has a public attribute describing the behavior when the type is not found.
    private Dictionary<SplineType,SplineFrom3DPoint> _splines = new Dictionary<SplineType,SplineFrom3DPoint>();
    
    /// <summary>cached transform of this object</summary>	
    private Transform _cachedTransform;
    /// <summary>
    /// The transform is fetched once and then reused.
    /// </summary>
    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    public List<SplineFrom3DPoint> Splines 
    {
        // Builds a new list on every call. A spline stored under several type flags appears once
        // per flag.
        get { return _splines.Select(item => item.Value).ToList(); }
    }

    /////////////////////////////////////////////////////
    // ModelPatternSpawner
    //	Uses: Cache common or unique spawnable
    //	Method: Awake
    private List<ModelPatternSpawner> _modelPatternSpawners;
    public List<ModelPatternSpawner> ModelPatternSpawners
    {
        get
        {
            // The first access runs the child scan, so this getter does not return null.
            if (_modelPatternSpawners == null)
            {
                InitModelPatternObjects();				
            }
            return _modelPatternSpawners;
        }
        set { _modelPatternSpawners = value; }
    }

    /////////////////////////////////////////////////////
    // SimpleObjectSpawner
    //	Uses: Cache common or unique spawnable
    //	Method: Awake
    private List<SimpleObjectSpawner> _simpleObjectSpawners;
    public List<SimpleObjectSpawner> SimpleObjectSpawners
    {
        get
        {
            if (_simpleObjectSpawners == null)
            {
                InitSimpleObjects();
            }
            return _simpleObjectSpawners;
        }
        set { _simpleObjectSpawners = value; }
    }

    /////////////////////////////////////////////////////
    // PrefabSpawner 
    //	Uses: Cache common or unique spawnable
    //	Method: Awake
    private PrefabSpawner[] _prefabSpawners;
    public PrefabSpawner[] PrefabSpawners
    {
        get
        {
            // An empty result is queried again on the next access, so spawners added to children
            // later are picked up.
            if (_prefabSpawners == null || _prefabSpawners.Length == 0)
            {
                _prefabSpawners = gameObject.GetComponentsInChildren<PrefabSpawner>();
            }
            return _prefabSpawners;
        }
        set { _prefabSpawners = value; }
    }

    /////////////////////////////////////////////////////
    // PathInOut Types
    //
    [SerializeField]
    private PathInOutInfo _pathInInfo;
    [SerializeField]
    private PathInOutInfo _pathOutInfo;

    public PathInOutInfo PathInInfo
    {
        get { return _pathInInfo; }
        set { _pathInInfo = value; }
    }

    public PathInOutInfo PathOutInfo
    {
        get { return _pathOutInfo; }
        set { _pathOutInfo = value; }
    }

    private Spawnable _spawned;

    /////////////////////////////////////////////////////
    // CameraSide
    // 
    [SerializeField]
    private CameraSideType _cameraSide;

    private Vector3 GetInOutWorldPosition(Vector3 localPosition)
    {
        // Rotates the local offset by the block's rotation and adds the block position; scale is
        // not applied. For a block at (10,0,0) turned 90 degrees about Y, a local (0,0,1) maps to
        // (11,0,0).
        return CachedTransform.position + CachedTransform.rotation * localPosition;
    }

    public Vector3 GetInPointWorldPosition()
    {
        return GetInOutWorldPosition(PathInInfo.LocalPosition);
    }

    public Vector3 GetOutPointWorldPosition()
    {
        return GetInOutWorldPosition(PathOutInfo.LocalPosition);
    }

    public Quaternion GetOutForwardRotationQuaternion()
    {
        return QuaternionTools.Vector3ToQuaternion(CachedTransform.rotation, PathOutInfo.LocalRotationEulerAngles);
    }

    public Quaternion GetInForwardRotationQuaternion()
    {
        return QuaternionTools.Vector3ToQuaternion(CachedTransform.rotation, PathInInfo.LocalRotationEulerAngles);
    }

    public CameraSideType CameraSide
    {
        get { return _cameraSide; }
        private set { }
    }

    /////////////////////////////////////////////////////
    // Level
    //	Uses: Use to know block's availablility

    [SerializeField]
    private List<int> _levels = new List<int>();

    /// <summary>
    /// A block with an empty level list is never available; Awake logs that case.
    /// </summary>
    public bool IsAvailableInLevel(int sLevel)
    {
        return _levels.Contains(sLevel);
    }

    /////////////////////////////////////////////////////
    // Exotic Block settings
    //
    [SerializeField]
    private bool _isExoticBloc = false;

    [SerializeField]
    private int _exoticIndex;

    [SerializeField]
    private int _countRepeatIndex = -1;

    [SerializeField]
    private bool _isNoEndingBlock = false;

    public bool IsExoticBlock
    {
        get { return _isExoticBloc; }
    }

    public int ExoticIndex
    {
        get { return _exoticIndex; }
    }

    public int ExoticMask
    {
        get 
        { 
            // A negative index means no exotic slot and gives an empty mask. Otherwise the mask is
            // a single bit, so index 3 gives 8.
            if (_exoticIndex < 0) { return 0; } 
            return 1 << _exoticIndex; 
        }
    }

    public int CountBeforeRepeatExoticIndex
    {
        get { return _countRepeatIndex; }
    }
    
    public bool IsNoEndingBlock
    {
        get { return _isNoEndingBlock; }
        private set { }
    }
    /////////////////////////////////////////////////////
    // Life Cycle
    //
    /////////////////////////////////////////////////////
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public void Awake()
    {
        // Reading the property builds the list if needed. Clearing it makes the cached count
        // differ from the children, so the next call refills it whenever the block has any
        // ModelPatternSpawner child.
        ModelPatternSpawners.Clear();
        InitModelPatternObjects();

        // Simple spawners are not cleared first, so an existing list is refilled only when the
        // child count has changed.
        InitSimpleObjects();

        RestoreSplinesInfo();
        
        if (_levels.Count == 0 && Prefab)
        {
            Debug.Log("No Levels information on block : " + Prefab.name);
        }
    }

    public void OnDestroy()
    {
    }

    public bool RestoreSplinesInfo()
    {
        List<SplineFrom3DPoint> splines = GameObjectTools.GetAllComponentsInChildren<SplineFrom3DPoint>(transform, true, true);
        // Clearing first keeps stale entries from blocking the new splines in
        // IsValidNewSplineMask. The result is false when any child spline was rejected for a flag
        // already taken.
        _splines.Clear();
        return AddSplineRange(splines);
    }

    public void Reinit()
    {
        // Resets model spawners first, then every spawnable in the hierarchy, then simple
        // spawners, then multi spawners. Spawners whose state is not managed here, such as
        // collectables inside a multi spawner, are skipped and left to their
        // MultiCollectableSpawner.
        foreach (ModelPatternSpawner spawner in ModelPatternSpawners)
        {
            if (spawner && spawner.IsStateManagedByPathComponent())
            {
                // EnableSpawner spawns only when nothing is held yet; Reinit then resets whichever
                // object is present.
                spawner.EnableSpawner();
                spawner.Reinit();
            }
        }

        // Scans the live hierarchy, so it also reaches objects that spawners have parented under
        // themselves.
        foreach (SimpleObjectSpawnable simpleObject in gameObject.GetComponentsInChildren<SimpleObjectSpawnable>())
        {
            if (simpleObject)
            {
                simpleObject.Reinit();
            }
        }

        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if (spawner && spawner.IsStateManagedByPathComponent())
            {
                spawner.EnableSpawner();
                spawner.Reinit();
            }
        }

        // Each multi spawner chooses one of its collectable spawners and enables it again.
        foreach (MultiCollectableSpawner multiCollectableSpawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
        {
            if (multiCollectableSpawner)
            {
                multiCollectableSpawner.Spawn();
            }
        }
    }

    public void DisablePathComponent()
    {
        // Only managed spawners return their objects to the pool. The multi spawners below then
        // disable the one collectable each had enabled.
        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if (spawner && spawner.IsStateManagedByPathComponent())
            {
                spawner.DisableSpawner();
            }
        }

        foreach (ModelPatternSpawner spawner in ModelPatternSpawners)
        {
            if (spawner && spawner.IsStateManagedByPathComponent())
            {
                spawner.DisableSpawner();
            }
        }

        foreach (MultiCollectableSpawner multiCollectableSpawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
        {
            if (multiCollectableSpawner)
            {
                multiCollectableSpawner.Unspawn();
            }
        }
    }

    /// <summary>
    /// Refreshes the cached list from the children. Whether the list is replaced, and the returned
    /// value, come only from the count comparison below: the list is refilled when the number of
    /// child spawners differs from the cached count.
    /// </summary>
    public bool InitSimpleObjects()
    {
        bool bNeedInit = false;
        if (_simpleObjectSpawners == null)
        {
            bNeedInit = true;
            // Assigning through the property keeps later reads from re-entering this method
            // through the lazy getter.
            SimpleObjectSpawners = new List<SimpleObjectSpawner>();
        }
        List<SimpleObjectSpawner> spawners = new List<SimpleObjectSpawner>();
        foreach (SimpleObjectSpawner simpleSpawner in gameObject.GetComponentsInChildren<SimpleObjectSpawner>())
        {
            if (!SimpleObjectSpawners.Contains(simpleSpawner))
            {
                bNeedInit = true;
            }
            spawners.Add(simpleSpawner);
        }

        bNeedInit = !(spawners.Count == SimpleObjectSpawners.Count);
        
        if (bNeedInit)
        {
            SimpleObjectSpawners.Clear();
            SimpleObjectSpawners.AddRange(spawners);
        }

        return bNeedInit;
    }

    public bool InitModelPatternObjects()
    {
        bool bNeedInit = false;
        if (_modelPatternSpawners == null)
        {
            bNeedInit = true;
            // Assigning through the property keeps later reads from re-entering this method
            // through the lazy getter.
            ModelPatternSpawners = new List<ModelPatternSpawner>();
        }
        List<ModelPatternSpawner> spawners = new List<ModelPatternSpawner>();
        foreach (ModelPatternSpawner spawner in gameObject.GetComponentsInChildren<ModelPatternSpawner>())
        {
            if (!ModelPatternSpawners.Contains(spawner))
            {
                bNeedInit = true;
            }
            spawners.Add(spawner);
        }

        bNeedInit = !(spawners.Count == ModelPatternSpawners.Count);
        
        if (bNeedInit)
        {
            ModelPatternSpawners.Clear();
            ModelPatternSpawners.AddRange(spawners);
        }

        return bNeedInit;
    }

    public void Preload()
    {
        // Model spawners are preloaded whatever IsStateManagedByPathComponent returns, while
        // simple spawners are filtered below.
        foreach (ModelPatternSpawner spawner in ModelPatternSpawners)
        {
            if (spawner == null)
            {
                Debug.LogError("spawnable is null on PathComponent : " + transform);
            }
            else
            {
                // Spawner.Preload spawns the prefab at once through EnableSpawner when a prefab is
                // set.
                spawner.Preload();
            }
        }

        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if (spawner == null)
            {
                Debug.LogError("spawner is null on PathComponent : " + transform);
            }
            else if (spawner.IsStateManagedByPathComponent())
            {
                spawner.Preload();
            }
        }
        // Preload ends the same way as Reinit, letting each multi spawner pick and enable one
        // collectable.
        foreach (MultiCollectableSpawner multiCollectableSpawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
        {
            if (multiCollectableSpawner)
            {
                multiCollectableSpawner.Spawn();
            }
        }
    }

    public SplineFrom3DPoint GetSplineOnlyIfExist(SplineType type, bool isForceLastValid = true)
    {
        // Does an exact lookup only, with no fallback. A destroyed spline counts as missing
        // through Unity's overloaded bool test.
        if (_splines.ContainsKey(type))
        {
            SplineFrom3DPoint spline = _splines[type];
            if (spline)
            {
                return spline;
            }
        }
        return null;
    }

    public SplineFrom3DPoint GetSpline(SplineType type, bool isForceLastValid = true)
    {
        SplineFrom3DPoint spline;
        if (_splines.ContainsKey(type))
        {
            spline = _splines[type];
            if (spline)
            {
                return spline;
            }
        }

        // The fallback shifts the type value right one bit at a time and returns the first live
        // spline it finds. A value of 8 tries 4, 2 and 1, while a value of 1 has nothing to try.
        if (isForceLastValid)
        {
            for (int lastSplineMask = (int) type >> 1; lastSplineMask > 0; lastSplineMask >>= 1)
            {
                SplineType lastSplineType = (SplineType)lastSplineMask;
                if (_splines.ContainsKey(lastSplineType))
                {
                    spline = _splines[lastSplineType];
                    if (spline)
                    {
                        return spline;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A spline mask is accepted only if none of its flags below SplineType.eTypeAll already has a
    /// spline, so one spline never overwrites another's type.
    /// </summary>
    private bool IsValidNewSplineMask(int key)
    {
        // Walks the single bits 1, 2, 4 and so on below eTypeAll, using exact lookups without the
        // fallback.
        for (int validityTestMask = 1; validityTestMask < (int)SplineType.eTypeAll; validityTestMask <<= 1)
        {
            if (key.TestMask(validityTestMask))
            {
                if (GetSpline((SplineType)validityTestMask, false))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool AddSplineRange(IEnumerable<SplineFrom3DPoint> splines)
    {
        bool bIsValidRange = true;
        foreach (SplineFrom3DPoint spline in splines)
        {
            // A rejected spline is skipped, but the rest of the range is still added. Accepted
            // splines enter the table at once, so a later spline in the same range that shares a
            // flag with an earlier one is rejected.
            if (!IsValidNewSplineMask(spline.SplineTypeMask))
            {
                bIsValidRange = false;
            }
            else
            {
                AddSpline(spline);
            }
        }
        return bIsValidRange;
    }

    public void AddSpline(SplineFrom3DPoint spline, bool isReplace = false)
    {
        // Stores the same spline under each single flag that MaskOverlap matches in its mask, so
        // one spline can occupy several entries.
        for (int splineTypeTestMask = 1; splineTypeTestMask < (int)SplineType.eTypeAll; splineTypeTestMask <<= 1)
        {
            if (spline.SplineTypeMask.MaskOverlap(splineTypeTestMask))
            {
                SplineType flagTypeSource = (SplineType)splineTypeTestMask;
                if (isReplace && _splines.ContainsKey(flagTypeSource))
                {
                    _splines[flagTypeSource] = spline;
                }
                else
                {
                    // Without isReplace, a flag already present makes Dictionary.Add throw
                    // ArgumentException. Callers therefore check with IsValidNewSplineMask first,
                    // as AddSplineRange does.
                    _splines.Add(flagTypeSource, spline);
                }
            }
        }
    }
}

/// <summary>
/// Gives path blocks their own pool type by closing ComponentPool over PathComponent.
/// </summary>
public class PathComponentPool : ComponentPool<PathComponent> { }


public abstract class PathInOutData : System.IComparable, System.IComparable<PathInOutData>
{

    /// <summary>
    /// Subclasses return the environment type they stand for, and the base returns its own type.
    /// </summary>
    public virtual Type OwnType()
    {
        return typeof(PathInOutData);
    }

    public int CompareTo(object data)
    {
        // The untyped comparison treats every pair as equal; only the typed overload orders by
        // type.
        return 0;
    }

    public int CompareTo(PathInOutData data)
    {
        // Orders by the string form of each OwnType, so two markers for the same environment
        // compare equal.
        return OwnType().ToString().CompareTo(data.OwnType().ToString());
    }
}


public class PathInOutData_ChaseBelnono : PathInOutData
{

    public override Type OwnType()
    {
        return typeof(PathEnvironment_ChaseBelnono);
    }

}


public class PathInOutData_Toxicity : PathInOutData
{

    public override Type OwnType()
    {
        return typeof(PathEnvironment_Toxicity);
    }

}


public class PathInOutData_AvoidTheParent : PathInOutData
{

    public override Type OwnType()
    {
        return typeof(PathEnvironment_AvoidTheParent);
    }

}

/// <summary>
/// Holds the values of one path end, serialized with the block and read by PathComponent for its
/// entry and exit points.
/// </summary>
[System.Serializable]
public class PathInOutInfo
{
    [SerializeField]
    protected int _configuration = 0;

    /// <summary>
    /// New instances start with an environment type of 1.
    /// </summary>
    [SerializeField]
    protected int _envType = 1;

    [SerializeField]
    protected Vector3 _localPosition = Vector3.zero;

    [SerializeField]
    protected Vector3 _localRotationEulerAngles = Vector3.zero;

    /// <summary>
    /// Gets or sets the type of the in path component.
    /// </summary>
    /// <value>The type of the in path component.</value>
    public int EnvType
    {
        get { return _envType; }
        set { _envType = value; }
    }

    public int Configuration
    {
        get { return _configuration; }
        set { _configuration = value; }
    }

    public Vector3 LocalPosition
    {
        get { return _localPosition; }
        set { _localPosition = value; }
    }

    public Vector3 LocalRotationEulerAngles
    {
        get { return _localRotationEulerAngles; }
        set { _localRotationEulerAngles = value; }
    }
}
