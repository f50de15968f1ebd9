using UnityEngine;

public class Rotator : MonoBehaviour
{
	private Transform	mo_Transform;
	
	/// <summary>
	/// The axis, through this object's position, that RotateAround turns the object about at
	/// mf_RotationSpeed degrees per second; speed is negative by default.
	/// </summary>
	public Vector3		mv3_RotationAxis = new Vector3(0.0f, 0.0f, 1.0f);
	
	public float		mf_RotationSpeed = -5.0f;
	

	
	public Rotator()
	{
	}
		
		
	protected virtual void Awake()
	{
		mo_Transform = gameObject.transform;
	}
	
	protected virtual void Start()
	{
	}
	
	
	protected virtual void OnDestroy()
	{
	}
	
	protected Transform GetTransform() { return mo_Transform; }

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

		
		// Scaled by the fixed step, so speed is in degrees per second regardless of physics rate.
		mo_Transform.RotateAround(mv3_RotationAxis, mf_RotationSpeed * Time.fixedDeltaTime);
	}
}
