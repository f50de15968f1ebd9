/*
 * Holds the dog's scene references, tuning values and status flags, builds its sound bank and
 * shadow in Awake, and keeps the shadow placed in LateUpdate. BelnonoControl and its states read
 * these members to move the dog. They change RunSpeed, toggle kinematic mode and step along the
 * spline data shared with the SplineFollowerPhysic made in Awake. Trigger contact with a
 * ChaseBelnonoMC becomes a ke_Ride event on the event receiver, and Update copies the ke_RideStart
 * event into the animator. Update and LateUpdate do nothing while GameFlowManager reports a pause.
 */
using UnityEngine;

/// <summary>
/// The dog character. It owns its rigidbody, sound bank, shadow and status flags; BelnonoControl and
/// its states move it.
/// </summary>
public class Belnono : Sellaria_GameObject
{
	/// <summary>
	/// Multiplier on TopSpeed that the End state passes to the follower physics when the run is not
	/// won: a TopSpeed of 20 gives 40.
	/// </summary>
	public const float kPercentMCSpeedDuringFailEndTransition = 2.0f;

	/// <summary>
	/// Indices into mo_StatusFlags, and Reset clears them all. ke_EndSequence gates the End
	/// transition, and ke_Win picks the won or failed branch inside the End state. keCount equals
	/// 6, the number of flags before it.
	/// </summary>
	public enum eStatusFlags
	{
		ke_EndTransition = 0,
		ke_EndSequence,
		ke_Win,
		ke_CanPounce,
		ke_Uncatchable,
		ke_Started,
		keCount
	}

	[SerializeField] private Collider mo_Collider;
	[SerializeField] private Animator mo_Animator;
	[SerializeField] private Transform mo_CharacterSnapPosition;

	/// <summary>
	/// Created in Awake and updated in FixedUpdate before the pause check, so it keeps ticking
	/// while the game is paused.
	/// </summary>
	private CustomMessageManager mo_CustomMessageManagerFixed;

	[SerializeField] private SoundBank mo_BelnonoSoundBankPrefab;
	/// <summary>
	/// The instance built from the prefab in Awake. It is null before Awake runs.
	/// </summary>
	private SoundBank mo_BelnonoSoundBank;
	[SerializeField] private AudioSample mo_RunSample;

	[SerializeField] private GameObject mo_TiredParticles;

	private Rigidbody mo_RigidBody;
	/// <summary>
	/// Defaults only. The states rewrite RunSpeed: a dodge raises it to at least 15, and the won
	/// End sequence brakes it to 0.
	/// </summary>
	private float mf_RunSpeed = 7.5f;
	private float mf_TopSpeed = 20.0f;

	/// <summary>
	/// Never replaced, since no setter exists. States reach it through
	/// BelnonoControl.po_SplineFollowerData to snap to the spline and step along it.
	/// </summary>
	private SplineFollowerData mo_SplineFollowerData = new SplineFollowerData();
	private SplineFollowerPhysic mo_SplineFollowerPhysic;

	[SerializeField] private GameObject mo_ShadowPrefab;
	private GameObject mo_ShadowObject;
	private Transform mo_ShadowTransform;
	[SerializeField] private float mf_ShadowProjectorHeight;
	[SerializeField] private Transform mo_ShadowAnchorPoint;
	/// <summary>
	/// Reused in every LateUpdate with zero euler angles, which is the identity rotation.
	/// </summary>
	private Quaternion mo_ShadowProjectorRotation = new Quaternion();
	[SerializeField] private GameObject mo_LowresShadowPrefab;
	[SerializeField] private float mf_LowresShadowProjectorHeight;

	[SerializeField] private InputControl mo_TapZone;

	[SerializeField] private TransformDictionary mo_ParticleSnapPoints;

	private bool _isNeededOffScreen = false;
	private bool _isNeededNearMC = false;

	Flags<eStatusFlags> mo_StatusFlags = new Flags<eStatusFlags>();
	 
	[SerializeField] private GameObject _grabButton;
	
	[SerializeField] private Material _hightlightedMaterial;
	private Material _originalMaterial;
	[SerializeField] private Renderer _cachedRenderer;

	private Sellaria_EventReceiver mo_EventReceiver;

	//========================================================================================

	protected override void Awake()
	{
		base.Awake();

		// The physics helper wraps the data object created with the field, so both share one
		// instance for Belnono's lifetime.
		mo_SplineFollowerPhysic = new SplineFollowerPhysic(this, mo_SplineFollowerData);

		mo_RigidBody = GetComponent<Rigidbody>();
		DebugTools.Assert(mo_RigidBody != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no mo_RigidBody\n");
		DebugTools.Assert(mo_CharacterSnapPosition != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no mo_CharacterSnapPosition\n");

		mo_EventReceiver = GetComponent<Sellaria_EventReceiver>();
		DebugTools.Assert(mo_EventReceiver != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no mo_EventReceiver\n");

		DebugTools.Assert(mo_Collider != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no mo_Collider\n");

		DebugTools.Assert(po_BelnonoSoundBankPrefab != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no po_BelnonoSoundBankPrefab\n");
		// The sound bank is instantiated from the prefab and parented to Belnono.
		po_BelnonoSoundBank = Tools.CreateAndAttachToObject(po_BelnonoSoundBankPrefab, transform);

		// Both branches place the shadow at the anchor raised by pf_ShadowProjectorHeight and
		// differ only in the prefab. In low-res mode, LateUpdate later overrides that height with
		// pf_LowresShadowProjectorHeight.
		if(QualityManager.Instance.UseHighResShadow)
		{
			DebugTools.Assert(po_ShadowPrefab != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no po_ShadowPrefab\n");
			DebugTools.Assert(po_ShadowAnchorPoint != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no po_ShadowAnchorPoint\n");
			mo_ShadowObject = Tools.CreateAndAttachToObject(po_ShadowPrefab, po_ShadowAnchorPoint);
			mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;
		}
		else
		{
			DebugTools.Assert(po_LowresShadowPrefab != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no po_LowresShadowPrefab\n");
			DebugTools.Assert(po_ShadowAnchorPoint != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no po_ShadowAnchorPoint\n");
			mo_ShadowObject = Tools.CreateAndAttachToObject(po_LowresShadowPrefab, po_ShadowAnchorPoint);
			mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;
		}
		mo_ShadowTransform = mo_ShadowObject.transform;

		DebugTools.Assert(_cachedRenderer != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no _cachedRenderer\n");
		DebugTools.Assert(_hightlightedMaterial != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no _hightlightedMaterial\n");
		// Reading Renderer.material gives this renderer its own material instance. Keeping it lets
		// SetHighlighted restore the normal look.
		_originalMaterial = _cachedRenderer.material;

		mo_CustomMessageManagerFixed = new CustomMessageManager();

		// Runs last, so the tired particles are off and no status flag is set before the first
		// frame.
		Reset();
	}

	public void DisableFX()
	{
		po_TiredParticles.SetActive(false);
	}

	/// <summary>
	/// Called from Awake and from BelnonoControl.Reset. It only hides the tired particles and
	/// clears every status flag; speeds, kinematic mode and the shadow keep their values.
	/// </summary>
	public void Reset()
	{
		DisableFX();
		StatusFlags.ClearAllFlags();
	}

	public Collider Collider
	{
		get { return mo_Collider; }
	}

	public Animator po_Animator
	{
		get { return mo_Animator; }
		set { mo_Animator = value; }
	}

	public Transform CharacterSnapPosition
	{
		get { return mo_CharacterSnapPosition; }
		set { mo_CharacterSnapPosition = value; }
	}

	public SoundBank po_BelnonoSoundBankPrefab
	{
		get { return mo_BelnonoSoundBankPrefab; }
	}

	public SoundBank po_BelnonoSoundBank
	{
		get { return mo_BelnonoSoundBank; }
		private set { mo_BelnonoSoundBank = value; }
	}

	public AudioSample po_RunSample
	{
		get { return mo_RunSample; }
	}

	public GameObject po_TiredParticles
	{
		get { return mo_TiredParticles; }
	}

	public virtual float RunSpeed
	{
		get { return mf_RunSpeed; }
		set { mf_RunSpeed = value; }
	}

	public virtual float TopSpeed
	{
		get { return mf_TopSpeed; }
		set { mf_TopSpeed = value; }
	}

	public Rigidbody po_RigidBody
	{
		get { return mo_RigidBody; }
		set { mo_RigidBody = value; }
	}

	public SplineFollowerData po_SplineFollowerData
	{
		get { return mo_SplineFollowerData; }
	}

	public SplineFollowerPhysic SplineFollowerPhysic
	{
		get { return mo_SplineFollowerPhysic; }
	}

	public GameObject po_ShadowPrefab
	{
		get { return mo_ShadowPrefab; }
	}

	public float pf_ShadowProjectorHeight
	{
		get { return mf_ShadowProjectorHeight; }
	}

	public Transform po_ShadowAnchorPoint
	{
		get { return mo_ShadowAnchorPoint; }
	}

	public GameObject po_LowresShadowPrefab
	{
		get { return mo_LowresShadowPrefab; }
	}

	public float pf_LowresShadowProjectorHeight
	{
		get { return mf_LowresShadowProjectorHeight; }
	}

	public InputControl po_TapZone
	{
		get { return mo_TapZone; }
	}

	public  TransformDictionary po_ParticleSnapPoints
	{
		get { return mo_ParticleSnapPoints; }
	}

	public bool IsNeededOffScreen
	{
		get { return _isNeededOffScreen; }
		set { _isNeededOffScreen = value; }
	}

	public bool IsNeededNearMC
	{
		get { return _isNeededNearMC; }
		set { _isNeededNearMC = value; }
	}

	public Flags<eStatusFlags> StatusFlags
	{
		get { return mo_StatusFlags; }
	}

	public GameObject GrabButton
	{
		get { return _grabButton; }
	}
	public Material HightlightedMaterial
	{
		get { return _hightlightedMaterial; }
	}

	public Renderer CachedRenderer
	{
		get { return _cachedRenderer; }
	}


	//========================================================================================

	protected void Update()
	{
		if(GameFlowManager.IsPaused())
		{
			return;
		}

		// Rewritten on every unpaused frame, so LandReaction is true only on frames where the
		// ke_RideStart check succeeds. While paused it keeps its last value.
		po_Animator.SetBool("LandReaction", po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_RideStart));
	}

	protected void FixedUpdate()
	{
		// Placed before the pause check, so queued fixed-step messages still advance during a
		// pause.
		mo_CustomMessageManagerFixed.Update();

		if(GameFlowManager.IsPaused())
		{
			return;
		}
	}

	protected void LateUpdate()
	{
		if(GameFlowManager.IsPaused())
		{
			return;
		}

		// Runs after the frame's Update work and writes a world rotation, so the shadow does not
		// follow Belnono's turning.
		ShadowPointDown();

		if(!QualityManager.Instance.UseHighResShadow)
		{
			PutShadowOnGround();
		}
	}

	public Sellaria_EventReceiver po_EventReceiver
	{
		get { return mo_EventReceiver; }
		set { mo_EventReceiver = value; }
	}

	/// <summary>
	/// Colliders without a ChaseBelnonoMC are ignored. ke_Ride is sent again on every stay callback
	/// while the main character overlaps.
	/// </summary>
	public override void HandleOnTriggerStay(Collider thisCollider, Collider otherCollider)
	{
		ChaseBelnonoMC lo_ChaseBelnonoMC = Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(otherCollider);
		if(lo_ChaseBelnonoMC != null)
		{
			po_EventReceiver.SendEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_Ride);
		}
	}

	/// <summary>
	/// The same check on first contact, so ke_Ride is raised as soon as the overlap begins.
	/// </summary>
	public override void HandleOnTriggerEnter(Collider thisCollider, Collider otherCollider)
	{
		ChaseBelnonoMC lo_ChaseBelnonoMC = Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(otherCollider);
		if(lo_ChaseBelnonoMC != null)
		{
			po_EventReceiver.SendEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_Ride);
		}
	}

	//--------------------------------------------------------------------------------

	public void SetKinematic(bool ab_IsKinematic)
	{
		// The dodge, stumble and end-braking states turn this on, and each turns it off again in
		// Out. Unity does not move a kinematic body from forces, so their direct position writes
		// stand.
		po_RigidBody.isKinematic = ab_IsKinematic;
	}

	public void SetHighlighted(bool highlighted)
	{
		// True shows _hightlightedMaterial; false restores the instance captured in Awake.
		_cachedRenderer.material = highlighted ? _hightlightedMaterial : _originalMaterial;
	}

	public void ShadowPointDown()
	{
		if(QualityManager.Instance.UseHighResShadow)
		{
			// Zero euler angles give the identity rotation, so the shadow keeps one world
			// orientation whichever way Belnono faces.
			mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 0);
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
			// The position is rebuilt from the anchor each frame rather than offset in place, so
			// the height does not accumulate. An anchor at y 1.0 with a height of 2.0 gives y 3.0
			// every time.
			mo_ShadowTransform.position = mo_ShadowAnchorPoint.position;
			mo_ShadowTransform.position += pf_ShadowProjectorHeight * Vector3.up;
		}
		else
		{
			mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 0);
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
			// lowres shadow is on the ground
		}
	}

	public void SetShadowActive(bool active)
	{
		// In low-res mode the shadow cannot be hidden here, and the call has no effect.
		if(!QualityManager.Instance.UseHighResShadow)
		{
			return;
		}

		mo_ShadowObject.gameObject.SetActive(active);
	}

	private void PutShadowOnGround()
	{
		Vector3 lv3_ShadowPosition = mo_ShadowAnchorPoint.position;
		// This is an absolute world height, not an offset. An anchor at (3, 1.2, 8) with a height
		// of 0.05 puts the shadow at (3, 0.05, 8).
		lv3_ShadowPosition.y = pf_LowresShadowProjectorHeight;
		mo_ShadowTransform.position = lv3_ShadowPosition;
	}
}
