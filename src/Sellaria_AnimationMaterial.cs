/*
 * Animation names come from serializable MaterialAnimation entries, and AnimExists matches a name
 * against them. The speed given to SetCurrentAnimSpeed is stored and multiplied with the global
 * speed into each timer step in Update. SetAnimEnable and Stop both put back the renderer material
 * saved in Awake.
 */
using System;
using UnityEngine;

/// <summary>
/// Meant to play material animations chosen by name from an inspector list, but playback is not
/// implemented: DoPlayAnim and DoCrossFade are empty and the timer is never started, so IsAnimDone
/// is always true.
/// </summary>
public class Sellaria_AnimationMaterial : Sellaria_Animation
{
	[Serializable]
	public class MaterialAnimation
	{
		public string msz_name;
		public Material mo_Material;
		public float mf_Time;
	}

	public Renderer mo_Renderer;
	private Material mo_DefaultMaterial;
	public MaterialAnimation[] mto_MaterialAnimations;
	private Timer mo_AnimationTimer = new Timer(0.0f);
	private float mf_CurrentAnimationSpeed = 1.0f;

	override protected void Awake()
	{
		base.Awake();

		// Falls back to a Renderer on the same object when none is assigned.
		if (mo_Renderer == null)
		{
			mo_Renderer = GetComponent<Renderer>();
		}

		DebugTools.Assert(mo_Renderer != null, string.Format("Sellaria_AnimationMaterial {0} has no mo_Renderer\n", gameObject.name));
		// Saved so SetAnimEnable and Stop can restore it.
		mo_DefaultMaterial = mo_Renderer.material;
	}

	override protected void Start()
	{
		base.Start();
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void SetAnimEnable(bool ab_animEnable)
	{
		mo_Renderer.material = mo_DefaultMaterial;
	}

	protected override void DoPlayAnim(string asz_animationName, WrapMode ao_wrapMode)
	{

	}

	protected override void DoCrossFade(string asz_animationName, float af_CrossFadeTime, WrapMode ao_wrapMode)
	{

	}

	public override void SetCurrentAnimSpeed(float af_speed)
	{
		base.SetCurrentAnimSpeed(af_speed);
		mf_CurrentAnimationSpeed = af_speed;
	}

	public override bool IsAnimDone()
	{
		return (mo_AnimationTimer.IsDone());
	}

	protected override bool AnimExists(string asz_animationName)
	{
		return (GetMaterialAnimation(asz_animationName) != null);
	}

	public override void SetAnimationLayer(string asz_ClipName , int ai_Layer)
	{
		base.SetAnimationLayer(asz_ClipName , ai_Layer);
	}

	public override void Stop()
	{
		base.Stop();
		mo_Renderer.material = mo_DefaultMaterial;
	}

	private MaterialAnimation GetMaterialAnimation(string asz_AnimationName)
	{
		// A linear search in which the first entry with a matching name wins when names repeat;
		// the array must be assigned.
		for (int i = 0; i < mto_MaterialAnimations.Length; ++i)
		{
			if (mto_MaterialAnimations[i].msz_name == asz_AnimationName)
			{
				return (mto_MaterialAnimations[i]);
			}
		}
		return (null);
	}

	public override void Update()
	{
		if (!mo_AnimationTimer.IsDone())
		{
			// For example, a deltaTime of 0.02, a global speed of 1 and a current speed of 0.5
			// advance the timer by 0.01.
			mo_AnimationTimer.Update(Time.deltaTime * GlobalAnimationSpeed * mf_CurrentAnimationSpeed);
		}
	}
}
