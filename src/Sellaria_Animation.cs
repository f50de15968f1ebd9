using UnityEngine;

/// <summary>
/// Base for animation players; tracks the current animation name and leaves the real playback to
/// subclasses.
/// </summary>
public abstract class Sellaria_Animation : MonoBehaviour
{
	/// <summary> 
	/// Gets the current animation name,.
	/// </summary>
	/// <value>
	/// The current animation name.
	/// </value>
	private string msz_currentAnimName;
	public string CurrentAnimName { get { return msz_currentAnimName; } }

	virtual protected void Awake()
	{

	}

	virtual protected void Start()
	{

	}

	virtual protected void OnDestroy()
	{

	}

	public virtual void SetAnimEnable(bool ab_animEnable)
	{

	}

	public virtual void SetCurrentAnimSpeed(float af_speed)
	{

	}

	public virtual void SetAnimationLayer(string asz_ClipName , int ai_Layer)
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Stop()
	{
		// Clearing the name lets the next PlayAnim or CrossFade restart the same animation.
		msz_currentAnimName = string.Empty;
	}

	// globalAnimationSpeed
	////////////////////////

	/// <summary>
	/// global animation speed, overrides animation speed.
	/// </summary>
	public float mf_globalAnimationSpeed = 1.0f;
	/// <summary>
	/// Multiplied with each per-animation speed by subclasses, e.g. 0.5 global times 2
	/// per-animation gives 1.
	/// </summary>
	protected float GlobalAnimationSpeed { get { return mf_globalAnimationSpeed; } set { mf_globalAnimationSpeed = value; } }

	protected abstract bool AnimExists(string asz_animationName);

	protected abstract void DoPlayAnim(string asz_animationName, WrapMode ao_wrapMode);

	protected abstract void DoCrossFade(string asz_animationName, float af_CrossFadeTime, WrapMode ao_wrapMode);

	/// <summary>
	/// Plays the current anim.
	/// </summary>
	public void PlayAnim()
	{
		// The stored name is cleared first, because PlayAnim skips a name that is already
		// current.
		string lsz_animName = msz_currentAnimName;
		msz_currentAnimName = string.Empty;
		PlayAnim(lsz_animName, WrapMode.Once);
	}

	/// <summary>
	/// Plays the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	public void PlayAnim(string asz_animationName)
	{
		PlayAnim(asz_animationName, WrapMode.Once);
	}

	public void PlayAnim(string asz_animationName, WrapMode ao_wrapMode)
	{
		PlayAnim(asz_animationName, ao_wrapMode, 1.0f);
	}

	/// <summary>
	/// Plays the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	/// <param name='af_animSpeed'>
	/// the normalized global animation speed.
	/// </param>
	public void PlayAnim(string asz_animationName, float af_animSpeed)
	{
		PlayAnim(asz_animationName, WrapMode.Once, af_animSpeed);
	}

	/// <summary>
	/// Plays the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	/// <param name='af_animSpeed'>
	/// the normalized global animation speed.
	/// </param>
	public void PlayAnim(string asz_animationName, WrapMode ao_wrapMode, float af_animSpeed)
	{
		if (AnimExists(asz_animationName))
		{
			// Asking for the animation that is already current is ignored, so it neither restarts
			// nor changes speed or wrap mode.
			if (asz_animationName != msz_currentAnimName)
			{
				msz_currentAnimName = asz_animationName;
				DoPlayAnim(asz_animationName, ao_wrapMode);
				// Speed is applied after playback starts, because subclasses look up the state by
				// the name just stored.
				SetCurrentAnimSpeed(af_animSpeed);
			}
		}
		else
		{
			// An unknown name only logs a warning and keeps the current animation.
			DebugTools.Warning(string.Format("{0} animation \"{1}\" does not exist!", gameObject.name, asz_animationName));
		}
	}

	/// <summary>
	/// Crossfade to the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	public void CrossFade(string asz_animationName, float af_CrossFadeTime)
	{
		CrossFade(asz_animationName, af_CrossFadeTime, WrapMode.Once);
	}

	/// <summary>
	/// Crossfade to the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	public void CrossFade(string asz_animationName, float af_CrossFadeTime, WrapMode ao_wrapMode)
	{
		CrossFade(asz_animationName, af_CrossFadeTime, ao_wrapMode, 1.0f);
	}

	/// <summary>
	/// Crossfade to the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	/// <param name='af_animSpeed'>
	/// the normalized global animation speed.
	/// </param>
	public void CrossFade(string asz_animationName, float af_CrossFadeTime, float af_animSpeed)
	{
		CrossFade(asz_animationName, af_CrossFadeTime, WrapMode.Once, af_animSpeed);
	}

	/// <summary>
	/// Crossfade to the animation.
	/// </summary>
	/// <param name='asz_animationName'>
	/// name of the animation.
	/// </param>
	/// <param name='af_animSpeed'>
	/// the normalized global animation speed.
	/// </param>
	public void CrossFade(string asz_animationName, float af_CrossFadeTime, WrapMode ao_wrapMode, float af_animSpeed)
	{
		if (AnimExists(asz_animationName))
		{
			// Like PlayAnim, a cross-fade to the current animation is ignored.
			if (asz_animationName != msz_currentAnimName)
			{
				msz_currentAnimName = asz_animationName;
				DoCrossFade(asz_animationName, af_CrossFadeTime, ao_wrapMode);
				SetCurrentAnimSpeed(af_animSpeed);
			}
		}
		else
		{
			DebugTools.Warning(string.Format("{0} animation \"{1}\" does not exist!", gameObject.name, asz_animationName));
		}
	}

	/// <summary>
	/// returns true when the current played animation finished.
	/// </summary>
	public abstract bool IsAnimDone();
}
