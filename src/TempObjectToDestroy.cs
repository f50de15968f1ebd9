/*
 * Destroys its GameObject immediately when OnSave is called.
 */
using System;
using UnityEngine;

public class TempObjectToDestroy : MonoBehaviour
{
	public TempObjectToDestroy()
	{
	}

	public void OnAwake()
	{
	}

	public void OnSave()
	{
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}
}
