using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// Toxicity challenge marine creature control.
/// </summary>
public class ToxicityChallengeMCControl :
	StateMachine
{
	/// <summary>
	/// Bit flags that ExecuteTransitions masks. CheckAndExecuteTransition matches only single bits,
	/// and ke_All covers any future flags up to 16 bits.
	/// </summary>
	public enum eTransitions
	{
		ke_Death = 1 << 0,
		ke_Hurt = 1 << 1,
		ke_Jump = 1 << 2,
		ke_Slide = 1 << 3,
		ke_Run = 1 << 4,

		ke_All = 0xFFFF,
	}

	/// <summary>
	/// Death needs an urchin hit while the count is at least this value.
	/// </summary>
	private const int ki_MaxNumUrchinsBeforeDeath = 3; //Number of Urchins that make MC dies

	//Controlled Object
	public ToxicityChallengeMC				mo_ControlledObject;

	//Lane information:
	private ToxicityChallengeMCController.eLanes me_TargetLane;
	private ToxicityChallengeMCController.eLanes me_CurrentLane;
	private bool mb_ChangeLaneRequested;

	//Urchins information:
	private int mi_TotalNumUrchins; //Total num of urchins got in MC

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}//End of: Awake

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start();
	} //End of: Start

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
	} //End of: OnDestroy

	/// <summary>
	/// Gets the controlled object.
	/// </summary>
	/// <value>The controlled object.</value>
	public ToxicityChallengeMC ControlledObject
	{
		get { return mo_ControlledObject; }
	} //End of Property: ControlledObject

	/// <summary>
	/// Attach this control to a object.
	/// </summary>
	public void AttachToControlledObject( ToxicityChallengeMC ao_ControlledObject )
	{
		mo_ControlledObject = ao_ControlledObject;
		Tools.AttachObjectToTarget( transform, ao_ControlledObject.transform );
	} //End of: AttachToControlledObject

	/// <summary>
	/// Gets the input control.
	/// </summary>
	/// <returns>The input control.</returns>
	public InputControl GetInputControl()
	{
		return InputController.GetInstance();
	} //End of: GetInputControl

	//========================================
	//Lanes related functions:
	/// <summary>
	/// Gets or sets the target lane.
	/// </summary>
	public ToxicityChallengeMCController.eLanes pe_TargetLane
	{
		get { return me_TargetLane; }
		set { me_TargetLane = value; }
	} //End of Property: TargetLane

	/// <summary>
	/// Gets or sets the current lane.
	/// </summary>
	public ToxicityChallengeMCController.eLanes pe_CurrentLane
	{
		get { return me_CurrentLane; }
		set { me_CurrentLane = value; }
	} //End of Property: CurrentLane

	/// <summary>
	/// Gets or sets if we have requested a lane change.
	/// </summary>
	/// <value><c>true</c> if pb_ChangeLaneRequested; otherwise, <c>false</c>.</value>
	public bool pb_ChangeLaneRequested
	{
		get { return mb_ChangeLaneRequested; }
		set { mb_ChangeLaneRequested = value; }
	} //End of: pb_ChangeLaneRequested
	//===========================================================

	//========================================
	//Urchins control:
	
	/// <summary>
	/// Gets or sets the total number urchins.
	/// </summary>
	public int pi_TotalNumUrchins
	{
		get { return mi_TotalNumUrchins; }
		set { mi_TotalNumUrchins = value; }
	} //End of Property: TotalNumUrchins


	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update() 
	{

		base.Update();
		if ( GameFlowManager.IsPaused() )
			return;
	}//End of: Update

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if ( GameFlowManager.IsPaused() )
			return;
	}//End of: FixedUpdate

	/// <summary>
	/// Updates the transform after the Update.
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();
		if ( GameFlowManager.IsPaused() )
			return;
	} //End of: LateUpdate

	/// <summary>
	/// Checks the and execute transition.
	/// </summary>
	/// <returns><c>true</c>if should change state, <c>false</c> otherwise.</returns>
	/// <param name="au16_TransitionID">Au16_ transition I.</param>
	public override bool CheckAndExecuteTransition( int au16_TransitionID )
	{
		// Called with a single flag value. Any combined value falls through and returns false.
		switch ( au16_TransitionID )
		{
			case ( int ) ToxicityChallengeMCControl.eTransitions.ke_Death:
				return CheckAndExecuteTransition_Death();
			case ( int ) ToxicityChallengeMCControl.eTransitions.ke_Hurt:
				return CheckAndExecuteTransition_Hurt();
			case ( int ) ToxicityChallengeMCControl.eTransitions.ke_Jump:
				return CheckAndExecuteTransition_Jump();
			case ( int ) ToxicityChallengeMCControl.eTransitions.ke_Slide:
				return CheckAndExecuteTransition_Slide();
			case ( int ) ToxicityChallengeMCControl.eTransitions.ke_Run:
				return CheckAndExecuteTransition_Run();
		} //End of: au16_TransitionID

		return false;
	} //End of: CheckAndExecuteTransition

	//==========================================
	//Transitions to Death

	/// <summary>
	/// Check if MC has hit the max number of urchins to die
	/// </summary>
	/// <returns>True if it is in Death, false if not</returns>
	public bool CheckDeath()
	{
		// Needs both a hit event this frame and the count already at the limit. The count alone
		// never kills.
		return ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_HitUrchin ) && ControlledObject.pi_CurrentNumUrchins >= ki_MaxNumUrchinsBeforeDeath;
	} //End of: CheckDeath

	/// <summary>
	/// Check and execute transition to Death State
	/// </summary>
	/// <returns>True if change state, false is not</returns>
	public virtual bool CheckAndExecuteTransition_Death()
	{
		if ( CheckDeath() )
			return ChangeState( typeof( ToxicityChallengeMCState_Death ) );
		return false;
	} //End of: CheckAndExecuteTransition_Death

	//==========================================
	//Transitions to Hurt

	/// <summary>
	/// Check if the object should hurt
	/// </summary>
	/// <returns>True perform the hurt, false not</returns>
	public bool CheckHurt()
	{
		return ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Hurt ) ||
			ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_HitUrchin );
	} //End of: CheckHurt

	/// <summary>
	/// Check and execute transition to hurt
	/// </summary>
	/// <returns><c>true if change, <c>false</c> otherwise.</returns>
	public virtual bool CheckAndExecuteTransition_Hurt()
	{
		if ( CheckHurt() )
			return ChangeState( typeof( ToxicityChallengeMCState_Hurt ) );
		return false;
	} //End of: CheckAndExecuteTransition_Hurt

	//==========================================
	//Transitions to Jump

	/// <summary>
	/// Check if the object should Jump
	/// </summary>
	/// <returns>True perform the jump, false not</returns>
	public bool CheckJump()
	{
		return ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Jump );
	} //End of: CheckJump

	/// <summary>
	/// Check and execute transition to jump
	/// </summary>
	/// <returns><c>true if change, <c>false</c> otherwise.</returns>
	public virtual bool CheckAndExecuteTransition_Jump()
	{
		if ( CheckJump() )
			return ChangeState( typeof( ToxicityChallengeMCState_Jump ) );
		return false;
	} //End of: CheckAndExecuteTransition_Jump

	//==========================================
	//Transitions to Slide

	/// <summary>
	/// Check if the object should Slide
	/// </summary>
	/// <returns>True perform the slide, false not</returns>
	public bool CheckSlide()
	{
		return ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Slide );
	} //End of: CheckSlide

	/// <summary>
	/// Check and execute transition to slide
	/// </summary>
	/// <returns><c>true if change, <c>false</c> otherwise.</returns>
	public virtual bool CheckAndExecuteTransition_Slide()
	{
		if ( CheckSlide() )
			return ChangeState( typeof( ToxicityChallengeMCState_Slide ) );
		return false;
	} //End of: CheckAndExecuteTransition_Slide

	//==========================================
	//Transitions to Run

	/// <summary>
	/// Check if the object should run
	/// </summary>
	/// <returns>True perform the run, false not</returns>
	public bool CheckRun()
	{
		// Always true, so Run acts as the fallback. States must mask ke_Run out, or they would be
		// replaced each frame.
		return true;
	} //End of: CheckRun

	/// <summary>
	/// Check and execute transition to run
	/// </summary>
	/// <returns><c>true if change, <c>false</c> otherwise.</returns>
	public virtual bool CheckAndExecuteTransition_Run()
	{
		if ( CheckRun() )
			return ChangeState( typeof( ToxicityChallengeMCState_Run ) );
		return false;
	} //End of: CheckAndExecuteTransition_Run

	/// <summary>
	/// Updates the Lane Change request.
	/// </summary>
	public void UpdateLaneChange()
	{
		// Only one lane change runs at a time. New target changes wait until the current one
		// completes in FixedUpdateRun or FixedUpdateJump.
		if ( !pb_ChangeLaneRequested )
		{
			// A target off the followed spline needs a change, also a target set back to the current
			// lane while the last change was under way.
			if ( ToxicityChallengeMCController.GetSplineFromLane( pe_TargetLane ) != ControlledObject.po_SplineFollowerData.SplineType )
			{
				SplineType lo_TargetSpline = ToxicityChallengeMCController.GetSplineFromLane( pe_TargetLane );
				//If from current lane and new one are in diferent splines, begin the lane change
				if ( ( lo_TargetSpline ) != ControlledObject.po_SplineFollowerData.SplineType )
				{
					// Switching the spline and resetting the follower starts the move. The current
					// lane is updated only on arrival.
					ControlledObject.po_SplineFollowerData.SplineType = lo_TargetSpline;
					ControlledObject.SplineFollowerPhysic.Reset();
					pb_ChangeLaneRequested = true;
				}
			} //End of: Check a change of Lane
		} //End of: We have not requested any lane change

	} //End of: UpdateLaneChange

	/// <summary>
	/// Updates the Fixed movement for run state.
	/// </summary>
	public void FixedUpdateRun()
	{
		// A true return is taken as reaching the spline, which is when the lane change is
		// committed.
		if ( mo_ControlledObject.SplineFollowerPhysic.FixedExecute( ToxicityChallengeMC.kf_FollowNodeDistance,
			mo_ControlledObject.RunSpeed,
			mo_ControlledObject.po_RigidBody ) )
		{
			// The target is committed even if it changed mid-move; UpdateLaneChange then moves to
			// its spline if that is not the one followed.
			if ( pb_ChangeLaneRequested )
			{
				pe_CurrentLane = pe_TargetLane;
				pb_ChangeLaneRequested = false;
			}
		}
	} //End of: FixedUpdateRun

	/// <summary>
	/// Updates the Fixed movement for jump state.
	/// </summary>
	public void FixedUpdateJump()
	{
		if ( mo_ControlledObject.SplineFollowerPhysic.FixedExecute( ToxicityChallengeMC.kf_FollowNodeDistanceJump,
			mo_ControlledObject.RunSpeed,
			mo_ControlledObject.po_RigidBody ) )
		{
			if ( pb_ChangeLaneRequested )
			{
				pe_CurrentLane = pe_TargetLane;
				pb_ChangeLaneRequested = false;
			}
		}
	} //End of: FixedUpdateJump

	/// <summary>
	/// Adds one Urchin to MC.
	/// </summary>
	public void AddUrchin()
	{
		// Activates the next hidden urchin. Once the count equals mto_Urchins.Length, this index
		// is out of range.
		ControlledObject.pto_Urchins[ ControlledObject.pi_CurrentNumUrchins++ ].gameObject.SetActive( true );

		//Add Total number of Urchins too
		pi_TotalNumUrchins++;
	} //End of: AddUrchin

	/// <summary>
	/// Check if Urchin should be removed
	/// </summary>
	public void UpdateRemoveUrchin()
	{
		//Check if we have requested a remove urchin
		if ( ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_RemoveUrchin ) &&
			ControlledObject.pi_CurrentNumUrchins > 0 &&
			ControlledObject.pto_Urchins[ ControlledObject.pi_CurrentNumUrchins - 1 ].Poke() )
		{			
			// The count is already above 0 here, so the clamp to 0 never takes effect.
			ControlledObject.pi_CurrentNumUrchins = ControlledObject.pi_CurrentNumUrchins - 1 >= 0 ? ControlledObject.pi_CurrentNumUrchins - 1 : 0;
		}
	} //End of: UpdateRemoveUrchin

} //End of Class: ToxicityChallengeMCControl
