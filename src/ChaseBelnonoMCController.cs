/*
 * Base component that holds a link to a ChaseBelnonoMCControl and a follow target. Its lifecycle
 * methods are virtual and empty or return early while paused, so subclasses add behaviour by
 * overriding them.
 */
using UnityEngine;

public class ChaseBelnonoMCController : MonoBehaviour
{
	public Sellaria_GameObject mo_FollowTarget;

	private ChaseBelnonoMCControl mo_Control;
	
	protected virtual void Awake(){}
	protected virtual void Start(){}
	protected virtual void OnDestroy(){}

	public Sellaria_GameObject FollowTarget
	{
		get { return mo_FollowTarget; }
		set { mo_FollowTarget = value; }
	}
	
	public ChaseBelnonoMCControl Control
	{
		get { return mo_Control; }
	}
	
	public virtual void AttachToControl(ChaseBelnonoMCControl ao_Control)
	{
		mo_Control = ao_Control;
		// Stores the control and parents this transform under it, so this controller moves with
		// the control.
		Tools.AttachObjectToTarget(transform, ao_Control.transform);
	}
	
	protected virtual void Update()
	{
		if(GameFlowManager.IsPaused())
			return;

		if(FollowTarget != null)
		{
		}
	}
	protected virtual void FixedUpdate()
	{
		if(GameFlowManager.IsPaused())
			return;
	}
}
