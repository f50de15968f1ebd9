/*
 * Builds an endless track out of pooled PathComponent blocks and keeps the live blocks in order,
 * oldest first, in _pathElementObjects. PreloadLevel loads a random subset of prefabs from
 * resource paths and preloads pool instances of them. InitLevel resets all state and spawns the
 * opening blocks. After that, each SpawnNextElement call drops the oldest block, asks
 * GetNextBlockPrefab for a prefab, and attaches the new instance to the previous block's out
 * point. The selection rules use shared state (the previous block, exotic mask and counters,
 * environment masks, end request). The spline queries walk the same list to move followers across
 * block boundaries. InitLevel must run before SpawnNextElement, because Reinit is what creates the
 * block list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ListExtension;
using UnityEngine;

public class TrackGenerator : ManagerSingleton<TrackGenerator>
{
	/// <summary>
	/// Raised by GetNextBlockPrefab at the moment an ending block is chosen after
	/// AddEndLevelAsSoonAsPossible.
	/// </summary>
	public event Action EndCallBack;

	/// <summary>
	/// Discards its message. Callers still evaluate their string.Format arguments before the call.
	/// </summary>
	public static void TGLog(string msg)
	{
	}

	/// <summary>
	/// When true, IsValidNextBlock skips the per-level availability check, and Reinit logs a
	/// warning.
	/// </summary>
	[SerializeField]
	private bool _isLevelTestDisabled;

	/// <summary>
	/// Most recently spawned instance. The next candidate's in side is matched against its out
	/// side, and the new block is placed at its out point. When null, the next block is placed at
	/// the generator's position.
	/// </summary>
	private PathComponent _previousPathSpawned = null;

	/// <summary>
	/// Blocks spawned since Reinit. It prefixes instance names and is compared with
	/// _minimalBlockCountBeforeExotic.
	/// </summary>
	private int _blockCpt;

	/// <summary>
	/// Number of starting prefabs already handed out. SpawnNextElement advances it, and
	/// GetNextBlockPrefab reads it.
	/// </summary>
	private int _initialBlockIndex;

	/// <summary>
	/// Live track instances in spawn order. Index 0 is removed first, and the last entry is
	/// normally _previousPathSpawned.
	/// </summary>
	private List<PathComponent> _pathElementObjects;

	/// <summary>
	/// OR of the ExoticMask of every exotic block spawned since Reinit. Bit i decides whether
	/// counter i ages in UpdateExoticCounter.
	/// </summary>
	private int _exoticUsedMask;

	private bool _endRequested;

	/// <summary>
	/// Zero means no environment switch is pending. A non-zero value is kept until some candidate
	/// can lead into it.
	/// </summary>
	private int _wantedEnvironment;

	/// <summary>
	/// Once set, blocks flagged IsNoEndingBlock are rejected, and CheckForRepetitivity stops
	/// checking repeats.
	/// </summary>
	private bool _noEndingBlockDisabled;

	private int _spawnedExoticCount;

	/// <summary>
	/// Candidate prefabs for normal selection. PreloadData clears this list and refills it from
	/// mto_PathComponentPaths.
	/// </summary>
	[SerializeField]
	private List<PathComponent> mto_PathComponentPrefab = new List<PathComponent>();

	/// <summary>
	/// Resource paths. They are grouped by the file name up to its last underscore.
	/// </summary>
	[SerializeField]
	private List<string> mto_PathComponentPaths = new List<string>();

	[SerializeField]
	private List<PathComponent> mto_StartingBlockPrefab = new List<PathComponent>();

	[SerializeField]
	private List<PathComponent> mto_EndingBlockPrefab = new List<PathComponent>();

	/// <summary>
	/// Pool instances preloaded per prefab. It is also the amount added to _maxPrefabsCount on
	/// every preload call.
	/// </summary>
	[SerializeField]
	private int mi_PrefabsPreloadCount = 10;

	[SerializeField]
	private int mi_InitialBlockToSpawnCount = 10;

	/// <summary>
	/// Upper bound for filling mto_PathComponentPrefab. A group count above it only logs an error;
	/// every group still gets one prefab.
	/// </summary>
	[SerializeField]
	private int mi_MaxTracksForMemory = 17;

	[SerializeField]
	private int mi_MinimalBlockCountBeforeRepet = 1;

	public bool IsDebugActivated = true;

	[SerializeField]
	private int _minimalBlockCountBeforeExotic = 10;

	[SerializeField]
	private bool _isExoticAsapForced = true;

	/// <summary>
	/// Running tally of instances per prefab. Preloading adds to it, and SpawnNextElement adds one
	/// each time the pool had no preloaded instance.
	/// </summary>
	private Dictionary<PathComponent, int> _maxPrefabsCount = new Dictionary<PathComponent, int>();

	/// <summary>
	/// Default environment mask. It matches InitLevel's default startEnvironment.
	/// </summary>
	private int _currentEnvironment = 16777215;

	/// <summary>
	/// Static, so ChangeLevel on any instance changes the level that every generator passes to
	/// IsAvailableInLevel.
	/// </summary>
	private static int sLevel = 0;

	/// <summary>
	/// Per exotic index, the number of blocks spawned since an exotic block of that index was last
	/// spawned. IsValidExoticFlag compares it with CountBeforeRepeatExoticIndex.
	/// </summary>
	private List<int> _exoticUsedCounter = new List<int>(30);

	/// <summary>
	/// -1 means not computed yet. ExoticToSpawnCount fills it on first read.
	/// </summary>
	private int _exoticToSpawnCount = -1;

	/// <summary>
	/// Exotic blocks are allowed only while this is at least _spawnedExoticCount. Reinit sets it
	/// back to -1.
	/// </summary>
	private int _spawnExoticRequestedIndex = -1;

	public int PrefabCount
	{
		get
		{
			// The getter logs through TGLog on every read, including each call from
			// CheckForRepetitivity.
			TGLog(string.Format("TG : PrefabCount={0}", mto_PathComponentPrefab.Count));
			return mto_PathComponentPrefab.Count;
		}
	}

	public int MinimalBlockCountBeforeRepet
	{
		get
		{
			return mi_MinimalBlockCountBeforeRepet;
		}
	}

	protected bool IsLevelTestDisabled
	{
		get
		{
			return _isLevelTestDisabled;
		}
		private set
		{
		}
	}

	public List<PathComponent> PathElementsObjects
	{
		get
		{
			return _pathElementObjects;
		}
	}

	public int CurrentEnvironment
	{
		get
		{
			return _currentEnvironment;
		}
		private set
		{
		}
	}

	/// <summary>
	/// Only sets the static level. Call it before spawning so that the availability checks use the
	/// new level.
	/// </summary>
	public void ChangeLevel(int level = 0)
	{
		sLevel = level;
	}

	public int ExoticUsedMask
	{
		get
		{
			return _exoticUsedMask;
		}
	}

	public int WantedEnvironment
	{
		get
		{
			return _wantedEnvironment;
		}
		set
		{
			_wantedEnvironment = value;
		}
	}

	/// <summary>
	/// Flags the end and optionally trims blocks queued after yourBlock, so the ending block
	/// arrives sooner. Example with 10 blocks, yourBlock at index 3 and pathCountToInsertEnd 1:
	/// firstRemovedIndex is 5, so indices 5 to 9 are unspawned and index 4 becomes the attach
	/// point. If yourBlock is not in the list, IndexOf gives -1, and the default argument keeps
	/// only index 0. The ending block is chosen on the next GetNextBlockPrefab call whose checks it
	/// passes.
	/// </summary>
	public void AddEndLevelAsSoonAsPossible(PathComponent yourBlock = null, int pathCountToInsertEnd = 1)
	{
		_endRequested = true;
		if (yourBlock != null)
		{
			int firstRemovedIndex = _pathElementObjects.IndexOf(yourBlock) + pathCountToInsertEnd + 1;
			if (firstRemovedIndex < _pathElementObjects.Count)
			{
				for (int i = firstRemovedIndex; i < _pathElementObjects.Count; i++)
				{
					_pathElementObjects[i].DisablePathComponent();
					ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(_pathElementObjects[i]);
				}
				_pathElementObjects.RemoveRange(firstRemovedIndex, _pathElementObjects.Count - firstRemovedIndex);
				// The last kept block becomes the previous block, so the next spawn attaches to it
				// and not to a block that was unspawned.
				_previousPathSpawned = PathElementsObjects[_pathElementObjects.Count - 1];
			}
		}
	}

	public bool IsNoEndingBlockDisabled
	{
		get
		{
			return _noEndingBlockDisabled;
		}
		private set
		{
		}
	}

	public void DisableNoEndingBlock()
	{
		_noEndingBlockDisabled = true;
	}

	/// <summary>
	/// Counts the exotic prefabs in mto_PathComponentPrefab on first read and caches the result.
	/// Reinit and PreloadData leave the cached value as it is.
	/// </summary>
	public int ExoticToSpawnCount
	{
		get
		{
			if (_exoticToSpawnCount == -1)
			{
				List<PathComponent> exoticPrefabs = mto_PathComponentPrefab.FindAll((PathComponent p) => p.IsExoticBlock);
				_exoticToSpawnCount = exoticPrefabs.Count;
				TGLog(string.Format("TG : Generating ExoticToSpawnCount={0}", exoticPrefabs.Count));
			}
			return _exoticToSpawnCount;
		}
		set
		{
		}
	}

	public int SpawnExoticRequestedIndex
	{
		get
		{
			return _spawnExoticRequestedIndex;
		}
		// Can only rise. A lower or equal value is ignored, so a request cannot be withdrawn
		// before Reinit.
		set
		{
			if (value > _spawnExoticRequestedIndex)
			{
				_spawnExoticRequestedIndex = value;
			}
		}
	}

	/// <summary>
	/// Returns the group key for a path. For example "Blocks/Forest_03.prefab" gives "Forest". A
	/// name without an underscore logs an error and the whole path becomes its own group key.
	/// </summary>
	private string GetKeyFromPath(string path)
	{
		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
		int separatorIndex = fileNameWithoutExtension.LastIndexOf("_");
		if (separatorIndex < 0)
		{
			Debug.Log("GetKeyFromPath error :" + path + " in TrackGenerator :" + base.gameObject.name);
			return path;
		}
		return fileNameWithoutExtension.Substring(0, separatorIndex);
	}

	/// <summary>
	/// Maps each group key to its paths in input order. The lists are new, so later removals leave
	/// mto_PathComponentPaths untouched.
	/// </summary>
	private Dictionary<string, List<string>> GeneratePathGroups(List<string> paths)
	{
		Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
		foreach (string path in paths)
		{
			string keyFromPath = GetKeyFromPath(path);
			List<string> value;
			if (!dictionary.ContainsKey(keyFromPath))
			{
				value = new List<string>();
				value.Add(path);
				dictionary.Add(keyFromPath, value);
				continue;
			}
			value = dictionary[keyFromPath];
			value.Add(path);
		}
		return dictionary;
	}

	/// <summary>
	/// Chooses which prefabs this level uses. The first pass loads one random path per group, so
	/// every group is represented even beyond the cap. The second pass keeps drawing random groups
	/// until the cap is reached or all paths are used. Example: groups of 2, 5 and 1 paths with a
	/// cap of 5. The first pass loads 3. The single-path group is now empty and is dropped when it
	/// is drawn. Two more loads then fill the cap.
	/// </summary>
	private void PreloadData()
	{
		Dictionary<string, List<string>> dictionary = GeneratePathGroups(mto_PathComponentPaths);
		if (dictionary.Count > mi_MaxTracksForMemory)
		{
			Debug.LogError("You have too many groups of Blocks, Memory issue");
		}
		TGLog("TG.PreloadData : Clear BEFORE");
		mto_PathComponentPrefab.Clear();
		TGLog("TG.PreloadData : Clear AFTER");
		// Called after the prefab list is cleared, so that prefabs from an earlier set are no
		// longer referenced from this list when unloading is requested.
		Resources.UnloadUnusedAssets();
		foreach (string key in dictionary.Keys)
		{
			List<string> listValues = dictionary[key];
			LoadBlockRandomly(listValues);
		}
		while (mto_PathComponentPrefab.Count < mi_MaxTracksForMemory && dictionary.Count != 0)
		{
			string groupKey = dictionary.RandomKey();
			List<string> groupPaths = dictionary[groupKey];
			if (groupPaths.Count == 0)
			{
				dictionary.Remove(groupKey);
				continue;
			}
			LoadBlockRandomly(groupPaths);
			if (groupPaths.Count == 0)
			{
				dictionary.Remove(groupKey);
			}
		}
	}

	/// <summary>
	/// Removes the chosen path from its group list, so the same path cannot be loaded twice in one
	/// PreloadData run.
	/// </summary>
	private void LoadBlockRandomly(List<string> listValues)
	{
		TGLog("TG.LoadBlockRandomly BEGIN");
		string item = listValues.RandomElement();
		listValues.Remove(item);
		PathComponent componentFromRessource = GameObjectTools.GetComponentFromRessource<PathComponent>(item);
		if (componentFromRessource == null)
		{
			Debug.Log("------------------------------------------ :: " + componentFromRessource);
		}
		mto_PathComponentPrefab.Add(componentFromRessource);
		TGLog("TG.LoadBlockRandomly END");
	}

	/// <summary>
	/// Resets all per-run state. On the first call it only creates the block list and returns
	/// early, skipping the unspawn loop and the test warning. Later calls unspawn every live block
	/// back to the pool.
	/// </summary>
	private void Reinit(int startEnvironment)
	{
		_previousPathSpawned = null;
		_blockCpt = 0;
		_initialBlockIndex = 0;
		_currentEnvironment = startEnvironment;
		_exoticUsedCounter.Clear();
		_exoticUsedCounter.AddRange(0, _exoticUsedCounter.Capacity);
		_wantedEnvironment = 0;
		_endRequested = false;
		_exoticUsedMask = 0;
		_noEndingBlockDisabled = false;
		_spawnedExoticCount = 0;
		_spawnExoticRequestedIndex = -1;
		if (_pathElementObjects == null)
		{
			_pathElementObjects = new List<PathComponent>();
			return;
		}
		foreach (PathComponent pathElementObject in _pathElementObjects)
		{
			pathElementObject.DisablePathComponent();
			ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(pathElementObject);
		}
		_pathElementObjects.Clear();
		if (_isLevelTestDisabled)
		{
			Debug.LogWarning("Please don't save trackGenerator with _isLevelTestDisabled enabled");
		}
	}

	/// <summary>
	/// Sets the level before Reinit and spawns mi_InitialBlockToSpawnCount blocks without removing
	/// any. The first spawns consume the starting prefabs in order.
	/// </summary>
	public void InitLevel(int startEnvironment = 16777215, int level = 0)
	{
		ChangeLevel(level);
		Reinit(startEnvironment);
		for (int i = 0; i < mi_InitialBlockToSpawnCount; i++)
		{
			SpawnNextElement(false);
		}
	}

	/// <summary>
	/// Preloads count pool instances of each prefab, parents them under the generator and runs
	/// Preload on each. When startActivated is true, each instance is deactivated. _maxPrefabsCount
	/// grows by mi_PrefabsPreloadCount per prefab whatever count is, so a starting block preloaded
	/// with count 1 still adds 10 with the default setting.
	/// </summary>
	public void PreloadPathComponents(List<PathComponent> prefabsList, int count, bool startActivated = false)
	{
		foreach (PathComponent prefabs in prefabsList)
		{
			List<PathComponent> instances = ManagerSingleton<ComponentPool<PathComponent>>.Instance.PreLoad(prefabs, count);
			foreach (PathComponent item in instances)
			{
				item.CachedTransform.parent = base.transform;
				item.Preload();
				if (startActivated)
				{
					item.gameObject.SetActive(false);
				}
			}
			int value = 0;
			if (_maxPrefabsCount.TryGetValue(prefabs, out value))
			{
				_maxPrefabsCount[prefabs] = mi_PrefabsPreloadCount + value;
			}
			else
			{
				_maxPrefabsCount.Add(prefabs, mi_PrefabsPreloadCount);
			}
		}
	}

	/// <summary>
	/// PreloadData runs first, so the normal prefab preload uses the freshly chosen subset.
	/// </summary>
	public void PreloadLevel(bool startActivated = false)
	{
		PreloadData();
		PreloadPathComponents(mto_StartingBlockPrefab, 1, startActivated);
		PreloadPathComponents(mto_EndingBlockPrefab, 1, startActivated);
		TGLog(string.Format("TG.PreloadLevel : PreloadPathComponents(mto_PathComponentPrefab={0}, mi_PrefabsPreloadCount={1},startActivated={2}", mto_PathComponentPrefab, mi_PrefabsPreloadCount, startActivated));
		PreloadPathComponents(mto_PathComponentPrefab, mi_PrefabsPreloadCount, startActivated);
		TGLog("TG.PreloadLevel : PreloadPathComponents DONE");
	}

	/// <summary>
	/// Walks the history from the newest block backwards, starting from the candidate's own turn,
	/// and reports a loop as soon as the running yaw total leaves ±160 degrees. Example: the
	/// candidate turns 90 and the last block turned 90, giving 180, which is a loop. With a
	/// candidate at 90, then -90, then 90, the totals are 0 and 90, which is not a loop. The angles
	/// are summed as raw differences, with no wrapping.
	/// </summary>
	private static bool IsLooping(List<PathComponent> pathComponentList, float yRot)
	{
		float totalYaw = yRot;
		for (int i = pathComponentList.Count - 1; i >= 0; i--)
		{
			totalYaw += pathComponentList[i].PathOutInfo.LocalRotationEulerAngles.y - pathComponentList[i].PathInInfo.LocalRotationEulerAngles.y;
			if (totalYaw > 160f || totalYaw < -160f)
			{
				return true;
			}
		}
		return false;
	}

	public static bool CheckForRepetitivity(PathComponent prefabComp, List<PathComponent> generatedPathElementObjects, int minBlockRepetCheck)
	{
		// After DisableNoEndingBlock, repeats are always accepted.
		if (ManagerSingleton<TrackGenerator>.Instance.IsNoEndingBlockDisabled)
		{
			return true;
		}
		if (minBlockRepetCheck == 0)
		{
			return true;
		}
		// The window is capped at the number of loaded prefabs. For example, a window of 6 with 4
		// prefabs becomes 4.
		int repeatWindow = Mathf.Min(minBlockRepetCheck, ManagerSingleton<TrackGenerator>.Instance.PrefabCount);
		if (repeatWindow != ManagerSingleton<TrackGenerator>.Instance.MinimalBlockCountBeforeRepet && ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
		{
			Debug.Log(string.Format("TrackManager minBlockCountBeforeRepet({0}) > Prefab Count - 1 ({1}), using {1}", ManagerSingleton<TrackGenerator>.Instance.MinimalBlockCountBeforeRepet, ManagerSingleton<TrackGenerator>.Instance.PrefabCount - 1));
		}
		// This is a recent repeat when the prefab's last use falls inside the final repeatWindow
		// entries. With 10 blocks and repeatWindow 3, a last index of 6 or less passes and 7 to 9
		// fail. When the list is no longer than repeatWindow, the prefab must not appear at all.
		int lastUseIndex = generatedPathElementObjects.FindLastIndex((PathComponent p) => p.Prefab == prefabComp);
		if (generatedPathElementObjects.Count <= repeatWindow)
		{
			return lastUseIndex == -1;
		}
		return lastUseIndex < generatedPathElementObjects.Count - repeatWindow;
	}

	/// <summary>
	/// A candidate must fit three masks, each tested with MaskOverlap. Its in side must fit the
	/// previous block's out side and the current environment. Its out side must fit the current
	/// environment, or, while a switch is wanted, the wanted mask ORed with the current one. That
	/// lets a block either stay or lead into the new environment.
	/// </summary>
	public static bool IsValidEnvironment(PathComponent comp, PathComponent previousPathSpawned, int currentEnv, int wantedEnv)
	{
		if (previousPathSpawned != null && !previousPathSpawned.PathOutInfo.EnvType.MaskOverlap(comp.PathInInfo.EnvType))
		{
			return false;
		}
		if (!comp.PathInInfo.EnvType.MaskOverlap(currentEnv))
		{
			return false;
		}
		if (wantedEnv != 0)
		{
			if (!comp.PathOutInfo.EnvType.MaskOverlap(wantedEnv | currentEnv))
			{
				return false;
			}
		}
		else if (!comp.PathOutInfo.EnvType.MaskOverlap(currentEnv))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Non-exotic blocks always pass. An exotic block needs a pending request (requested index at
	/// least the spawned count) and enough blocks spawned so far. Its exotic type must also be
	/// unused, or else have CountBeforeRepeatExoticIndex non-negative and already reached by its
	/// counter. Example: a repeat value of 5 with the counter at 3 is rejected, and at 5 it passes.
	/// A negative repeat value means that exotic type never repeats after use.
	/// </summary>
	public bool IsValidExoticFlag(PathComponent comp)
	{
		if (!comp.IsExoticBlock)
		{
			return true;
		}
		if (_spawnExoticRequestedIndex < _spawnedExoticCount)
		{
			return false;
		}
		if (_blockCpt < _minimalBlockCountBeforeExotic)
		{
			return false;
		}
		if (comp.ExoticIndex >= _exoticUsedCounter.Count)
		{
			Debug.LogWarning(string.Format("Your index is > {0}, please contact programmer to increase the _exoticUsedCounter initial size (in initialisation) - optimisation issue", _exoticUsedCounter.Count));
			// Grows the counter list so that ExoticIndex can be used as an index below.
			_exoticUsedCounter.AddRange(0, comp.ExoticIndex - _exoticUsedCounter.Count + 1);
		}
		if (ExoticUsedMask.MaskOverlap(comp.ExoticMask) && (comp.CountBeforeRepeatExoticIndex < 0 || comp.CountBeforeRepeatExoticIndex > _exoticUsedCounter[comp.ExoticIndex]))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies every rule in sequence and rejects on the first failure. The rules cover exotic
	/// gating, no-ending blocks, level availability, environment masks, exact Configuration match
	/// with the previous block, turning too far, and the repeat window.
	/// </summary>
	public static bool IsValidNextBlock(PathComponent comp, PathComponent previousPathSpawned, List<PathComponent> generatedPathElementObjects, int minimalBlockCountBeforeRepet, int currentEnv, int wantedEnv)
	{
		if (!ManagerSingleton<TrackGenerator>.Instance.IsValidExoticFlag(comp))
		{
			return false;
		}
		if (ManagerSingleton<TrackGenerator>.Instance.IsNoEndingBlockDisabled && comp.IsNoEndingBlock)
		{
			return false;
		}
		if (!ManagerSingleton<TrackGenerator>.Instance.IsLevelTestDisabled && !comp.IsAvailableInLevel(sLevel))
		{
			return false;
		}
		if (!IsValidEnvironment(comp, previousPathSpawned, currentEnv, wantedEnv))
		{
			return false;
		}
		if (previousPathSpawned != null && previousPathSpawned.PathOutInfo.Configuration != comp.PathInInfo.Configuration)
		{
			return false;
		}
		if (IsLooping(generatedPathElementObjects, comp.PathOutInfo.LocalRotationEulerAngles.y - comp.PathInInfo.LocalRotationEulerAngles.y))
		{
			return false;
		}
		if (!CheckForRepetitivity(comp, generatedPathElementObjects, minimalBlockCountBeforeRepet))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// While a switch is wanted, it commits the switch only if some candidate's out side fits the
	/// wanted mask. In that case only such candidates are kept, the current environment becomes the
	/// wanted one, and the request is cleared. Otherwise the request stays pending for later
	/// spawns.
	/// </summary>
	public void CheckAndUpdateForEnvironmentChange(List<NextBlockInfo> validNextBlocks)
	{
		if (_wantedEnvironment != 0)
		{
			if (validNextBlocks.Exists((NextBlockInfo p) => p.Prefab.PathOutInfo.EnvType.MaskOverlap(_wantedEnvironment)))
			{
				validNextBlocks.RemoveAll((NextBlockInfo p) => !p.Prefab.PathOutInfo.EnvType.MaskOverlap(_wantedEnvironment));
				_currentEnvironment = _wantedEnvironment;
				_wantedEnvironment = 0;
			}
		}
	}

	/// <summary>
	/// Chooses the prefab for the next spawn. A pending end request tries ending prefabs first with
	/// no repeat window; the first that passes wins. If none passes, the request stays pending and
	/// selection continues. Starting prefabs are returned in order until all are used. After that,
	/// valid candidates are gathered, relaxing the repeat window as needed, and filtered for an
	/// environment switch and for exotic preference. The returned value is one of the remaining
	/// candidates, taken with RandomElement.
	/// </summary>
	public NextBlockInfo GetNextBlockPrefab()
	{
		if (_endRequested)
		{
			foreach (PathComponent item in mto_EndingBlockPrefab)
			{
				if (IsValidNextBlock(item, _previousPathSpawned, _pathElementObjects, 0, _currentEnvironment, _wantedEnvironment))
				{
					_endRequested = false;
					if (this.EndCallBack != null)
					{
						this.EndCallBack();
					}
					return new NextBlockInfo(item, item.PathOutInfo.LocalRotationEulerAngles);
				}
			}
		}
		if (_initialBlockIndex < mto_StartingBlockPrefab.Count)
		{
			if (mto_StartingBlockPrefab.Count == 0)
			{
				TGLog(string.Format("TG.GetNextBlockPrefab : mto_StartingBlockPrefab.Count == 0, creating NextBlockInfo from mto_PathComponentPrefab[0]={0}", mto_PathComponentPrefab[0]));
				NextBlockInfo nextBlockInfo = new NextBlockInfo(mto_PathComponentPrefab[0], mto_PathComponentPrefab[0].PathOutInfo.LocalRotationEulerAngles);
				TGLog("TG.GetNextBlockPrefab : nextBlockInfo created.");
				return nextBlockInfo;
			}
			return new NextBlockInfo(mto_StartingBlockPrefab[_initialBlockIndex], mto_StartingBlockPrefab[_initialBlockIndex].PathOutInfo.LocalRotationEulerAngles);
		}
		List<NextBlockInfo> validNextBlocks = new List<NextBlockInfo>();
		// Starts one above the setting, because the loop decrements before its first pass.
		int repeatWindow = mi_MinimalBlockCountBeforeRepet + 1;
		TGLog(string.Format("TG.GetNextBlockPrefab : _initialBlockIndex={0}, mto_StartingBlockPrefab.Count={1}", _initialBlockIndex, mto_StartingBlockPrefab.Count));
		// Tightens the repeat window one step per pass until some prefab qualifies. The window
		// starts at mi_MinimalBlockCountBeforeRepet and falls to 0, where repetition is no longer
		// checked. With the setting at 3, the passes try 3, 2, 1, 0 and then -1: the loop stops
		// only after a last pass at -1, which, like the pass at 0, does not check repetition.
		while (validNextBlocks.Count == 0 && repeatWindow != -1)
		{
			repeatWindow--;
			foreach (PathComponent prefab in mto_PathComponentPrefab)
			{
				if (IsValidNextBlock(prefab, _previousPathSpawned, _pathElementObjects, repeatWindow, _currentEnvironment, _wantedEnvironment))
				{
					validNextBlocks.Add(new NextBlockInfo(prefab, prefab.PathOutInfo.LocalRotationEulerAngles));
				}
			}
		}
		if (validNextBlocks.Count == 0)
		{
			TGLog("TG.GetNextBlockPrefab : validNextBlocks.Count == 0");
			if (ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
			{
				Debug.LogError("Problems with settings on Track generator, did you forgot to add enough prefab in list ? Did you configure correctly PathComponent ?");
			}
			// When nothing passes, every rule is ignored except excluding exotic and no-ending
			// blocks. If even that leaves nothing, the first loaded prefab is used.
			List<PathComponent> fallbackPrefabs = new List<PathComponent>();
			fallbackPrefabs.AddRange(mto_PathComponentPrefab);
			fallbackPrefabs.RemoveAll((PathComponent p) => p.IsExoticBlock || p.IsNoEndingBlock);
			if (fallbackPrefabs.Count == 0)
			{
				Debug.LogError("No Ending Block on this TrackGenerator ?");
				return new NextBlockInfo(mto_PathComponentPrefab[0], mto_PathComponentPrefab[0].PathOutInfo.LocalRotationEulerAngles);
			}
			PathComponent pathComponent = fallbackPrefabs.RandomElement();
			return new NextBlockInfo(pathComponent, pathComponent.PathOutInfo.LocalRotationEulerAngles);
		}
		CheckAndUpdateForEnvironmentChange(validNextBlocks);
		// Logs only when the loop had to relax the window below the setting.
		if (repeatWindow != mi_MinimalBlockCountBeforeRepet && ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
		{
			Debug.LogWarning(string.Format("Warning your settings and the validation system (total path angle <= 180 + condition on block condition) can not be used currently mi_MinimalBlockCountBeforeRepet value, system has used {0} instead", repeatWindow));
		}
		// Exotics are preferred when forced, or when a request is pending and the requested index
		// is below the exotic prefab count minus one. Example with 4 exotic prefabs, 1 spawned and
		// requested index 2: 2 > 0 and 2 < 3, so exotic blocks are preferred. Non-exotic
		// candidates are dropped only if an exotic candidate exists.
		bool preferExotic = _isExoticAsapForced || (_spawnExoticRequestedIndex > _spawnedExoticCount - 1 && _spawnExoticRequestedIndex < ExoticToSpawnCount - 1);
		if (preferExotic && validNextBlocks.Exists((NextBlockInfo p) => p.Prefab.IsExoticBlock))
		{
			validNextBlocks.RemoveAll((NextBlockInfo p) => !p.Prefab.IsExoticBlock);
		}
		return validNextBlocks.RandomElement();
	}

	/// <summary>
	/// Unspawns the oldest block. An empty or missing list is ignored.
	/// </summary>
	public void RemoveFirstBlock()
	{
		if (_pathElementObjects != null && _pathElementObjects.Count > 0)
		{
			_pathElementObjects[0].DisablePathComponent();
			ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(_pathElementObjects[0]);
			_pathElementObjects.RemoveAt(0);
		}
	}

	/// <summary>
	/// Pool availability is read before SpawnOne, so it reflects the state before this spawn. The
	/// move runs before _previousPathSpawned is replaced, because it attaches to the old previous
	/// block. Prefab is stored so that CheckForRepetitivity can match instances to prefabs. A
	/// freshly created instance is parented and preloaded. Its prefab must already have a
	/// _maxPrefabsCount entry from PreloadPathComponents, or the indexer throws. Reused instances
	/// get Reinit instead.
	/// </summary>
	public void SpawnNextElement(bool mustRemoveFirst = true)
	{
		if (mustRemoveFirst)
		{
			RemoveFirstBlock();
		}
		NextBlockInfo nextBlockPrefab = GetNextBlockPrefab();
		PathComponent prefab = nextBlockPrefab.Prefab;
		bool isNewInstance = !ManagerSingleton<ComponentPool<PathComponent>>.Instance.IsAvailablePreloaded(prefab);
		PathComponent pathComponent = ManagerSingleton<ComponentPool<PathComponent>>.Instance.SpawnOne(prefab);
		if (_initialBlockIndex < mto_StartingBlockPrefab.Count)
		{
			_initialBlockIndex++;
		}
		if (prefab != null)
		{
			// The name takes the block counter before it is incremented, for example "0-Forest"
			// for the first spawn.
			pathComponent.name = string.Format("{0}-{1}", _blockCpt, prefab.name);
		}
		_blockCpt++;
		_pathElementObjects.Add(pathComponent);
		UpdateExoticCounter(pathComponent);
		MoveObjectAtSpawnPosition(_previousPathSpawned, pathComponent, nextBlockPrefab.LocalRotationEulerAngles, base.transform.position);
		pathComponent.Prefab = nextBlockPrefab.Prefab;
		_previousPathSpawned = pathComponent;
		if (isNewInstance)
		{
			pathComponent.CachedTransform.parent = base.transform;
			pathComponent.Preload();
			_maxPrefabsCount[prefab]++;
			return;
		}
		pathComponent.Reinit();
	}

	/// <summary>
	/// Stores the orientation to hand on to the next block. A first block is simply placed at
	/// defaultPosition. Otherwise the new block is rotated from the previous block's rotation,
	/// undoing its own in-point rotation and applying the previous NextOrientation. It is then
	/// translated so its in point lands on the previous out point. The translation comes after the
	/// rotation, because the pivot-to-in-point offset depends on it.
	/// </summary>
	public static void MoveObjectAtSpawnPosition(PathComponent previousPathComp, PathComponent newPathComp, Vector3 localRotation, Vector3 defaultPosition)
	{
		newPathComp.NextOrientation = localRotation;
		if (previousPathComp == null)
		{
			newPathComp.transform.position = defaultPosition;
			return;
		}
		Quaternion quaternion = QuaternionTools.Vector3ToQuaternion(newPathComp.PathInInfo.LocalRotationEulerAngles);
		quaternion = Quaternion.Inverse(quaternion) * previousPathComp.CachedTransform.rotation;
		newPathComp.transform.rotation = QuaternionTools.Vector3ToQuaternion(quaternion, previousPathComp.NextOrientation);
		Vector3 inPointWorldPosition = newPathComp.GetInPointWorldPosition();
		Vector3 pivotToInPoint = inPointWorldPosition - newPathComp.CachedTransform.position;
		newPathComp.transform.position = previousPathComp.GetOutPointWorldPosition() - pivotToInPoint;
	}

	/// <summary>
	/// Advances along one spline. Example with length 10 and current distance 7: a remaining
	/// distance of 2 gives 9 and true. A remaining distance of 5 reaches 12, which overflows, so
	/// remaining becomes 5 - 3 = 2 and the method returns false with the current distance
	/// unchanged. Landing exactly on the end counts as overflow.
	/// </summary>
	public static bool GetMaxDistanceOnSpline(SplineFrom3DPoint spline, ref float remainingDistance, ref float currentSplineDistance)
	{
		float targetDistance = currentSplineDistance + remainingDistance;
		float maxSplineDistance = spline.GetMaxSplineDistance();
		if (targetDistance < maxSplineDistance)
		{
			currentSplineDistance = targetDistance;
			return true;
		}
		remainingDistance -= maxSplineDistance - currentSplineDistance;
		return false;
	}

	/// <summary>
	/// Moves a follower forward nextDistance. It tries the current spline first, then each later
	/// block starting from distance 0, carrying the leftover distance along. If the follower's
	/// block is no longer in the list, or the distance runs past the last block, the result is
	/// clamped to the end of the last block and the method returns false.
	/// </summary>
	public bool GetNextFollowPosition(SplineFollowerData SplineFollowerData, float nextDistance, out float splineDistance, out PathComponent pathComponent)
	{
		splineDistance = SplineFollowerData.SplineDistance;
		pathComponent = SplineFollowerData.GetPath();
		float remainingDistance = nextDistance;
		if (GetMaxDistanceOnSpline(SplineFollowerData.GetSpline(), ref remainingDistance, ref splineDistance))
		{
			return true;
		}
		int currentIndex = _pathElementObjects.IndexOf(pathComponent);
		if (currentIndex == -1)
		{
			pathComponent = _pathElementObjects[_pathElementObjects.Count - 1];
			splineDistance = SplineFollowerData.GetSplineFromPath(pathComponent).GetMaxSplineDistance();
			return false;
		}
		for (int i = currentIndex + 1; i < _pathElementObjects.Count; i++)
		{
			float currentSplineDistance = 0f;
			if (GetMaxDistanceOnSpline(SplineFollowerData.GetSplineFromPath(_pathElementObjects[i]), ref remainingDistance, ref currentSplineDistance))
			{
				splineDistance = currentSplineDistance;
				pathComponent = _pathElementObjects[i];
				return true;
			}
		}
		pathComponent = _pathElementObjects[_pathElementObjects.Count - 1];
		splineDistance = SplineFollowerData.GetSplineFromPath(pathComponent).GetMaxSplineDistance();
		return false;
	}

	/// <summary>
	/// Applies the result only on success. ChangeSplineEvent fires before SetPath when the block
	/// changes. On false the follower is left as it was.
	/// </summary>
	public bool UpdateFollowPosition(SplineFollowerData SplineFollowerData, float nextDistance)
	{
		float splineDistance;
		PathComponent pathComponent;
		bool found = GetNextFollowPosition(SplineFollowerData, nextDistance, out splineDistance, out pathComponent);
		if (found)
		{
			SplineFollowerData.SplineDistance = splineDistance;
			if (pathComponent != SplineFollowerData.GetPath())
			{
				SplineFollowerData.ChangeSplineEvent();
			}
			SplineFollowerData.SetPath(pathComponent);
		}
		return found;
	}

	/// <summary>
	/// Behaves like the two-argument overload.
	/// </summary>
	public bool UpdateFollowPosition(SplineFollowerData SplineFollowerData, Vector3 av3_CurrentPosition, float nextDistance)
	{
		float splineDistance;
		PathComponent pathComponent;
		bool found = GetNextFollowPosition(SplineFollowerData, nextDistance, out splineDistance, out pathComponent);
		if (found)
		{
			SplineFollowerData.SplineDistance = splineDistance;
			if (pathComponent != SplineFollowerData.GetPath())
			{
				SplineFollowerData.ChangeSplineEvent();
			}
			SplineFollowerData.SetPath(pathComponent);
		}
		return found;
	}

	/// <summary>
	/// Scans every live block. sqrMinDist and nearestPosition are passed by ref, so a block that
	/// reports a hit can tighten them for later blocks. The last block reporting a hit is returned.
	/// The result is -1 with a null path when no block reports one.
	/// </summary>
	public float GetDistanceOfNearestPosition(SplineFollowerData SplineFollowerData, Vector3 currentPosition, float sqrMinDist, ref Vector3 nearestPosition, out PathComponent newPath)
	{
		newPath = null;
		float nearestDistance = -1f;
		for (int i = 0; i < _pathElementObjects.Count; i++)
		{
			SplineFrom3DPoint spline = _pathElementObjects[i].GetSpline(SplineFollowerData.SplineType, true);
			float distance = spline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref nearestPosition);
			if (distance != -1f)
			{
				newPath = _pathElementObjects[i];
				nearestDistance = distance;
			}
		}
		return nearestDistance;
	}

	/// <summary>
	/// Same scan, but it starts with no distance limit.
	/// </summary>
	public float GetDistanceOfNearestPosition(SplineFollowerData splineFollowerData, Vector3 currentPosition, out Vector3 nearestPosition, out PathComponent newPath)
	{
		float sqrMinDist = float.MaxValue;
		nearestPosition = Vector3.zero;
		newPath = null;
		float result = -1f;
		for (int i = 0; i < _pathElementObjects.Count; i++)
		{
			SplineFrom3DPoint spline = _pathElementObjects[i].GetSpline(splineFollowerData.SplineType, true);
			float distance = spline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref nearestPosition);
			if (distance != -1f)
			{
				newPath = _pathElementObjects[i];
				result = distance;
			}
		}
		return result;
	}

	public void GetProjectedSplinePositions(PathComponent currentBlock, SplineType splineType, Vector3 currentPosition, float nextDistance, out Vector3 startPosition, out Vector3 endPosition)
	{
		float sqrMinDist = float.MaxValue;
		Vector3 pos = Vector3.zero;
		PathComponent pathComponent = null;
		SplineFrom3DPoint splineFrom3DPoint = null;
		float currentSplineDistance = 0f;
		// Searches the current block and its two neighbours. The first block, or a block no longer
		// in the list, is shifted to index 1, and the window is clipped at the end of the list.
		int currentIndex = _pathElementObjects.IndexOf(currentBlock);
		if (currentIndex <= 0)
		{
			currentIndex = 1;
		}
		// With an empty list this range is empty and the zero result below follows. With one
		// block, only index 0 is searched.
		for (int i = currentIndex - 1; i <= Mathf.Min(currentIndex + 1, _pathElementObjects.Count - 1); i++)
		{
			// Asks for the spline without the fallback flag first and repeats the request with it
			// only after logging the missing type.
			SplineFrom3DPoint candidateSpline = _pathElementObjects[i].GetSpline(splineType, false);
			if (candidateSpline == null)
			{
				Debug.Log(string.Format("PathComponent {0} (prefabName) has no spline flag with type {1}", _pathElementObjects[i].Prefab.name, splineType));
				candidateSpline = _pathElementObjects[i].GetSpline(splineType, true);
			}
			float distance = candidateSpline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref pos);
			if (distance != -1f)
			{
				splineFrom3DPoint = candidateSpline;
				currentSplineDistance = distance;
				pathComponent = _pathElementObjects[i];
			}
		}
		if (splineFrom3DPoint == null || pathComponent == null)
		{
			Debug.Log("Did you used GetProjectedSplinePosition, while mto_PathElementObjects is empty ?");
			startPosition = Vector3.zero;
			endPosition = Vector3.zero;
		}
		else
		{
			// A temporary follower placed at the projected distance yields the current position
			// and the position nextDistance ahead, which may fall on a later block.
			SplineFollowerData splineFollowerData = new SplineFollowerData();
			splineFollowerData.Init(splineType, pathComponent, 0f);
			splineFollowerData.SplineDistance = currentSplineDistance;
			startPosition = splineFollowerData.GetCurrentPosition();
			endPosition = splineFollowerData.GetNextPosition(nextDistance);
		}
	}

	/// <summary>
	/// Like GetProjectedSplinePositions but over every live block. block is overwritten only on a
	/// hit, so a value passed in by the caller survives a miss.
	/// </summary>
	public void GetProjectedSplinePositionsAllTracks(SplineType splineType, Vector3 currentPosition, float nextDistance, out Vector3 startPosition, out Vector3 endPosition, ref PathComponent block)
	{
		float sqrMinDist = float.MaxValue;
		Vector3 pos = Vector3.zero;
		SplineFrom3DPoint splineFrom3DPoint = null;
		float currentSplineDistance = 0f;
		int i = 0;
		int count = _pathElementObjects.Count;
		for (i = 0; i < count; i++)
		{
			SplineFrom3DPoint candidateSpline = _pathElementObjects[i].GetSpline(splineType, false);
			if (candidateSpline == null)
			{
				Debug.Log(string.Format("PathComponent {0} (prefabName) has no spline flag with type {1}", _pathElementObjects[i].Prefab.name, splineType));
				candidateSpline = _pathElementObjects[i].GetSpline(splineType, true);
			}
			float distance = candidateSpline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref pos);
			if (distance != -1f)
			{
				splineFrom3DPoint = candidateSpline;
				currentSplineDistance = distance;
				block = _pathElementObjects[i];
			}
		}
		if (splineFrom3DPoint == null || block == null)
		{
			Debug.Log("Did you used GetProjectedSplinePosition, while mto_PathElementObjects is empty ?");
			startPosition = Vector3.zero;
			endPosition = Vector3.zero;
			return;
		}
		SplineFollowerData splineFollowerData = new SplineFollowerData();
		splineFollowerData.Init(splineType, block, 0f);
		splineFollowerData.SplineDistance = currentSplineDistance;
		startPosition = splineFollowerData.GetCurrentPosition();
		endPosition = splineFollowerData.GetNextPosition(nextDistance);
	}

	/// <summary>
	/// First ages the counter of every exotic index whose bit is set in the used mask. Then, for an
	/// exotic block, it records the block and restarts its own counter. Example: spawning an exotic
	/// block with index 2 sets counter 2 to 0, and each following spawn raises it by one.
	/// </summary>
	public void UpdateExoticCounter(PathComponent newPathComp)
	{
		for (int i = 0; i < _exoticUsedCounter.Count; i++)
		{
			if (_exoticUsedMask.MaskOverlap(1 << i))
			{
				_exoticUsedCounter[i]++;
			}
		}
		if (newPathComp.IsExoticBlock && newPathComp.ExoticIndex >= 0)
		{
			_spawnedExoticCount++;
			_exoticUsedMask |= newPathComp.ExoticMask;
			_exoticUsedCounter[newPathComp.ExoticIndex] = 0;
		}
	}

	/// <summary>
	/// Returns false from AddEndLevelAsSoonAsPossible until an ending block has been chosen.
	/// </summary>
	public bool IsFinished()
	{
		return !_endRequested;
	}
}
