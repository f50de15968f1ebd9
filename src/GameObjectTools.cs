/*
 * Helpers for walking Transform hierarchies and for loading prefabs from Resources. The collection
 * overloads pass each root to the recursive child walk and concatenate the results. The child walk
 * visits the children of a transform but never the transform itself, in depth-first order. Both
 * resource helpers log an error and return null when the asset is missing or is not a GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectTools
{
	/// <summary>
	/// Enumerating a Transform yields its direct children. Each child's T is added before its
	/// descendants, so the list is in depth-first pre-order. With skipDisableIfInstantiated true,
	/// components on objects whose activeSelf is false are left out, but recursion still enters
	/// their children.
	/// </summary>
	public static List<T> GetAllComponentsInChildren<T>(Transform parentTransform, bool isReccursive = true, bool skipDisableIfInstantiated = false) where T:Component
	{
		List<T> list = new List<T>();
		foreach (Transform transf in parentTransform)
		{
			T component = transf.GetComponent<T>();			
			if (component != null)
			{
				if (!(skipDisableIfInstantiated && component.gameObject && !component.gameObject.activeSelf))
					list.Add(component);
			}
			
			if (isReccursive)
			{
				list.AddRange(GetAllComponentsInChildren<T>(transf, isReccursive, skipDisableIfInstantiated));
			}
		}
		
		return list;
	}

	public static List<T> GetAllComponentsInChildren<T>(ICollection<Transform> parentTransforms, bool isReccursive = true, bool skipDisableIfInstantiated = false) where T:Component
	{
		List<T> list = new List<T>();
		
		foreach (Transform transf	in parentTransforms)
		{
			list.AddRange(GetAllComponentsInChildren<T>(transf, isReccursive, skipDisableIfInstantiated));
		}
		
		return list;
	}

	/// <summary>
	/// Unlike the Transform overloads, each GameObject's own T is included, and the inactive filter
	/// is not applied to it; entries that are not GameObjects are skipped.
	/// </summary>
	public static List<T> GetAllComponentsInChildrenOfObjects<T>(ICollection<UnityEngine.Object> parentObjects, bool isReccursive = true, bool skipDisableIfInstantiated = false) where T : Component
	{
		List<T> list = new List<T>();
		
		foreach (UnityEngine.Object obj in parentObjects)
		{
			GameObject gameObj = obj as GameObject;
			if (gameObj)
			{
				T component = gameObj.transform.GetComponent<T>();
				if (component != null)
				{
					list.Add(component);
				}
				list.AddRange(GetAllComponentsInChildren<T>(gameObj.transform, isReccursive, skipDisableIfInstantiated));
			}
		}

		return list;
	}

	public static void ChangeTransformToIndentity(this Transform transf)
	{
		transf.localPosition = Vector3.zero;
		transf.localRotation = Quaternion.identity;
		transf.localScale = Vector3.one;
	}

	/// <summary>
	/// Adds T to every descendant at any depth, but not to parentTransform itself.
	/// </summary>
	public static void AddComponentOnAllChilds<T>(this Transform parentTransform) where T : Component
	{
		foreach (Transform transf in parentTransform)
		{
			transf.gameObject.AddComponent<T>();
			AddComponentOnAllChilds<T>(transf);
		}
	}

	/// <summary>
	/// Loads the asset, clones it into the scene and returns T from the clone, which is null if the
	/// prefab has no T.
	/// </summary>
	public static T InstanciateFromRessource<T>(string ressourceName) where T : Component
	{
		UnityEngine.Object go = Resources.Load(ressourceName);
		T component = null;

		if (go != null)
		{
			GameObject gameObj = go as GameObject;
			if (gameObj != null)
			{
				component = (UnityEngine.Object.Instantiate(gameObj) as GameObject).GetComponent<T>();
			}
			else
			{
				UnityEngine.Debug.LogError(">>>>>>>>> InstanciateFromRessource [ " + ressourceName + "] -- couldn't cast to Game Object !!!");
			}
		}
		else
		{
			UnityEngine.Debug.LogError(">>>>>>>>> InstanciateFromRessource [ " + ressourceName + "] -- ressources not found !!!");
		}

		return component;
	}

	/// <summary>
	/// Returns T from the loaded prefab asset itself; no scene instance is created.
	/// </summary>
	public static T GetComponentFromRessource<T>(string ressourceName) where T : Component
	{
		UnityEngine.Object go = Resources.Load(ressourceName);
		T component = null;

		if (go != null)
		{
			GameObject gameObj = go as GameObject;
			if (gameObj != null)
			{
				component = gameObj.GetComponent<T>();
			}
			else
			{
				UnityEngine.Debug.LogError(">>>>>>>>> GetComponentFromRessource [ " + ressourceName + "] -- couldn't cast to Game Object !!!");
			}
		}
		else
		{
			UnityEngine.Debug.LogError(">>>>>>>>> GetComponentFromRessource [ " + ressourceName + "] -- ressources not found !!!");
		}

		return component;
	}
}
