/*
 * Runs Belnono out at the end of a chase, choosing each step's behaviour from the ke_Win flag.
 * When won, FixedExecute brakes RunSpeed from its entry value toward 5 as the spline distance
 * nears the end, then latches to a stop. Meanwhile Execute fades and lowers the run sound and sets
 * DoneBreaking on both animators. When not won, RunSpeed accelerates toward TopSpeed, the follower
 * is driven at twice TopSpeed, and the run sound fades out over 5 s. Out restores the sound and
 * clears DoneBreaking.
 */
using UnityEngine;

public class BelnonoState_End : State 
{
	/// <summary>
	/// Speed reached at the end of braking, just before the latch sets it to 0.
	/// </summary>
	const float kf_MinSpeed = 5.0f;
	/// <summary>
	/// Braking aims this distance short of the spline's maximum distance.
	/// </summary>
	const float kf_DistanceBeforeEndTolerance = 2.0f;

	private BelnonoControl mo_Control;
	private Belnono mo_ControlledObject;

	private float mf_StartRunSpeed;
	private float mf_StartRunSoundVolume;	
	private float mf_StartRunSoundPitch;	
	private float mf_PercentToEnd;

	private bool mb_DoneBreaking;

	float kf_FailTimeForRunSoundFade = 5.0f;
	Timer mo_FailRunSoundFadeTimer;

	//========================================================================================

	public void Start()
	{
		mo_Control = GetComponent<BelnonoControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		mo_FailRunSoundFadeTimer = new Timer();
	}

	//========================================================================================

	override public bool In()
	{
		mf_PercentToEnd = 0.0f;
		// The follower physics is given the rigidbody each step, so the body is made non-kinematic
		// just below.
		mo_ControlledObject.SplineFollowerPhysic.Init();

		mo_ControlledObject.SetKinematic(false);

		// These entry values are the start points of the lerps, and Out restores them.
		mf_StartRunSpeed = mo_ControlledObject.RunSpeed;
		mf_StartRunSoundVolume = mo_ControlledObject.po_RunSample.Volume;
		mf_StartRunSoundPitch = mo_ControlledObject.po_RunSample.Source.pitch;
		mb_DoneBreaking = false;

		// Started in both cases, but only the not-won branch updates it.
		mo_FailRunSoundFadeTimer.Start(kf_FailTimeForRunSoundFade);
		return false;
	}

	override public bool Execute()
	{
		if(mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Win))
		{
			if(mb_DoneBreaking)
			{
				// Set once the latch in FixedExecute has tripped. Out clears it on both
				// characters.
				mo_Control.MainCharacterControl.ControlledObject.po_Animator.SetBool("DoneBreaking", true);
				mo_Control.ControlledObject.po_Animator.SetBool("DoneBreaking", true);
			}

			mo_ControlledObject.SplineFollowerPhysic.Update(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance);

			// At mf_PercentToEnd 0.5, a start volume of 0.8 becomes 0.4, and a start pitch of 1.0
			// becomes 0.75.
			mo_ControlledObject.po_RunSample.Volume = Mathf.Lerp(mf_StartRunSoundVolume, 0.0f, mf_PercentToEnd);
			mo_ControlledObject.po_RunSample.Source.pitch = Mathf.Lerp(mf_StartRunSoundPitch, 0.5f, mf_PercentToEnd);
		}
		else
		{
			mo_FailRunSoundFadeTimer.Update(Time.deltaTime);
			// Volume scales with time left. With a start volume of 1, at 2 s into the 5 s fade the
			// volume is 0.6. The sound is stopped only when this reaches exactly 0.
			float lf_FadedVolume = mo_FailRunSoundFadeTimer.GetPercentTimeLeft() * mf_StartRunSoundVolume;
			mo_ControlledObject.po_RunSample.Volume = lf_FadedVolume;

			if(lf_FadedVolume == 0.0f)
			{
				mo_ControlledObject.po_RunSample.Stop();
			}
		}
		return true;
	}

	override public void FixedExecute()
	{
		if(mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Win))
		{
			//percentToEnd = 0 = start
			//percentToEnd = 1 = end

			mf_PercentToEnd = 1.0f - ((mo_Control.po_SplineFollowerData.GetSpline().GetMaxSplineDistance() - kf_DistanceBeforeEndTolerance) - mo_Control.po_SplineFollowerData.SplineDistance) / (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).EndSequenceStartBreakingDistance;
			mf_PercentToEnd = Mathf.Clamp01(mf_PercentToEnd);

			// Halfway through the zone, a start speed of 15 gives Lerp(15, 5, 0.5) = 10.
			mo_ControlledObject.RunSpeed = Mathf.Lerp(mf_StartRunSpeed, kf_MinSpeed, mf_PercentToEnd);

			// Once latched, speed stays 0 and Belnono stays kinematic until Out; the follower
			// physics is no longer driven.
			if(mf_PercentToEnd > 0.999f || mb_DoneBreaking)
			{
				mb_DoneBreaking = true;
				mo_ControlledObject.RunSpeed = 0.0f;
				mo_ControlledObject.SetKinematic(true); //hack for slow Y axis acceleration
			}
			else
			{
				mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);
			}
		}
		else
		{
			// Steps RunSpeed toward TopSpeed by AccelerationPercent × TopSpeed per second of fixed
			// time: 0.5 with a TopSpeed of 20 gives 10 per second.
			mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_ControlledObject.TopSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);

			mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.TopSpeed * Belnono.kPercentMCSpeedDuringFailEndTransition, mo_ControlledObject.po_RigidBody);
		}
	}

	override public void Out()
	{
		// Restoring the entry values keeps later states from inheriting the faded, lowered sound.
		mo_ControlledObject.po_RunSample.Volume = mf_StartRunSoundVolume;
		mo_ControlledObject.po_RunSample.Source.pitch = mf_StartRunSoundPitch;
		mo_Control.ControlledObject.po_Animator.SetBool("DoneBreaking", false);
		mo_Control.MainCharacterControl.ControlledObject.po_Animator.SetBool("DoneBreaking", false);
		mo_ControlledObject.SetKinematic(false);
	}
}
