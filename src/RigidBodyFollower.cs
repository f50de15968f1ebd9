using UnityEngine;

public class RigidBodyFollower : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before OnDisable and Update run; both read it without a null check.
    /// </summary>
    [SerializeField]
    private Rigidbody _rigidBodyToFollow;
    protected Transform mo_CachedTransform;

    // Since with a rigidbody on FixedUpdate we use forces to move our objects we are never actually changing
    // its velocity just the object's acceleration. This means that we need to estimate it in order to use it
    // on Update. 
    private Vector3 _previousFixedKinematicVelocity;
    private Vector3 _previousRigidBodyPosition;


    protected virtual void Awake()
    {
        mo_CachedTransform = transform;

        // We cache the rigidbody's initial position
        if (_rigidBodyToFollow != null)
        {
            // Going through the setter seeds the previous position, so the first kinematic
            // velocity estimate is not measured from zero.
            RigidBodyToFollow = _rigidBodyToFollow;
        }
    }

    protected virtual void OnDisable()
    {
        CachedTransform.position = _rigidBodyToFollow.position;
    }


    // Setters and Getter 
    
    
    public Rigidbody RigidBodyToFollow
    {
        get
        {
            return _rigidBodyToFollow;
        }
        set
        {
            _rigidBodyToFollow = value;
            PreviousRigidBodyPosition = _rigidBodyToFollow.position;
        }
    }

    public Transform CachedTransform
    {
        get { return mo_CachedTransform; }
    }

    private Vector3 PreviousFixedKinematicVelocity
    {
        get { return _previousFixedKinematicVelocity; }
        set { _previousFixedKinematicVelocity = value; }
    }

    private Vector3 PreviousRigidBodyPosition
    {
        get { return _previousRigidBodyPosition; }
        set { _previousRigidBodyPosition = value; }
    }

	protected virtual void Update()
	{
		if(GameFlowManager.IsPaused())
		{	
			return;
		}

        Vector3 rbVelocity;
        // Kinematic bodies report no useful velocity, so the position change over the last physics
        // step is used instead.
        if (RigidBodyToFollow.isKinematic)
        {
            rbVelocity = PreviousFixedKinematicVelocity;
        }
        else
        {
            rbVelocity = RigidBodyToFollow.velocity;
        }
        // Fraction of a physics step elapsed since the last fixed update, e.g. 0.01 s into a 0.02
        // s step gives 0.5.
        float timeInFixed = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;

        // Extrapolates the render position ahead of the body by that fraction of one step's
        // travel, smoothing motion between physics steps.
        CachedTransform.position = RigidBodyToFollow.position + rbVelocity * Time.fixedDeltaTime * timeInFixed;
	}

    protected virtual void FixedUpdate()
    {
        // Runs even while paused, unlike Update, so the estimate keeps tracking the body.
        PreviousFixedKinematicVelocity = (RigidBodyToFollow.position - PreviousRigidBodyPosition)/Time.fixedDeltaTime;
        PreviousRigidBodyPosition = RigidBodyToFollow.position;
    }
}
