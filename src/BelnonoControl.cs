/*
 * State machine for one Belnono. Each transition check reads a status flag or an event on
 * Belnono's receiver, and when it holds, switches to the matching state. The states fetch this
 * component to reach the dog, its spline data and the main character's control.
 * MainCharacterControl must be assigned before distance or End-state code runs, since both
 * dereference it. Awake builds the message manager and the Target message, Start hands the
 * particle snap points to the particle dictionary, and LateUpdate ticks the messages.
 */
using UnityEngine;

public class BelnonoControl : StateMachine
{
	/// <summary>
	/// A public field, so Unity serializes it. Every state reads Belnono through ControlledObject,
	/// which returns this.
	/// </summary>
	public Belnono mo_ControlledObject;
	private CustomMessageManager mo_CustomMessageManager;
	/// <summary>
	/// A Vector3 message tied to mo_CustomMessageManager, which LateUpdate advances every frame.
	/// </summary>
	private CustomMessage<Vector3> mo_Target;

	/// <summary>
	/// One bit per transition. ke_All sets the low 16 bits, 65535.
	/// </summary>
	public enum eTransitions
	{
		ke_Death =			1 << 0,
		ke_End =			1 << 1,
		ke_HitObstacle =	1 << 2,
		ke_DodgeObstacle =	1 << 3,
		ke_Run =			1 << 4,
		ke_All = (1 << 16) - 1
	}

	private Sellaria_Animation mo_Animation;
	private ChaseBelnonoMCControl mo_ChaseBelnonoMC;
	[SerializeField] private ParticlePrefabDictionary _particleDictionary;

	protected override void Awake()
	{
		base.Awake();

		// Searched in children as well, so the animation component may sit below this object.
		mo_Animation = GetComponentInChildren<Sellaria_Animation>();
		DebugTools.Assert(ParticleDictionary != null, " " + DebugTools.GetHierarchy(gameObject) + " has no ParticleDictionary\n");
		mo_CustomMessageManager = new CustomMessageManager();
		// The manager is created first because the message is constructed against it.
		mo_Target = new CustomMessage<Vector3>(mo_CustomMessageManager);
	}

	/// <summary>
	/// Done in Start so Belnono's own Awake has already run before its snap points are read.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// Needs mo_ControlledObject assigned and its snap point dictionary already built.
		ParticleDictionary.SetSnapPoints(ControlledObject.po_ParticleSnapPoints.GeneratedDictionary);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public Belnono ControlledObject { get { return mo_ControlledObject; } }

	//--------------------------------------------------------------------------------

	public CustomMessage<Vector3> Target { get { return mo_Target; } }

	public Sellaria_Animation SellariaAnimation
	{
		get { return mo_Animation; }
	}

	public ChaseBelnonoMCControl MainCharacterControl
	{
		get { return mo_ChaseBelnonoMC; }
		set { mo_ChaseBelnonoMC = value; }
	}

	public ParticlePrefabDictionary ParticleDictionary
	{
		get { return _particleDictionary; }
		protected set { _particleDictionary = value; }
	}

	//--------------------------------------------------------------------------------

	protected override void Update()
	{
		base.Update();
		if(GameFlowManager.IsPaused())
		{
			return;
		}
		
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if(GameFlowManager.IsPaused())
		{
			return;
		}
		
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		// Runs after the base LateUpdate with no pause check, unlike Update and FixedUpdate.
		mo_CustomMessageManager.Update();
	}

	//--------------------------------------------------------------------------------

	public override bool CheckAndExecuteTransition(int au16_TransitionID)
	{
		// Each case is one eTransitions value; ke_Death has no case, so it returns false.
		switch(au16_TransitionID)
		{
		// The id must equal a single value. A combined mask such as ke_All matches no case and
		// returns false.
		case (int)eTransitions.ke_HitObstacle: return CheckAndExecuteTransition_HitObstacle();
		case (int)eTransitions.ke_DodgeObstacle: return CheckAndExecuteTransition_DodgeObstacle();
		case (int)eTransitions.ke_End: return CheckAndExecuteTransition_End();
		case (int)eTransitions.ke_Run: return CheckAndExecuteTransition_Run();
		}

		return false;
	}

	//--------------------------------------------------------------------------------

	public bool CheckEnd()
	{
		// Only ke_EndSequence counts here. ke_Win is read later, inside the End state.
		return ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_EndSequence);
	}

	public virtual bool CheckAndExecuteTransition_End()
	{
		if(CheckEnd())
		{
			return ChangeState(typeof(BelnonoState_End));
		}
		return false;
	}

	//--------------------------------------------------------------------------------

	public bool CheckHitObstacle()
	{
		// True when the receiver reports ke_Hit, which starts the stumble through the transition
		// below.
		return ControlledObject.po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_Hit);
	}

	public virtual bool CheckAndExecuteTransition_HitObstacle()
	{
		if(CheckHitObstacle())
		{
			return ChangeState(typeof(BelnonoState_HitObstacle));
		}
		return false;
	}

	//--------------------------------------------------------------------------------

	public bool CheckDodgeObstacle()
	{
		return ControlledObject.po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_Dodge);
	}

	public virtual bool CheckAndExecuteTransition_DodgeObstacle()
	{
		if(CheckDodgeObstacle())
		{
			return ChangeState(typeof(BelnonoState_DodgeObstacle));
		}
		return false;
	}

	//--------------------------------------------------------------------------------

	public bool CheckRun()
	{
		// The data object is created inline in Belnono and has no setter, so this is always true.
		return po_SplineFollowerData != null;
	}

	public virtual bool CheckAndExecuteTransition_Run()
	{
		if(CheckRun())
		{
			// Because CheckRun always holds, evaluating this transition always requests Run.
			return ChangeState(typeof(BelnonoState_Run));
		}
		return false;
	}

	//--------------------------------------------------------------------------------

	public SplineFollowerData po_SplineFollowerData
	{
		get { return ControlledObject.po_SplineFollowerData; }
	}

	public float GetDistanceFromMainCharacter()
	{
		// Straight-line distance including height: positions (0,0,0) and (3,0,4) give 5.
		return (ControlledObject.GetPosition() - MainCharacterControl.ControlledObject.GetPosition()).magnitude;
	}

	public override void Reset()
	{
		base.Reset();

		// The base state machine resets first, then Belnono's effects and flags are cleared.
		ControlledObject.Reset();
	}
}
