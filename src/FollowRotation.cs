/*
 * Turns this transform toward a target's rotation in FixedUpdate, one Euler component at a time.
 * For each of x, y and z it measures the absolute angle between current and target. It turns that
 * distance into a speed with a quadratic-plus-linear-plus-constant formula and passes both angles
 * and the speed to Tools.MoveToTargetAngle. The three results are rebuilt into a quaternion.
 * Update only checks pause, and nothing happens while paused or without a target.
 */
using UnityEngine;

/*
 * Base class for all game objects that follow another game object's rotation.
 * 
 */
public class FollowRotation : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake; FixedUpdate needs it whenever a target is set.
	/// </summary>
	private Transform	mo_Transform = null;
	
	[SerializeField]
	private Transform 	mo_Target = null;
	
	/// <summary>
	/// Speed coefficient on the squared angular distance, so large gaps close much faster than
	/// small ones.
	/// </summary>
	[SerializeField]
	private float		mf_FollowAngularSpeed_Quadratic = 0.5f;
	
	[SerializeField]
	private float		mf_FollowAngularSpeed_Linear = 0.75f; //Standard speed.
	
	/// <summary>
	/// Constant term in the speed; it stays nonzero even when the angular distance is near zero.
	/// </summary>
	[SerializeField]
	private float		mf_FollowAngularSpeed_Constant;
	
	public 	FollowRotation()
	{
	}
	
	
	//-----------------------------------------------------
	// MONOBEHAVIOUR INHERITED
	//-----------------------------------------------------
	protected virtual void Awake()
	{
		mo_Transform = transform;
	}
	
	
	protected virtual void Start()
	{
	}
	
	
	protected virtual void OnDestroy()
	{
	}
	
	
	//-----------------------------------------------------
	// PUBLIC FUNCTIONS
	//-----------------------------------------------------
	public Transform 	Target { get { return mo_Target; } }
	
	public float 		FollowAngularSpeed_Quadratic { get { return mf_FollowAngularSpeed_Quadratic; } }
	
	public float 		FollowAngularSpeed_Linear { get { return mf_FollowAngularSpeed_Linear; } }
	
	public float 		FollowAngularSpeed_Constant { get { return mf_FollowAngularSpeed_Constant; } }
	
	
	protected virtual void Update()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
	}
	
	protected virtual void FixedUpdate()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		
		//Do this on FixUpdate
		if(Target != null)
		{
			// Euler angles taken from a quaternion are each in the 0 to 360 range, so distances
			// rely on GetAngleBetween instead of plain subtraction.
			Vector3 v3_Rotation = mo_Transform.rotation.eulerAngles;
			
			//X
			float f_AngularDistance = Mathf.Abs(VectorTools.GetAngleBetween(v3_Rotation.x, Target.rotation.eulerAngles.x));
			
			// Example: a 10 degree gap gives 0.5*100 + 0.75*10 + 0 = 57.5; the speed is used as
			// is, without multiplying by the fixed delta.
			float f_AngularSpeed = FollowAngularSpeed_Quadratic * f_AngularDistance * f_AngularDistance + FollowAngularSpeed_Linear * f_AngularDistance + FollowAngularSpeed_Constant;
			v3_Rotation.x = Tools.MoveToTargetAngle(v3_Rotation.x, Target.rotation.eulerAngles.x, f_AngularSpeed);
			
			//Y
			f_AngularDistance = Mathf.Abs(VectorTools.GetAngleBetween(v3_Rotation.y, Target.rotation.eulerAngles.y));
			
			f_AngularSpeed = FollowAngularSpeed_Quadratic * f_AngularDistance * f_AngularDistance + FollowAngularSpeed_Linear * f_AngularDistance + FollowAngularSpeed_Constant;
			// Each axis is computed from the target's own Euler component, independently of the
			// others.
			v3_Rotation.y = Tools.MoveToTargetAngle(v3_Rotation.y, Target.rotation.eulerAngles.y, f_AngularSpeed);
			
			//Z
			f_AngularDistance = Mathf.Abs(VectorTools.GetAngleBetween(v3_Rotation.z, Target.rotation.eulerAngles.z));
			
			f_AngularSpeed = FollowAngularSpeed_Quadratic * f_AngularDistance * f_AngularDistance + FollowAngularSpeed_Linear * f_AngularDistance + FollowAngularSpeed_Constant;
			v3_Rotation.z = Tools.MoveToTargetAngle(v3_Rotation.z, Target.rotation.eulerAngles.z, f_AngularSpeed);
			
			// Built from the edited Euler angles, so the result follows Unity's Euler order rather
			// than interpolating the quaternion directly.
			Quaternion newRotation = new Quaternion();
			newRotation.eulerAngles = v3_Rotation;
			
			//Apply to rotation
			mo_Transform.rotation = newRotation;
		}
	}
}
