/*
 * Requires a Rigidbody on the same object, caches it in Awake and forwards AddForce calls to it
 * with the default force mode.
 */
using UnityEngine;

/*
 * Base class for game objects that have a rigid body.
 * 
 */
[RequireComponent(typeof(Rigidbody))]
public class Sellaria_RigidBody : MonoBehaviour
{
	// ---------------------------------------- MEMBER VARIABLES ----------------------------------------
	private Rigidbody	mo_rigidBody;
	
	// ---------------------------------------- MONOBEHAVIOUR INHERITED ----------------------------------------
	protected virtual void Awake()
	{	
		// RequireComponent makes the engine add a Rigidbody when this component is added, so the
		// assert should normally pass.
		mo_rigidBody = GetComponent<Rigidbody>();
		DebugTools.Assert(mo_rigidBody != null, string.Format("Sellaria_RigidBody {0} has no mo_rigidBody\n", gameObject.name));
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	// ---------------------------------------- PUBLIC FUNCTIONS ----------------------------------------
	
	public void AddForce(Vector3 av3_force)
	{
		// Applied during the next physics step; the Awake cache must exist first.
		mo_rigidBody.AddForce(av3_force);

	}
}
