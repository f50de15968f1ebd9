// Stand-in for NGUI 2 (outside code): UIRoot, UIStretch, UITable and NGUITools.AddChild.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
}

public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = Vector2.one;
}

public class UITable : MonoBehaviour
{
	// One row, in child order: each active child one widget width (its x scale) after the previous.
	public void Reposition()
	{
		float x = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(x, 0f, child.localPosition.z);
			x += child.localScale.x;
		}
	}
}

public static class NGUITools
{
	// An instance of prefab under parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
