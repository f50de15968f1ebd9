using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Add files to the State Machine for Toxicity Challenge Marine Creature State where is running
/// </summary>
public class ToxicityChallengeMCState_Run : State
{
	private ToxicityChallengeMCControl mo_Control;
	private ToxicityChallengeMC mo_ControlledObject;
	private ToxicityChallengeMCController.eLanes me_TargetLane;

	//Default Constructor:*/
	public ToxicityChallengeMCState_Run()
	{
	} //End of Constructor: ToxicityChallengeMCState_Run
	 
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
	} //End of: Start

	/// <summary>
	/// In this instance.
	/// </summary>
	public override bool In()
	{
		//Init SplineFollowerPhysic to recalculate its stats.
		mo_ControlledObject.SplineFollowerPhysic.Init();

		return false;
	} //End of: In

	/// <summary>
	/// Execute this instance.
	/// </summary>
	public override bool Execute()
	{
		// The animator's speed is fed before transitions, so the value is set even on a frame that
		// leaves the state.
		mo_ControlledObject.po_Animator.SetFloat( "Moving Speed", mo_ControlledObject.RunSpeed );

		// Every transition except Run itself. Run always succeeds, so including it would re-enter
		// this state each frame.
		if ( GetSM().ExecuteTransitions( ( uint ) ( ToxicityChallengeMCControl.eTransitions.ke_All & ~ToxicityChallengeMCControl.eTransitions.ke_Run ) ) )
			return false;

		mo_ControlledObject.SplineFollowerPhysic.Update(ToxicityChallengeMC.kf_FollowNodeDistance);

		//Check for lane changes:
		mo_Control.UpdateLaneChange();
		mo_Control.UpdateRemoveUrchin();

		return true;
	} //End of: Execute

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	public override void FixedExecute()
	{
		// Acceleration applies only while no urchins are attached. With one or more, RunSpeed is
		// left as it is here, which is how urchins slow the creature.
		if ( mo_ControlledObject.pi_CurrentNumUrchins == 0 )
			mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue( mo_ControlledObject.RunSpeed, ToxicityChallengeMC.kf_MaxRunSpeed, mo_ControlledObject.GetAcceleration() * Time.fixedDeltaTime );

		// Advances along the spline and completes a pending lane change on arrival.
		mo_Control.FixedUpdateRun();
	} //End of: FixedExecute

	/// <summary>
	/// Out this instance.
	/// </summary>
	public override void Out()
	{
	} //End of: out

} //End of Class: ToxicityChallengeMCState_Run
