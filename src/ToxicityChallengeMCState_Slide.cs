using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Add files to the State Machine for Toxicity Challenge Marine Creature State when it is sliding
/// </summary>
public class ToxicityChallengeMCState_Slide : State
{
	private ToxicityChallengeMCControl mo_Control;
	private ToxicityChallengeMC mo_ControlledObject;
	private Timer mo_StateTimer;

	/// <summary>
	/// Never assigned or read.
	/// </summary>
	private Vector3 mv3_TempStartPosition;

	//Properties:
	private float mf_StateTime = 0.75f;
	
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
		mo_StateTimer.Reset();

		//Init SplineFollowerPhysic to recalculate its stats.
		mo_ControlledObject.SplineFollowerPhysic.Init();

		// Temporary bonus that Out removes. In and Out must stay paired.
		mo_ControlledObject.RunSpeed += mo_ControlledObject.pf_SlideRunSpeedBonus;


		mo_ControlledObject.po_Animator.SetBool( "Slide", true );
		// Switches to the slide capsule, which also changes the ground-check shape and the
		// collision mask.
		mo_ControlledObject.SetColliderType( ToxicityChallengeMC.eColliderType.ke_Slide );

		return false;
	} //End of: In

	/// <summary>
	/// Execute this instance.
	/// </summary>
	public override bool Execute()
	{
		//Check the base transitions first
		if ( GetSM().ExecuteTransitions( ( uint ) ( ToxicityChallengeMCControl.eTransitions.ke_All & ~( ToxicityChallengeMCControl.eTransitions.ke_Jump | ToxicityChallengeMCControl.eTransitions.ke_Slide | ToxicityChallengeMCControl.eTransitions.ke_Run ) ) ) )
			return false;
		
		mo_Control.UpdateRemoveUrchin();

		mo_StateTimer.Update( Time.deltaTime );

		// The slide always lasts mf_StateTime, 0.75 s, then returns to Run. Unlike Jump, it has no
		// ground check.
		if ( mo_StateTimer.IsDone() )
		{
			GetSM().ChangeState( typeof( ToxicityChallengeMCState_Run ) );
			return false;
		}

		mo_ControlledObject.SplineFollowerPhysic.Update( ToxicityChallengeMC.kf_FollowNodeDistance );

		return true;
	} //End of: Execute

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	public override void FixedExecute()
	{
		// Unlike Run, this does not go through FixedUpdateRun, so a pending lane change is not
		// marked complete while sliding.
		mo_ControlledObject.SplineFollowerPhysic.FixedExecute( ToxicityChallengeMC.kf_FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody );
	} //End of: FixedExecute

	/// <summary>
	/// Out this instance.
	/// </summary>
	public override void Out()
	{
		mo_ControlledObject.po_Animator.SetBool( "Slide", false );
		// Restores the normal capsule. Skipping it would leave the slide collider active after the
		// state ends.
		mo_ControlledObject.SetColliderType( ToxicityChallengeMC.eColliderType.ke_Normal );
		mo_ControlledObject.RunSpeed -= mo_ControlledObject.pf_SlideRunSpeedBonus;
	} //End of: out

} //End of Class: ToxicityChallengeMCState_Slide
