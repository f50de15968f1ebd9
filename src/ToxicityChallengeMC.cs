using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// Toxicity challenge marine creature, Character who run through the lane to get the urchins.
/// </summary>
public class ToxicityChallengeMC :
	Sellaria_GameObject
{
	/// <summary>
	/// Indexes the two capsules. ke_Count is a sentinel, not a valid type.
	/// </summary>
	public enum eColliderType
	{
		ke_Normal = 0,
		ke_Slide,

		ke_Count,
	} //End of: eColliderType

	public const float kf_StopMovementDistance = 1.0f; //1 Unit
	public const float kf_FollowNodeDistance = 0.5f; //0.5 Unit
	public const float kf_FollowNodeDistanceJump = 1f; //1.0 Unit
	/// <summary>
	/// Target for acceleration in the Run state. The jump and slide bonuses can push RunSpeed above
	/// it temporarily.
	/// </summary>
	public const float kf_MaxRunSpeed = 20; // 20 unit per s
	public const float kf_MinRunSpeed = 13; // 13 unit per s
	public const float kf_NearestPositionAddDistance = 2.0f; //2 Units

	/// <summary>
	/// The probe sphere is pushed this far below the capsule bottom so that touching ground
	/// overlaps it.
	/// </summary>
	public const float kf_GroundTestOverlapSphereDepth = 0.01f; //Size for the sphere used in Overlap for detecting if we are in the ground
	public const float kf_SpeedLossPerUrchin = 7.0f;

	private Animator mo_Animator;
	[SerializeField]	//IMPORTANT: Prefab created by the Artist with the model and animator component. this prefab should be attached to this gameObject as a children with the model of the character
	private Animator mo_ModelAndAnimatorPrefab;
	private RigidBodyFollower mo_RigidBodyFollower;
	private Rigidbody mo_RigidBody;
	private SplineFollowerPhysic mo_SplineFollowerPhysic;
	private Sellaria_EventReceiver mo_EventReceiver;

	//Ground check
	private bool mb_IsGrounded;

	//Collision
	private CapsuleCollider mo_Collider;
	[SerializeField]
	private CapsuleCollider mo_ColliderNormal;
	[SerializeField]
	private CapsuleCollider mo_ColliderSlide;
	private eColliderType me_ColliderType;
	private CollisionMask mo_CollisionMask;

	//Urchins
	[SerializeField]
	private TCUrchinOnMC mo_TCUrchinOnMCPrefab;
	[SerializeField]
	private UrchinAttachPoint[] mto_UrchinAnchors; //Array with the attach points for urchins, specified in editor
	/// <summary>
	/// Parallel to mto_UrchinAnchors, with one preplaced urchin per anchor. Its length caps how
	/// many can attach.
	/// </summary>
	public TCUrchinOnMC[] mto_Urchins; //Array with current urchins on MC
	/// <summary>
	/// Count of active urchins. They are used as a stack: entries 0 to count minus 1 are visible,
	/// and the last is removed first.
	/// </summary>
	private int mi_CurrentNumUrchins; //Number of urchins in MC
	

	//Current run speed for the MC
	private float mf_RunSpeed = 7.5f;

	//Data necessary for spline follower
	private SplineFollowerData					mo_SplineFollowerData = new SplineFollowerData();
	
	//Run to Jump properties
	private float								mf_JumpRunSpeedBonus = 7.5f;
	private float								mf_JumpForceUp = 17.0f;

	private float								mf_SlideRunSpeedBonus = 7.5f;

	//========================================================
	//Accelerations and speed values
	public struct sAccelerationValues
	{
		public float mf_Speed; //Speed at which the acceleration ends to be for this value
		public float mf_Acceleration; //the acceleration lerps from the value in array with this one

		public sAccelerationValues( float af_Speed, float af_Acceleration )
		{ mf_Speed = af_Speed; mf_Acceleration = af_Acceleration; }
	} //End of Class: sAccelerationValues
	/// <summary>
	/// Must be sorted by mf_Speed ascending and have at least 2 entries. GetAcceleration scans it
	/// linearly and reads index minus 1.
	/// </summary>
	public static sAccelerationValues[] kts_AccelerationValues = new sAccelerationValues[ 5 ]
	{
		new sAccelerationValues( 0.0f, 20.0f ),
		new sAccelerationValues( 15.0f, 10.0f ),
		new sAccelerationValues( 20.0f, 3.5f ),
		new sAccelerationValues( 25.5f, 1.5f ),
		new sAccelerationValues( 30.0f, 0.0f ),
	};

	/// <summary>
	/// Holds data for an attach point:
	/// </summary>
	[Serializable]
	public class UrchinAttachPoint
	{
		public string msz_ObjectName; //Name of the object in the hierarchy to attach to, "Hips" for example
		public Vector3 mv3_Offset; //Offset added when attached to the object
	}

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Shares mo_SplineFollowerData with the physic object, so lane changes that write
		// SplineType reach it.
		mo_SplineFollowerPhysic = new SplineFollowerPhysic( this, mo_SplineFollowerData );

		mo_EventReceiver = gameObject.GetComponent<Sellaria_EventReceiver>();
		DebugTools.Assert( mo_EventReceiver != null, string.Format( "ToxicityChallengeMCControl {0} has no mo_EventReceiver\n", DebugTools.GetHierarchy( gameObject ) ) );

		DebugTools.Assert( mo_ColliderNormal != null, string.Format( "ToxicityChallengeMC {0} has no mo_ColliderNormal\n", DebugTools.GetHierarchy( gameObject ) ) );
		DebugTools.Assert( mo_ColliderSlide != null, string.Format( "ToxicityChallengeMC {0} has no mo_ColliderSlide\n", DebugTools.GetHierarchy( gameObject ) ) );

		// Built with the normal collider. SetColliderType then keeps its Collider in sync on every
		// switch.
		mo_CollisionMask = new CollisionMask( mo_ColliderNormal );

		// Must follow the mask creation, because SetColliderType writes to mo_CollisionMask.
		SetColliderType( eColliderType.ke_Normal );

		mo_RigidBody = gameObject.GetComponent<Rigidbody>();
		DebugTools.Assert( mo_RigidBody != null, string.Format( "Belnono {0} has no mo_RigidBody\n", DebugTools.GetHierarchy( gameObject ) ) );

		//Get components from prefab.
		mo_Animator = GetComponentInChildren<Animator>();
		DebugTools.Assert( po_ModelAndAnimatorPrefab != null, string.Format( "ToxicityChallengeMC {0} has no mo_ModelPrefab\n", DebugTools.GetHierarchy( gameObject ) ) );
		// Overwrites the Animator found just above with the one on the spawned model prefab.
		po_Animator = Tools.CreateAndAttachToObject<Animator>( po_ModelAndAnimatorPrefab, transform );
		//Adding Rigidbody follower for responding physics
		DebugTools.Assert( po_Animator != null, string.Format( "ToxicityChallengeMC {0} has no Animator\n", DebugTools.GetHierarchy( gameObject ) ) );
		// The model follows the rigidbody through this component rather than being moved directly.
		po_RigidBodyFollower = po_Animator.gameObject.AddComponent< RigidBodyFollower >();
		po_RigidBodyFollower.RigidBodyToFollow = po_RigidBody;
		
		//Create the urchins into attach points
		mto_Urchins = new TCUrchinOnMC[ pto_UrchinAnchors.Length ];
	
		for ( int i = 0; i < pto_UrchinAnchors.Length; ++i )
		{
			// The anchor is searched under the spawned model by its child path name. A missing
			// name leaves lo_Anchor null.
			Transform lo_Anchor = po_Animator.transform.Find( pto_UrchinAnchors[ i ].msz_ObjectName );
			DebugTools.Assert( lo_Anchor != null, string.Format( "{0} could not find transform for urchin {1} in {2}\n",
				DebugTools.GetHierarchy( gameObject ), pto_UrchinAnchors[ i ].msz_ObjectName, DebugTools.GetHierarchy( po_Animator.gameObject ) ) );

			pto_Urchins[ i ] = Tools.CreateAndAttachToObject<TCUrchinOnMC>( mo_TCUrchinOnMCPrefab, lo_Anchor );
			pto_Urchins[ i ].transform.localPosition += pto_UrchinAnchors[ i ].mv3_Offset;

			//Set them invisible until we hit one
			pto_Urchins[ i ].gameObject.SetActive( false );
		} //End of For: In every attach point

		// No urchins are active at start. Every urchin object was deactivated above.
		pi_CurrentNumUrchins = 0;
	} //End of: Awake

	/// <summary>
	/// Gets or sets the animator.
	/// </summary>
	/// <value>The animator.</value>
	public Animator po_Animator
	{
		get { return mo_Animator; }
		set { mo_Animator = value; }
	} //End of Property: animator

	/// <summary>
	/// Gets the animator and model component.
	/// </summary>
	/// <value>The animator.</value>
	public Animator po_ModelAndAnimatorPrefab
	{
		get { return mo_ModelAndAnimatorPrefab; }
	} //End of Property: animator

	/// <summary>
	/// Gets or sets the character rigidBody follower.
	/// </summary>
	/// <value>The character rigidBody follower.</value>
	public RigidBodyFollower po_RigidBodyFollower
	{
		get { return mo_RigidBodyFollower; }
		private set { mo_RigidBodyFollower = value; }
	} //End of Property: character rigidBodyFollower

	/// <summary>
	/// Gets or sets the run speed. That means the movement in the spline
	/// </summary>
	public virtual float RunSpeed
	{
		get { return mf_RunSpeed; }
		set { mf_RunSpeed = value; }
	} //End of Property: RunSpeed

	/// <summary>
	/// Gets the character rigidBody.
	/// </summary>
	/// <value>The character rigidBody.</value>
	public Rigidbody po_RigidBody
	{
		get { return mo_RigidBody; }
		set { mo_RigidBody = value; }
	} //End of Property: character rigidBody

	/// <summary>
	/// Gets the spline follower data. For access from child states
	/// </summary>
	public SplineFollowerData po_SplineFollowerData
	{
		get { return mo_SplineFollowerData; }
	} //End of: po_SplineFollowerData

	/// <summary>
	/// Gets the spline follower physic.
	/// </summary>
	public SplineFollowerPhysic SplineFollowerPhysic
	{
		get { return mo_SplineFollowerPhysic; }
	} //End of: SplineFollowerPhysic

	/// <summary>
	/// Gets or sets the eventReceiver.
	/// </summary>
	/// <value>The eventReeceiver.</value>
	public Sellaria_EventReceiver po_EventReceiver
	{
		get { return mo_EventReceiver; }
		set { mo_EventReceiver = value; }
	} //End of Property: eventReceiver

	/// <summary>
	/// Gets the jump run speed bonus.
	/// </summary>
	public float pf_JumpRunSpeedBonus
	{
		get { return mf_JumpRunSpeedBonus; }
	}

	/// <summary>
	/// Gets the jump force up.
	/// </summary>
	public float pf_JumpForceUp
	{
		get { return mf_JumpForceUp; }
	}

	/// <summary>
	/// Gets the slide run speed bonus.
	/// </summary>
	public float pf_SlideRunSpeedBonus
	{
		get { return mf_SlideRunSpeedBonus; }
	}

	/// <summary>
	/// Gets  the isGrounded state.
	/// </summary>
	/// <returns><c>true</c>, if grounded was ised, <c>false</c> otherwise.</returns>
	public bool IsGrounded()
	{
		return mb_IsGrounded;
	} //End of: isGrounded

	/// <summary>
	/// Gets or sets the collider.
	/// </summary>
	/// <value>The collider.</value>
	public CapsuleCollider Collider
	{
		get { return mo_Collider; }
		private set { mo_Collider = value; }
	} //End of Property: Collider

	/// <summary>
	/// Sets the type of the collider.
	/// </summary>
	/// <param name="ae_ColliderType">Ae collider type.</param>
	public void SetColliderType( eColliderType ae_ColliderType )
	{
		me_ColliderType = ae_ColliderType;
		switch ( me_ColliderType )
		{
			case eColliderType.ke_Normal:
				mo_ColliderNormal.gameObject.SetActive( true );
				Collider = mo_ColliderNormal;
				mo_ColliderSlide.gameObject.SetActive( false );
				break;
		case eColliderType.ke_Slide:
				mo_ColliderSlide.gameObject.SetActive( true );
				Collider = mo_ColliderSlide;
				mo_ColliderNormal.gameObject.SetActive( false );
				break;
		} //End of: me_ColliderType

		//Update Collision Mask
		mo_CollisionMask.Collider = Collider;
	} //End of: SetColliderType

	/// <summary>
	/// Gets the collision mask.
	/// </summary>
	/// <value>The collision mask.</value>
	public int CollisionMask
	{ get { return mo_CollisionMask.Mask; } }

	/// <summary>
	/// Gets urchin attach points.
	/// </summary>
	/// <value>The attach points.</value>
	public UrchinAttachPoint[] pto_UrchinAnchors
	{
		get { return mto_UrchinAnchors; }
	} //End of: pto_UrchinAnchors

	/// <summary>
	/// Gets current number of urchins.
	/// </summary>
	/// <value>The attach points.</value>
	public TCUrchinOnMC[] pto_Urchins
	{
		get { return mto_Urchins; }
	} //End of: pto_Urchins

	/// <summary>
	/// Gets the current number urchins.
	/// </summary>
	public int pi_CurrentNumUrchins
	{
		get { return mi_CurrentNumUrchins; }
		set { mi_CurrentNumUrchins = value; }
	} //End of Property: pi_CurrentNumUrchins

	/// <summary>
	/// Executes by PhysicsSystem.
	/// </summary>
	protected void FixedUpdate()
	{
		// Grounding is refreshed before the pause check, so it keeps updating even while paused.
		UpdateIsGrounded();
		if ( GameFlowManager.IsPaused() )
			return;
	}//End of: FixedUpdate

	/// <summary>
	///	Updates the isGrounded. Do it in the overlap but do not cache any object as we need to know always which are we getting
	/// </summary>
	public void UpdateIsGrounded()
	{
		// Starts from the capsule center in world space, then moves down one radius plus the probe
		// depth. The sphere's top then sits just inside the capsule's lower half.
		Vector3 lv3_TestOverlapSSphere = Collider.center + GetPosition();
		lv3_TestOverlapSSphere.y -= Collider.radius; //Go to bottom of the colliders
		lv3_TestOverlapSSphere.y -= kf_GroundTestOverlapSphereDepth; //Move over depth
		Collider[] loColliders = Physics.OverlapSphere( lv3_TestOverlapSSphere, Collider.radius, CollisionMask );
		foreach ( Collider lo_Collider in loColliders )
		{
			// Triggers and the creature's own capsule are ignored. Any other solid collider counts
			// as ground.
			if ( !lo_Collider.isTrigger && lo_Collider != Collider )
			{
				mb_IsGrounded = true;
				return;
			}
		} //End of For: The colliders got to check if they are dirt

		mb_IsGrounded = false;

		return;
	} //End of: UpdateIsGrounded

	/// <summary>
	/// Gets current acceleration, depends on current run speed.
	/// Creates a list in which the later acceleration lerps from the values we set in the
	/// kts_AccelerationValues, with this, the we can add different acceleration values for different speeds
	/// </summary>
	/// <returns>The acceleration.</returns>
	public float GetAcceleration()
	{
		// Search for the acceleration data
		int li_AccelerationIndex = 1;
		// Finds the first entry whose speed is at least RunSpeed, stopping at the last entry. For
		// example, RunSpeed 17 stops at index 2, the range 15 to 20.
		while ( RunSpeed > kts_AccelerationValues[ li_AccelerationIndex ].mf_Speed &&
				li_AccelerationIndex < kts_AccelerationValues.Length - 1 )
				++li_AccelerationIndex;
				
		// Calculate the clamped percent of the current speed on the found range
		float lf_Percent = Tools.ToClampedPercent(
			RunSpeed,
			kts_AccelerationValues[ li_AccelerationIndex - 1 ].mf_Speed,
			kts_AccelerationValues[ li_AccelerationIndex ].mf_Speed
		);

		// Return the value on the percent of the aceleration range
		return Tools.PercentToRange( lf_Percent,
			kts_AccelerationValues[ li_AccelerationIndex - 1 ].mf_Acceleration,
			kts_AccelerationValues[ li_AccelerationIndex ].mf_Acceleration );
	} //Ends of: getAcceleration

} //End of Class: ToxicityChallengeMC
