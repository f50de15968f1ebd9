using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Add files to the State Machine for Toxicity Challenge Marine Creature Jump State
/// </summary>
public class ToxicityChallengeMCState_Jump : State
{
	private ToxicityChallengeMCControl mo_Control;
	private ToxicityChallengeMC mo_ControlledObject;
	private Timer mo_StateTimer;
	private bool mb_IsInHurtZone;
	private bool mb_CanGoToHurtState;
	
	//Properties:
	private float mf_StateTime = 0.25f;
	
	//Default Constructor:*/
	public ToxicityChallengeMCState_Jump()
	{
	} //End of Constructor: ToxicityChallengeMCState_Jump
	 
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		//Set up references to sibling components that will be accessed frequently
		mo_Control = base.GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert( mo_Control != null, string.Format( "{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy( this.gameObject ), GetStateName() ) );
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert( mo_ControlledObject != null, string.Format( "{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy( this.gameObject ), GetStateName() ) );

		mo_StateTimer = new Timer( mf_StateTime );

	} //End of: Start

	/// <summary>
	/// In this instance.
	/// </summary>
	public override bool In()
	{
		//Reset state timer, it must be done before ExecuteTransition, since one is created checking for transitions to this state
		mo_StateTimer.Reset();

		//Init SplineFollowerPhysic to recalculate its stats.
		mo_ControlledObject.SplineFollowerPhysic.Init();

		// Impulse upward. Gravity and the ground check decide when the jump ends, since the timer
		// alone does not.
		mo_ControlledObject.po_RigidBody.AddForce( Vector3.up * mo_ControlledObject.pf_JumpForceUp, ForceMode.Impulse );

		// If a hurt or urchin-hit event is already pending on entry, treat the creature as inside
		// the hurt zone. The hurt transition stays blocked until that event clears.
		mb_IsInHurtZone = mo_ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Hurt ) ||
			mo_ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_HitUrchin );
		// Hurt is allowed only once the creature has been seen outside the hurt zone. This stops
		// the hit that may have caused the jump from hurting it again.
		mb_CanGoToHurtState = !mb_IsInHurtZone;

		mo_ControlledObject.po_Animator.SetBool( "Jump", true );
		// Temporary speed bonus. Out subtracts the same amount, so In and Out must stay paired or
		// RunSpeed drifts. For example, 7.5 plus a 7.5 bonus gives 15, and Out brings it back to
		// 7.5.
		mo_ControlledObject.RunSpeed += mo_ControlledObject.pf_JumpRunSpeedBonus;
		
		// Returns false from In, the same as the other states' In methods.
		return false;
	} //End of: In

	/// <summary>
	/// Execute this instance.
	/// </summary>
	public override bool Execute()
	{
		//Check the base transitions first
		if ( GetSM().ExecuteTransitions( ( uint ) ( ToxicityChallengeMCControl.eTransitions.ke_All & ~( ToxicityChallengeMCControl.eTransitions.ke_Hurt | ToxicityChallengeMCControl.eTransitions.ke_Jump | ToxicityChallengeMCControl.eTransitions.ke_Run ) ) ) )
			return false;

		//Check if we were in hurt zone
		if ( mb_IsInHurtZone )
		{
			// Re-sample each frame. Once neither event is present, the zone has been left.
			mb_IsInHurtZone = mo_ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Hurt ) ||
				mo_ControlledObject.po_EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_HitUrchin );
			// The |= latches permission. After the creature has left the zone once, it can be hurt
			// for the rest of the jump even if it re-enters.
			mb_CanGoToHurtState |= !mb_IsInHurtZone;
		}
		
		// Hurt is masked out of the base transitions above and checked here so that the latch can
		// gate it.
		if ( mb_CanGoToHurtState && GetSM().ExecuteTransitions( ( uint ) ToxicityChallengeMCControl.eTransitions.ke_Hurt ) )
			return false;
		
		mo_Control.UpdateRemoveUrchin();

		mo_StateTimer.Update( Time.deltaTime );
		
		//See if we are grounded and we can leave the Jump state.
		if ( mo_StateTimer.IsDone() && mo_ControlledObject.IsGrounded() )
			GetSM().ChangeState( typeof( ToxicityChallengeMCState_Idle ) );
		
		//Check for lane changes:
		mo_Control.UpdateLaneChange();

		// Uses the normal follow distance here, while FixedUpdateJump uses
		// kf_FollowNodeDistanceJump.
		mo_ControlledObject.SplineFollowerPhysic.Update( ToxicityChallengeMC.kf_FollowNodeDistance );
		
		return true;
	} //End of: Execute

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	public override void FixedExecute()
	{
		// Lane-change completion during a jump happens inside this call.
		mo_Control.FixedUpdateJump();
	} //End of: FixedExecute

	/// <summary>
	/// Out this instance.
	/// </summary>
	public override void Out()
	{
		mo_ControlledObject.po_Animator.SetBool( "Jump", false );

		//Save off spline follower data
		mo_ControlledObject.po_SplineFollowerData.SetNearestPosition( mo_ControlledObject.GetPosition(), ToxicityChallengeMC.kf_NearestPositionAddDistance );
		// Removes the bonus added in In. This must mirror that step exactly.
		mo_ControlledObject.RunSpeed -= mo_ControlledObject.pf_JumpRunSpeedBonus;
	} //End of: out

} //End of Class: ToxicityChallengeMCState_Jump
