/*
 * Reports whether any collider stayed inside this trigger during the latest physics steps.
 * OnTriggerStay raises a flag for the current steps, and FixedUpdate marks that a physics step
 * ran. LateUpdate copies the flag into the readable state and resets it, but only in frames where
 * a step ran, so frames with no physics keep the previous result. Each frame the state is updated
 * and true, the configured message is sent to the target object.
 */
using UnityEngine;


/*
 * A trigger zone whose state can be polled
 * and/or trigger an event.
 */

public class Sellaria_TriggerZone : MonoBehaviour
{

	// ===================================================================================
	// MEMBER VARIABLES
	// ===================================================================================
	private Collider	mo_collider;
	private bool		mb_IsTriggered;
	/// <summary>
	/// Gathers overlap reports from every physics step since the last LateUpdate, so one overlap in
	/// any step counts.
	/// </summary>
	private bool		mb_IsTriggeredThisFrame;
	
	/// <summary>
	/// Stays false while paused, which freezes the reported state.
	/// </summary>
	private bool		mb_FixedUpdateHappened;

	[SerializeField]
	private GameObject	mo_MessageTarget;
	
	[SerializeField]
	private string		msz_Message;

	
	// ===================================================================================
	// PRIVATE/PROTECTED FUNCTIONS
	// ===================================================================================
	protected virtual void Awake()
	{
		mo_collider = GetComponent<Collider>();
		DebugTools.Assert(mo_collider != null, string.Format("Sellaria_Collider {0} has no mo_collider\n", gameObject.name));
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	// ===================================================================================
	// PUBLIC FUNCTIONS
	// ===================================================================================
	
	public Collider GetCollider()
	{
		return mo_collider;
	}
	
	public GameObject po_MessageTarget { get{ return mo_MessageTarget; } set{ mo_MessageTarget = value; } }
	public string psz_Message { get { return msz_Message; } set{ msz_Message = value; } }
	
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

		mb_FixedUpdateHappened = true;
	}
	
	protected virtual void LateUpdate()
	{
		
		if(mb_FixedUpdateHappened)
		{
			// Runs once per frame that had a physics step and then clears the per-step flags.
			mb_IsTriggered = mb_IsTriggeredThisFrame;
			mb_FixedUpdateHappened = false;
			mb_IsTriggeredThisFrame = false;
		
			// Sent again on every such frame while the overlap lasts, not only when it starts.
			if(mb_IsTriggered && po_MessageTarget != null)
			{
				po_MessageTarget.SendMessage(psz_Message);
			}
		}
	}


	// ===================================================================================
	// CALLBACKS
	// ===================================================================================
	private	void OnTriggerStay(Collider other)
	{
		// Called for each overlapping collider, but it only needs one to mark the zone triggered.
		mb_IsTriggeredThisFrame = true;
	}
	
	public bool IsTriggered()
	{
		return mb_IsTriggered;
	}
}
