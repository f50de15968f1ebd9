using UnityEngine;

/// <summary>
/// Loading overlay that outlives the scene change. It transitions in, then loads the scene that
/// GameFlowManager holds, waits until the level is loaded and every CallBackLoadingScreen handler
/// reports ready, transitions out and destroys itself. Transitions run on real time, since play is
/// paused while loading.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public delegate bool LoadingDelegate();

	/// <summary>
	/// Handlers added by the scene being loaded (from its Awake); they are cleared when the next
	/// scene change starts, so a new load never waits on a scene that is gone.
	/// </summary>
	public static event LoadingDelegate CallBackLoadingScreen;

	private enum eState
	{
		ke_TransitionIn,
		ke_Loading,
		ke_TransitionOut
	};

	public float mf_TransitionInTime = 0.5f;
	public float mf_TransitionOutTime = 0.5f;

	private eState me_State = eState.ke_TransitionIn;
	/// <summary>
	/// One timer for whichever transition runs, so the In and Out queries read the current one.
	/// </summary>
	private SystemTimer mo_TransitionTimer = new SystemTimer();

	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void Start()
	{
		StartTransitionIn();
	}

	protected virtual void OnDestroy()
	{
	}

	protected virtual void Update()
	{
		switch (me_State)
		{
			case eState.ke_TransitionIn:
				if (UpdateTransitionIn())
				{
					me_State = eState.ke_Loading;
					CallBackLoadingScreen = null;
					GameFlowManager.ChangeScene();
					GameFlowManager.LoadingComplete();
				}
				break;

			case eState.ke_Loading:
				UpdateLoadingAnimation();
				if (!Application.isLoadingLevel && IsLoadingDone())
				{
					me_State = eState.ke_TransitionOut;
					StartTransitionOut();
				}
				break;

			case eState.ke_TransitionOut:
				if (UpdateTransitionOut())
				{
					Destroy(gameObject);
				}
				break;
		}
	}

	protected virtual void StartTransitionIn()
	{
		mo_TransitionTimer.Start(mf_TransitionInTime);
	}

	/// <summary>
	/// True once the transition has run its time.
	/// </summary>
	protected virtual bool UpdateTransitionIn()
	{
		return mo_TransitionTimer.IsDone();
	}

	protected virtual void UpdateLoadingAnimation()
	{
	}

	protected virtual void StartTransitionOut()
	{
		mo_TransitionTimer.Start(mf_TransitionOutTime);
	}

	protected virtual bool UpdateTransitionOut()
	{
		return mo_TransitionTimer.IsDone();
	}

	/// <summary>
	/// Progress of the running transition, 0 to 1.
	/// </summary>
	public float GetTransitionPercent()
	{
		return mo_TransitionTimer.GetPercentTimeElapsed();
	}

	private static bool IsLoadingDone()
	{
		if (CallBackLoadingScreen != null)
		{
			foreach (LoadingDelegate handler in CallBackLoadingScreen.GetInvocationList())
			{
				if (!handler())
				{
					return false;
				}
			}
		}
		return true;
	}
}
