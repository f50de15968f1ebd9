using UnityEngine;

/// <summary>
/// Base behaviour that caches its GameObject, Transform and Rigidbody and offers transform helpers
/// built on that cache.
/// </summary>
public class Sellaria_GameObject : MonoBehaviour {

	protected GameObject mo_CachedGameObject = null;
	protected Transform mo_CachedTransform = null;
	protected Rigidbody mo_CachedRigidbody = null;
	public bool mb_Debug = false;
	
	protected bool mb_IsQuitting = false;
	
	protected virtual void Awake()
	{
        mo_CachedGameObject = base.gameObject;
		mo_CachedTransform = transform;
		// The cache is filled in Awake so helpers work from other objects' Start; Start refills
		// it.
		mo_CachedRigidbody = rigidbody;
	}

	protected virtual void Start () {
        mo_CachedGameObject = base.gameObject;
        mo_CachedTransform = transform;
        mo_CachedRigidbody = rigidbody;
	}

    public virtual void Sellaria_Reset()
    {
    }

    public GameObject CachedGameObject { get { return mo_CachedGameObject; } }
    public Transform CachedTransform { get { return mo_CachedTransform; } }
    public Rigidbody CachedRigidbody { get { return mo_CachedRigidbody; } }
	
	
	#region Custom Accessors
	/**
	 * Transforms
	 */
	
	public Transform GetTransform()
	{
		return mo_CachedTransform ;
	}
	
	/// <summary>
	/// Copies world position and rotation but local scale, so the result differs when the parents
	/// are scaled differently.
	/// </summary>
	public void SetTransform(Transform ao_Transform)
	{
        SetPosition(ao_Transform.position);
        SetRotation(ao_Transform.rotation);
        SetScale(ao_Transform.localScale);
	}
		
	public Vector3 GetTransform_Forward()
	{
		return mo_CachedTransform.forward ;
	}
	public Quaternion GetTransform_Rotation()
	{
		return mo_CachedTransform.rotation ;
	}
	public Vector3 GetTransform_Up()
	{
		return mo_CachedTransform.up ;
	}
	public Vector3 GetTransform_Right()
	{
		return mo_CachedTransform.right ;
	}
	public Vector3 GetTransform_Scale()
	{
		return mo_CachedTransform.localScale ;
	}
	
	public void SetScale( Vector3 av3_Scale )
	{
		mo_CachedTransform.localScale = av3_Scale ;
	}
	
	public Vector3 GetPosition()
	{
		return mo_CachedTransform.position ;
	}
	
	public void SetPosition( Vector3 av3_Position )
	{
		mo_CachedTransform.position = av3_Position ;
	}
	
	
	public void SetPosition_XZ( Vector3 av3_Position )
	{
		av3_Position.y = mo_CachedTransform.position.y ;
	
		SetPosition( av3_Position) ;
	}
	
	public void SetPosition_XZ( Vector2 av2_Position )
	{
		Vector3 lv3_Position = VectorTools.XZVector2ToVector3(av2_Position);
	
		SetPosition( lv3_Position) ;
	}

	/// <summary>
	/// Keeps the current forward Y and replaces only X and Z, so the pitch is not recomputed toward
	/// the target.
	/// </summary>
	public void FaceTarget( Sellaria_GameObject o_Target)
	{	// get the direction towards the target object.
			
		Vector3 lv3_InputVector = o_Target.GetPosition () - GetPosition () ;
		
		// the forward vector equals the input vector, but on X and Z axis only
		Vector3 lv3_ForwardVector = mo_CachedTransform.forward ;
		lv3_ForwardVector.x = lv3_InputVector.x ;
		lv3_ForwardVector.z = lv3_InputVector.z ;
		
		 
		// we face our owner toward where he should walk :
		mo_CachedTransform.forward = lv3_ForwardVector  ;
	}
		
	public void FaceTarget( Vector3 av3_Target)
	{	// get the direction towards the target vector.
		
		Vector3 lv3_InputVector = av3_Target - GetPosition () ;
		
		// the forward vector equals the input vector, but on X and Z axis only
		Vector3 lv3_ForwardVector = mo_CachedTransform.forward ;
		lv3_ForwardVector.x = lv3_InputVector.x ;
		lv3_ForwardVector.z = lv3_InputVector.z ;
		
		 
		// we face our owner toward where he should walk :
		mo_CachedTransform.forward = lv3_ForwardVector  ;
	}
	
	/// <summary>
	/// Starts from the up vector's Y but assigns forward, unlike FaceTarget which starts from
	/// forward.
	/// </summary>
	public void UpFaceTarget( Vector3 av3_Target)
	{	// get the direction towards the target vector.
		
		Vector3 lv3_InputVector = av3_Target - GetPosition () ;
		
		// the forward vector equals the input vector, but on X and Z axis only
		Vector3 lv3_ForwardVector= mo_CachedTransform.up ;
		lv3_ForwardVector.x = lv3_InputVector.x ;
		lv3_ForwardVector.z = lv3_InputVector.z ;
		
		 
		// we face our owner toward where he should walk :
		mo_CachedTransform.forward = lv3_ForwardVector  ;
	}

    public void FaceDirection(Vector3 av3_Direction)
    {
        mo_CachedTransform.forward = av3_Direction;
    }
    
    public void TurnTowardTarget(Vector3 av3_Target, Vector3 av3_RotationAxis, float af_Degrees)
    {
        //calculate the target vector
        Vector3 lv3_InputVector = av3_Target - GetPosition();
        // The difference is taken in world space and passed to VectorTools.TurnToward along with
        // the axis and angle limit.
        mo_CachedTransform.forward = VectorTools.TurnToward(mo_CachedTransform.forward, lv3_InputVector, av3_RotationAxis, af_Degrees);
    }

    public void TurnTowardDirection(Vector3 av3_Direction, Vector3 av3_RotationAxis, float af_Degrees)
    {
        mo_CachedTransform.forward = VectorTools.TurnToward(mo_CachedTransform.forward, av3_Direction, av3_RotationAxis, af_Degrees);
    }
    
    public void SetTransform_Up(Vector3 av3_Direction)
    {
        mo_CachedTransform.up = av3_Direction.normalized;
    }

    public void FaceDirection_XZ(Vector3 av3_Direction)
    {
        av3_Direction.y = 0.0f;
        // Skips near-zero directions, e.g. a target straight above or below, where assigning
        // forward has no usable heading.
        if (av3_Direction.sqrMagnitude > 0.0001f )
        {
            FaceDirection(av3_Direction);
        }
    }


	public void SetRotation( float f_Degrees )
	{
		mo_CachedTransform.rotation = Quaternion.AngleAxis( f_Degrees, Vector3.up ) ;
	}
	
	public void SetRotation( Quaternion ao_Orientation )
	{
		mo_CachedTransform.rotation = ao_Orientation ;
	}
	
	public float GetOrientation ()
	{
		// This is the Y component of the quaternion, not an angle in degrees.
		return mo_CachedTransform.rotation.y ;
	}
	
	/*
	 * Active changes
	 */
	
	public virtual void SetActive(bool ab_active )
	{
		gameObject.SetActive( ab_active ) ;
	}

	/**
	 * Collision Handlers
	 */ 
	public virtual void HandleOnCollisionEnter( Collision collision )
	{
		
	}
	
	public virtual void HandleOnCollisionExit( Collision collision )
	{
		
	}
	
	public virtual void HandleOnCollisionStay( Collision collision )
	{
		
	}
	
	
	/**
	 * Trigger handler
	 */ 
	public virtual void HandleOnTriggerEnter( Collider thisCollider, Collider otherCollider)
	{
		
	}

	public virtual void HandleOnTriggerExit( Collider thisCollider, Collider otherCollider )
	{
		
	}

	public virtual void HandleOnTriggerStay( Collider thisCollider, Collider otherCollider)
	{
		
	}

	#endregion //Custom Accessors

    protected void OutputString(string asz_String) {
        Debug.Log(string.Format("{0}\n", asz_String));
    }
        
	#region DEBUG

	/*
	 * Show debug traces.
	 */
	
	public void GameObjectDebug(string asz_debugString)
	{
		if( mb_Debug)
		{
			Debug.Log(string.Format ("{0}\n", asz_debugString )) ;
		}
	}
	
	private void OnApplicationQuit()
	{	
		// There is an issue with DoDestroy and the simulate button:
		// When exiting the simulation, player_object gameObjects
		// are destroyed after the self singleton instance.
		// If we don't do this test an exception is thrown
		// (we got a "test already destroyed" standard exception when running as Simulate)
		mb_IsQuitting = true;
	}

	#endregion
	
}
