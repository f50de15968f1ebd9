// Stand-in for the native side of the vendor plugins (outside code): their answers reach Unity on a later frame, and their Unity objects live across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class NativeSide : MonoBehaviour
{
	static NativeSide runner;
	readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

	// The component T on its own DontDestroyOnLoad object, made on first use.
	internal static T Manager<T>(ref T cache, string objectName) where T : Component
	{
		if (cache == null)
		{
			GameObject go = new GameObject(objectName);
			DontDestroyOnLoad(go);
			cache = go.AddComponent<T>();
		}
		return cache;
	}

	// Runs the answer in the Update of a later frame, as a plugin's callback arrives.
	internal static void Later(Action answer)
	{
		Manager(ref runner, "NativeSide").answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
	}

	void Update()
	{
		List<KeyValuePair<int, Action>> due = answers.FindAll(a => a.Key < Time.frameCount);
		answers.RemoveAll(a => a.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> a in due) a.Value();
	}
}
