using UnityEngine;
using System.Collections.Generic;

//! Description
//! Use the system, in order to load and unload Prefabs in an easier way for prototyping.
public static class PrefabHelper
{
	//Stock a list of current prefab 
	static Dictionary<string, Object> Paths = new Dictionary<string, Object>();
	
	//Get the wanted Prefab
	public static Object GetPrefab(string ressourcePath)
	{
		Object obj;
		if(!Paths.TryGetValue(ressourcePath, out obj))
		{
			// A path that fails to load stores null. Later calls then return the cached null
			// without trying to load again.
			obj = Resources.Load(ressourcePath);
			Paths.Add(ressourcePath, obj);
		}
		
		return obj;
	}
	
	//Forget the cached prefab and unload it
	public static void UnloadPrefab(Object prefab)
	{
		string ressourcePath = null;
		// Looks up the path by value across the whole cache. If the same prefab is cached under
		// several paths, only the last match is removed.
		foreach(var kv in Paths)
		{
			if(prefab == kv.Value)
			{
				ressourcePath = kv.Key;
			}
		}
		
		if(ressourcePath == null)
		{
			Debug.LogWarning("Prefab not found... you load this object without");
			return;
		}
		Paths.Remove(ressourcePath);
		// The asset is unloaded through the resources system rather than destroyed.
		if(prefab is GameObject || prefab is Component)
			Resources.UnloadUnusedAssets();
		else
			Resources.UnloadAsset(prefab);
	}
}
