/*
 * A loading screen that persists across scene changes and advances a state machine in Update.
 * After mf_TweenInTime it shows the indicator and has GameFlowManager change scene, then waits
 * until no level is loading and plays the load-complete tweens. Once transition out is allowed and
 * mf_WaitBeforeTweenOutTime has passed, it hides the indicator, plays the out tweens and destroys
 * itself after mf_TweenOutTime. One SystemChrono times every phase and is reset on entering
 * ke_Idle and ke_Out.
 */
using UnityEngine;

public class NGUILoadingScreen : MonoBehaviour
{
	public enum eTweenState
	{
		ke_In,
		ke_LoadNextScene,
		ke_Idle,
		ke_Out
	};

	//--------------------------
	public eTweenState me_TweenState = eTweenState.ke_In;
	public UITweener[] mto_TweensOnLoadComplete;
	public UITweener[] mto_TweensOnTransitionOut;
	public float mf_TweenInTime = 1.0f;
	public float mf_TweenOutTime = 1.0f;
	private float mf_WaitBeforeTweenOutTime = 0.5f;
	private SystemChrono mo_Chrono = new SystemChrono();

	public bool mb_AllowTransitionOut = true;

	//--------------------------
	protected virtual void Awake()
	{
		// Keeps the screen alive through the scene change that it triggers itself.
		DontDestroyOnLoad(gameObject);
	}

	//--------------------------
	protected virtual void Start()
	{
		mo_Chrono.Start();
	}

	//--------------------------
	protected virtual void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	//--------------------------
	protected virtual void Update()
	{
		switch (me_TweenState)
		{
			case eTweenState.ke_In:
				if (mo_Chrono.GetTime() > mf_TweenInTime)
				{
					me_TweenState = eTweenState.ke_LoadNextScene;
					IndicatorPluginBinding.IndicatorShow();
					
					GameFlowManager.ChangeScene();
					GameFlowManager.LoadingComplete();
				}
				break;

			case eTweenState.ke_LoadNextScene:
				// The state leaves ke_LoadNextScene only when Unity reports that no level is
				// loading.
				if (!Application.isLoadingLevel)
				{
					me_TweenState = eTweenState.ke_Idle;
					mo_Chrono.Reset();

					// launch tween on frontend load complete
					foreach (UITweener uiTweener in mto_TweensOnLoadComplete)
					{
						uiTweener.Play(true);
					}
				}
				break;

			case eTweenState.ke_Idle:
				// If mb_AllowTransitionOut is false, the screen stays in ke_Idle until
				// TransitionOut is called.
				if (IsAllowedTransitionOut()
					&& mo_Chrono.GetTime() > mf_WaitBeforeTweenOutTime)
				{
					me_TweenState = eTweenState.ke_Out;
					IndicatorPluginBinding.IndicatorHide();

					mo_Chrono.Reset();

					// launch tween on transition out
					foreach (UITweener uiTweener in mto_TweensOnTransitionOut)
					{
						// Play(false) runs these tweens backward.
						uiTweener.Play(false);
					}
				}
				break;

			case eTweenState.ke_Out:
				if (mo_Chrono.GetTime() > mf_TweenOutTime)
				{
					// Destroying the object triggers OnDestroy, which unloads unused assets.
					Destroy(gameObject);
				}
				break;
		}
	}

	//--------------------------
	protected virtual void FixedUpdate()
	{
		if (GameFlowManager.IsPaused())
			return;
	}

	private bool IsAllowedTransitionOut()
	{
		return mb_AllowTransitionOut;
	}

	public void TransitionOut()
	{
		mb_AllowTransitionOut = true;
	}
}
