/*
 * Cycles an index through a ring of patrol point transforms. While the game is not paused and at
 * least one point exists, each Update with mb_AtDestination set moves to the next index, wrapping
 * at the end, and asserts that this point is assigned.
 */
using UnityEngine;

public class Patroller : MonoBehaviour
{
	public float					mf_MovementSpeed = 5.0f;
	
	private int						mi_CurrentPatrolPoint = 0;
	public Transform[]				mto_PatrolPoints;
	
	private bool					mb_AtDestination = false;

	private CustomMessageManager	mo_CustomMessageManager = null;
	
	
	/// <summary>
	/// Read and written only through GetMoveTarget and SetMoveTarget.
	/// </summary>
	private Vector3					mv3_MoveTarget;


	
	public Patroller()
	{
	}
		
	protected virtual void Awake()
	{
	}
	
	protected virtual void Start()
	{
	}
	
	protected virtual void OnDestroy()
	{
	}
	
	public float GetMovementSpeed() { return mf_MovementSpeed; }

	public Vector3 GetMoveTarget() { return mv3_MoveTarget; }
	public void SetMoveTarget(Vector3 av3_MoveTarget) { mv3_MoveTarget = av3_MoveTarget; }
	
	protected virtual void Update()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		

		if(mto_PatrolPoints != null && mto_PatrolPoints.Length > 0)
		{
			if(mb_AtDestination)
			{
				// Example: with three points, index 2 wraps to 0.
				mi_CurrentPatrolPoint = (mi_CurrentPatrolPoint + 1)%mto_PatrolPoints.Length;
			
				DebugTools.Assert(mto_PatrolPoints[mi_CurrentPatrolPoint] != null, string.Format("{0} has no patrol point {1}\n", DebugTools.GetHierarchy(gameObject), mi_CurrentPatrolPoint));
			}
		}
	}
	
	protected virtual void FixedUpdate()
	{	
		if(GameFlowManager.IsPaused())
		{	
			return;
		}
		
		if(!mb_AtDestination)
		{
		}
	}
}
