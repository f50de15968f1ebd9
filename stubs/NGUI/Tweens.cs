// Stand-in for NGUI 2 (outside code): UITweener and TweenPosition; a tween plays once over its duration, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor;
	int mDirection = 1;
	float mLastTime = -1f;

	// Back to the start of the current direction.
	public void Reset()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		Sample(mFactor);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	protected virtual void OnEnable()
	{
		mLastTime = -1f;
	}

	// As NGUI's tweens, it ignores Time.timeScale, so menus animate while the game is paused.
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : now - mLastTime;
		mLastTime = now;
		mFactor = Mathf.Clamp01(mFactor + (duration > 0f ? delta / duration : 1f) * mDirection);
		Sample(mFactor);
		if (mFactor == (mDirection > 0 ? 1f : 0f)) enabled = false;
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	protected override void Sample(float factor)
	{
		cachedTransform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
