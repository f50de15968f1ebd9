/*
 * Keeps a fast rigidbody from passing through thin colliders between physics steps. After Init and
 * Start cache the collider-centre offset and smallest bounds extent, each FixedUpdate compares the
 * body's movement with its last position. When the step is longer than that extent, it raycasts
 * along the path and, on a hit, puts the body back just short of the hit point. The previous
 * position is then stored for the next step.
 */
using UnityEngine;
/*
 * Fixes clipping for collisions using a raytrace.
 */
public class DontGoThroughThings : MonoBehaviour 
{		
	public LayerMask mo_LayerMask;
	
	//How far outside the extents ray is cast. 
	//Mostly used to keep from hitting ourselves.
	public float mf_SkinWidth = 0.1f; 	

	public Rigidbody mo_RigidBody;
	public Collider	mo_Collider;
	
	/// <summary>
	/// Set only by Init; without Init it stays zero and rays start at the body position instead of
	/// the collider centre.
	/// </summary>
	private Vector3 mv3_RaycastOffset;
	
	private float mf_MinimumExtent; 	//Minimum Extents
	private float mf_PartialExtent; 	//Partial Min Extents
	private float mf_SqrMinimumExtent; 	//Squared Minimum Extents
	
    private Vector3 mv3_PreviousPosition;
	
	public void Init(Rigidbody ao_Rigidbody, Collider ao_Collider)
	{
		mo_RigidBody =  ao_Rigidbody;
		mo_Collider = ao_Collider;
		
		mv3_RaycastOffset =  mo_Collider.bounds.center - mo_RigidBody.position;
	}

	/// <summary>
	/// Resetting here stops a re-enabled body from raycasting across the gap since it was last
	/// active.
	/// </summary>
	public void OnEnable()
	{
		if(mo_RigidBody != null)
		{
			mv3_PreviousPosition = mo_RigidBody.position;
		}
	}
	
	protected void Awake()
	{
	}
	
	protected void Start()
	{
		DebugTools.Assert(mo_Collider != null, string.Format("DontGoThroughThings {0} has no mo_Collider\n", gameObject.name));
		DebugTools.Assert(mo_RigidBody != null, string.Format("DontGoThroughThings {0} has no mo_RigidBody\n", gameObject.name));
		
		mv3_PreviousPosition = mo_RigidBody.position;
		
		// Example: extents (0.5, 1, 2) give a minimum of 0.5; a skin width of 0.1 gives a partial
		// extent of 0.45 and a squared extent of 0.25.
		mf_MinimumExtent = Mathf.Min(
									Mathf.Min(mo_Collider.bounds.extents.x, 
									mo_Collider.bounds.extents.y), 
									mo_Collider.bounds.extents.z);
		
		mf_PartialExtent = mf_MinimumExtent * (1.0f - mf_SkinWidth);
		mf_SqrMinimumExtent = mf_MinimumExtent * mf_MinimumExtent;
	}

	protected void FixedUpdate()
	{
		//if the object is moving
		Vector3 movementThisStep = mo_RigidBody.position - mv3_PreviousPosition;
		
		float movementSqrMagnitude = movementThisStep.sqrMagnitude;
		
		// Comparing squared lengths avoids a square root on most steps. With the values above, a
		// step of 0.6 gives 0.36 > 0.25 and is checked.
		if (movementSqrMagnitude > mf_SqrMinimumExtent) 
		{
			float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
			RaycastHit hitInfo;
			
			
			//check for raycast obstructions
			if (Physics.Raycast(mv3_PreviousPosition + mv3_RaycastOffset, movementThisStep, out hitInfo, movementMagnitude, mo_LayerMask.value)) 
			{
				// Moves back from the hit point against the movement direction by the partial
				// extent, so the collider ends slightly short of the surface.
				mo_RigidBody.position = hitInfo.point - movementThisStep / movementMagnitude * mf_PartialExtent;
			}
		}
		
		// Stored after any correction, so the next step measures from the corrected position.
		mv3_PreviousPosition = mo_RigidBody.position;
	}	
}
