/*
 * Moves this transform toward a target transform plus an offset. Update, FixedUpdate or LateUpdate
 * calls UpdateFollow depending on po_UpdateTime, and nothing runs while the game is paused. Each
 * axis can be excluded. Within FollowDistance the object stays still. Beyond it, the step speed
 * grows quadratically with the excess distance and is clamped so it never overshoots.
 */
using UnityEngine;

/*
 * Base class for all game objects that follow another game object.
 * 
 * UpdateFollow() is marked public to allow for easier ordering
 *  of these operations.
 * 
 */

public class Follow : MonoBehaviour
{
	// ---------------------------------------- CUSTOM TYPES DEFINITION ----------------------------------------
	public enum eFollowTime
	{
		/// <summary>
		/// Chooses which engine callback drives UpdateFollow; only the matching callback moves the
		/// object, so the object moves once per tick.
		/// </summary>
		ke_Update = 0,
		ke_FixedUpdate,
		ke_LateUpdate
	};
	
	
	// ---------------------------------------- MEMBER VARIABLES ----------------------------------------
	private Transform		mo_Transform = null;

	[SerializeField]
	private Transform		mo_Target = null;
	
	/// <summary>
	/// Dead zone: no movement while the object is within this distance of the followed point.
	/// </summary>
	[SerializeField]
	private float			mf_FollowDistance;
	
	[SerializeField]
	private float			mf_FollowSpeed_Constant;
	
	[SerializeField]
	private eFollowTime		mo_UpdateTime = eFollowTime.ke_FixedUpdate;
	
	[SerializeField]
	private float 			mf_FollowSpeed_Quadratic = 0.5f;
	
	[SerializeField]
	private float 			mf_FollowSpeed_Linear = 0.75f;  //Standard speed.
	
	[SerializeField]
	private bool 			mb_FollowX = true;
	[SerializeField]
	private bool 			mb_FollowY = true;
	[SerializeField]
	private bool 			mb_FollowZ = true;
	
	/// <summary>
	/// Added to the target position; it starts at zero, and only the private SetOffset changes it.
	/// </summary>
	private Vector3			mv3_Offset = Vector3.zero;
	
	public 	Follow()
	{
	}


	//-----------------------------------------------------
	// MONOBEHAVIOUR INHERITED
	//-----------------------------------------------------
	protected virtual void Awake()
	{
		// Cached here, so UpdateFollow must not run before Awake.
		mo_Transform = transform;
	}
	
	
	protected virtual void Start()
	{
	}
	
	protected virtual void OnDestroy()
	{
	}
	
	public eFollowTime po_UpdateTime
	{
		get { return mo_UpdateTime; }
		set { mo_UpdateTime = value; }
	}
	
	//-----------------------------------------------------
	// PUBLIC FUNCTIONS
	//-----------------------------------------------------
	public Transform 	Target { get { return mo_Target; } }
	
	public float 		FollowDistance { get { return mf_FollowDistance; } }
	
	public float 		FollowSpeed_Quadratic { get { return mf_FollowSpeed_Quadratic; } }
	
	public float 		FollowSpeed_Linear { get { return mf_FollowSpeed_Linear; } }
	
	public float 		FollowSpeed_Constant { get { return mf_FollowSpeed_Constant; } }
	
	public Vector3 		GetOffset() { return mv3_Offset; }
	
	private void SetOffset(Vector3 av3_Offset) { mv3_Offset = av3_Offset; }
	
	public bool	pb_FollowX
	{
		get { return mb_FollowX; }
		set { mb_FollowX = value; }
	}
	
	public bool	pb_FollowY
	{
		get { return mb_FollowY; }
		set { mb_FollowY = value; }
	}
	
	public bool	pb_FollowZ
	{
		get { return mb_FollowZ; }
		set { mb_FollowZ = value; }
	}
	
	protected virtual void Update()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		
		// Uses the frame delta, while the FixedUpdate path uses the fixed-step delta.
		if(mo_UpdateTime == eFollowTime.ke_Update)
		{
			UpdateFollow(Time.deltaTime);
		}
	}
	
	protected virtual void FixedUpdate()
	{
		
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		
		if(mo_UpdateTime == eFollowTime.ke_FixedUpdate)
		{
			UpdateFollow(Time.fixedDeltaTime);
		}
	}
	
	protected virtual void LateUpdate()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		
		if(mo_UpdateTime == eFollowTime.ke_LateUpdate)
		{
			UpdateFollow(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Can be called directly with the elapsed time, for example when the follow order must be
	/// controlled by the caller. It does nothing while Target is null.
	/// </summary>
	public void UpdateFollow(float af_ElapsedTime)
	{
		if(Target != null)
		{	
			//-------------------------------------
			// Update Position
			//-------------------------------------
			Vector3 v3_TargetPos = Target.position + GetOffset();
			
			
			//-------------------------------------------------
			// Move
			//-------------------------------------------------
			
			//Apply Position Selector
			if(!pb_FollowX)
				v3_TargetPos.x = mo_Transform.position.x;
			if(!pb_FollowY)
				v3_TargetPos.y = mo_Transform.position.y;
			if(!pb_FollowZ)
				v3_TargetPos.z = mo_Transform.position.z;
			
			// Axes excluded by the selector above were copied from the current position, so their
			// component here is zero and they never move.
			Vector3 v3_TargetMove = new Vector3(v3_TargetPos.x - mo_Transform.position.x,
			                                    v3_TargetPos.y - mo_Transform.position.y,
			                                    v3_TargetPos.z - mo_Transform.position.z);
			
			Vector3 v3_Move = Vector3.zero;
			// Example: with FollowDistance 2, a distance of 5 leaves an excess of 3. The speed is
			// 0.5*9 + 0.75*3 + 0 = 6.75 per second, so with a delta of 0.02 the step is min(3,
			// 0.135) = 0.135 along the direction to the target.
			float f_Magnitude = v3_TargetMove.magnitude;
			
			//Need to move the character.
			if(f_Magnitude > FollowDistance)
			{
				//Subtract the normal non-moving constraint so that it looks like the move distance, not camera distance.
				f_Magnitude -= FollowDistance;
				
				//Clamp so we don't overshoot the target
				v3_Move =  v3_TargetMove.normalized * Mathf.Min(f_Magnitude, (mf_FollowSpeed_Quadratic * f_Magnitude * f_Magnitude + mf_FollowSpeed_Linear * f_Magnitude + mf_FollowSpeed_Constant) * af_ElapsedTime);
			}
			
			//Apply position delta
			mo_Transform.position += v3_Move;
		}
	}
}
