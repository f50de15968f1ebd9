/*
 * Groups renderers so a single SetVisible call enables or disables all of them, recursing into
 * nested lists. Init runs from Awake and is guarded by a flag. It copies the inspector array into
 * a list, sets the array to null and, optionally, adds each renderer on this object and its
 * children that is not already listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualList : MonoBehaviour
{
	public bool mb_AutoAddRenderers = true;
	public Renderer[] mto_Renderers;
	public VisualList[] mto_SubVisualLists;

	private List<Renderer> mto_ChildRenderers;

	private bool mb_Initialized;
	
	//*******************************************
	protected virtual void Awake()
	{	
		this.Init();
	}
	
	//*******************************************
	public void Init()
	{
		if (!mb_Initialized)
		{
			mto_ChildRenderers = new List<Renderer>();
			
			for (int i = 0; i < mto_Renderers.Length; i++)
			{
				mto_ChildRenderers.Add(mto_Renderers[i]);
			}
			
			// The array is only needed once, because the flag skips this whole body on later Init
			// calls.
			mto_Renderers = null;
			
			if (mb_AutoAddRenderers)
			{
				foreach(Renderer lo_ChildRenderer in GetComponentsInChildren<Renderer>())
				{
					// A linear search for each child renderer prevents duplicates, so the cost
					// grows with the square of the renderer count.
					Renderer lo_Renderer = mto_ChildRenderers.Find
						(
							delegate(Renderer ao_Renderer)
							{
								return lo_ChildRenderer == ao_Renderer;
							}
						);
					
					if (lo_Renderer == null)
					{
						mto_ChildRenderers.Add(lo_ChildRenderer);
					}
				}
			}
			
			mb_Initialized = true;
		}
	}
	
	//*******************************************
	protected virtual void Start()
	{
	}
	
	//*******************************************
	protected virtual void OnDestroy()
	{
	}
	
	//*******************************************
	public void SetVisible(bool ab_Visible)
	{
		// Renderers are only changed after Init; sub-lists are visited either way.
		if (mto_ChildRenderers != null)
		{
			foreach (Renderer lo_Renderer in mto_ChildRenderers)
			{
				lo_Renderer.enabled = ab_Visible;
			}
		}
		
		foreach (VisualList lo_VisualList in mto_SubVisualLists)
		{
			lo_VisualList.SetVisible(ab_Visible);
		}
	}
}
