using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Toxicity challenge marine creature controller, this is basically for input control.
/// </summary>
public class ToxicityChallengeMCController :
	MonoBehaviour
{
	//Private Members:
	private	 ToxicityChallengeMCControl							mo_Control = null;

	public enum eLanes
	{
		/// <summary>
		/// ke_None is -1 and cannot index mte_LaneToSpline. GetSplineFromLane must never receive
		/// it.
		/// </summary>
		ke_None = -1,
		ke_Lane1 = 0,
		ke_Lane2,
		ke_Lane3,
		ke_Lane4,
		ke_Lane5,

		ke_Count,
	}

	/// <summary>
	/// Indexed by eLanes, so the order and count must match ke_Lane1 to ke_Lane5.
	/// </summary>
	private static SplineType[] mte_LaneToSpline = new SplineType[]
	{
		SplineType.eToxicityChallengeLane_01,
		SplineType.eToxicityChallengeLane_02,
		SplineType.eToxicityChallengeLane_03,
		SplineType.eToxicityChallengeLane_04,
		SplineType.eToxicityChallengeLane_05
	};

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
	} //End of: Awake

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start()
	{
	} //End of: start

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected virtual void OnDestroy()
	{
	} //End of: OnDestroy

	/// <summary>
	/// Gets the controller control.
	/// </summary>
	/// <value>The controller control.</value>
	public ToxicityChallengeMCControl Control
	{
		get { return mo_Control; }
	} //End of Property: Control

	/// <summary>
	/// Attach this marine creature control controller to a marine creature control.
	/// </summary>
	public void AttachToControl( ToxicityChallengeMCControl ao_Control )
	{
		mo_Control = ao_Control;
		Tools.AttachObjectToTarget( transform, ao_Control.transform );
	} //End of: AttachToControl

	//====================================================
	//Direct input control:
	protected virtual void Update()
	{
		if ( GameFlowManager.IsPaused() )
			return;

		if ( ( Control == null ) )
			return;

		if ( Input.GetKeyUp( KeyCode.LeftArrow ) )
		{
			// Clamped to lane 0. Pressing left in the leftmost lane re-targets the same lane,
			// which does nothing.
			Control.pe_TargetLane = ( eLanes )( ( int ) Control.pe_CurrentLane - 1 < 0 ? 0 : ( int ) Control.pe_CurrentLane - 1 );

		}
		else if ( Input.GetKeyUp( KeyCode.RightArrow ) )
		{
			// Clamped to ke_Count - 1, the last lane.
			Control.pe_TargetLane = ( eLanes )( ( int ) Control.pe_CurrentLane + 1 < ( int ) eLanes.ke_Count ? ( int ) Control.pe_CurrentLane + 1 : ( int ) eLanes.ke_Count - 1 );
			
		}

		//Check that we have any input:
		if ( InputController.GetInstance() != null &&
			InputController.GetInstance().AssignedTouches != null &&
			InputController.GetInstance().AssignedTouches.Count > 0 )
		{
			// Only the first assigned touch is read. Additional touches are ignored.
			InputController.sAssignedTouch lo_AssignedTouch = InputController.GetInstance().AssignedTouches[ 0 ];
			TouchInfo lo_TouchInfo = lo_AssignedTouch.GetTouchInfo();

			//Check if we have any direction on it
			if ( lo_TouchInfo.IsSwiped() )
			{
				Vector2 lv2_SwipeDirection = lo_TouchInfo.GetSwipeDirection();

				// A threshold of 0.5 on each axis. Horizontal is tested first, so a diagonal swipe
				// that passes both tests changes lane rather than jumping or sliding.
				if ( lv2_SwipeDirection.x > 0.5f )
					Control.pe_TargetLane = ( eLanes )( ( int ) Control.pe_CurrentLane + 1 < ( int ) eLanes.ke_Count ? ( int ) Control.pe_CurrentLane + 1 : ( int ) eLanes.ke_Count - 1 );
				else if ( lv2_SwipeDirection.x < -0.5f )
					Control.pe_TargetLane = ( eLanes )( ( int ) Control.pe_CurrentLane - 1 < 0 ? 0 : ( int ) Control.pe_CurrentLane - 1 );
				else if ( lv2_SwipeDirection.y > 0.5f )
					//Jump
					Control.ControlledObject.po_EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Jump );
				else if ( lv2_SwipeDirection.y < -0.5f )
					//Slide
					Control.ControlledObject.po_EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>( ToxicityChallengeMCEventList.eEvents.ke_Slide );
			} //End of, check if it is swiped
			else if ( lo_TouchInfo.IsTapped() )
			{
				// The urchin is not removed here. The current state handles the event through
				// UpdateRemoveUrchin.
				Control.ControlledObject.po_EventReceiver.SendEvent( ToxicityChallengeMCEventList.eEvents.ke_RemoveUrchin );
			} //End of, Check for Taps
		} //End of: Check for any input

	} //End of: Update

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if ( GameFlowManager.IsPaused() )
			return;

	} //End of: FixedUpdate

	/// <summary>
	/// Gets a spline for a specific lane:
	/// </summary>
	/// <param name="ae_Lane">Lane to get spline for</param>
	/// <returns>Spline type</returns>
	public static SplineType GetSplineFromLane( eLanes ae_Lane )
	{
		// No bounds check. Out-of-range lanes, including ke_None, throw.
		return mte_LaneToSpline[ ( int ) ae_Lane ];
	} //End of: GetSplineFromLane

} //End of Class: ToxicityChallengeMCController
