/*
 * Drives Unity's legacy Animation component. The base class checks that a name exists and differs
 * from the current one, stores it, then calls DoPlayAnim or DoCrossFade here, followed by
 * SetCurrentAnimSpeed.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class Sellaria_AnimationLegacy : Sellaria_Animation
{
	private Animation mo_animation;

	override protected void Awake()
	{
		base.Awake();

		mo_animation = GetComponent<Animation>();
		DebugTools.Assert(mo_animation != null, string.Format("Sellaria_AnimationLegacy {0} has no mo_animation\n", gameObject.name));
		// Applies the component's current animation state to the object right away.
		mo_animation.Sample();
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
		mo_animation.enabled = ab_animEnable;
	}

	protected override void DoPlayAnim(string asz_animationName, WrapMode ao_wrapMode)
	{
		// The wrap mode is set on the component before the clip starts.
		mo_animation.wrapMode = ao_wrapMode;
		mo_animation.Play(asz_animationName);
	}

	protected override void DoCrossFade(string asz_animationName, float af_CrossFadeTime, WrapMode ao_wrapMode)
	{
		mo_animation.wrapMode = ao_wrapMode;
		mo_animation.CrossFade(asz_animationName, af_CrossFadeTime);
	}

	public override void SetCurrentAnimSpeed(float af_speed)
	{
		base.SetCurrentAnimSpeed(af_speed);
		// CurrentAnimName is already set by the base class. The final speed is the requested speed
		// times the global speed, for example 0.5 × 2 = 1.
		mo_animation[CurrentAnimName].speed = af_speed * GlobalAnimationSpeed;
	}

	public override bool IsAnimDone()
	{
		// Done means the current state is no longer playing, and that includes after Stop.
		return (!mo_animation.IsPlaying(CurrentAnimName));
	}

	protected override bool AnimExists(string asz_animationName)
	{
		// The indexer gives null for an unknown clip name, which the base class turns into a
		// warning.
		return (mo_animation[asz_animationName] != null);
	}

	public override void SetAnimationLayer(string asz_ClipName , int ai_Layer)
	{
		base.SetAnimationLayer(asz_ClipName , ai_Layer);
		mo_animation[asz_ClipName].layer = ai_Layer;
	}

	public override void Stop()
	{
		base.Stop();
		mo_animation.Stop();
	}

	public AnimationState GetCurrentAnimation()
	{
		return mo_animation[CurrentAnimName];
	}

	public AnimationClip GetClip(string asz_ClipName)
	{
		return mo_animation.GetClip(asz_ClipName);
	}

	public AnimationState GetAnimationState(string asz_ClipName)
	{
		return animation[asz_ClipName];
	}
}
