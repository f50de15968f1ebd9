/*
 * Builds the character at runtime and keeps its physics, shadow and input in step. Awake
 * instantiates the model, sound banks and shadow, points a RigidBodyFollower on the model at the
 * rigidbody, and creates the spline-following physics object from mo_SplineFollowerData. Start
 * selects the normal collider set and makes the five own colliders ignore one another. After that,
 * SetColliderType switches which colliders are live, and UpdateCoinVacuumState keeps the coin
 * vacuum trigger matched to the magnet powerup and the collider type. Each FixedUpdate re-tests
 * grounding, each unpaused LateUpdate drains queued input events, and trigger callbacks turn
 * overlaps into a Belnono collision event, coin or collectable events, or a coin pull toward the
 * character.
 */
using UnityEngine;

/// <summary>
///     The main character (MC) of the chase
/// </summary>
public class ChaseBelnonoMC : Sellaria_GameObject
{
    /// <summary>
    /// Input events queued through SendEvent and tested with CheckEvent; ke_Count has the value 5,
    /// one past the last real event, and names no event itself.
    /// </summary>
    public enum eEvents
    {
        ke_ScreenTapped,
        ke_ScreenTappedRight,
        ke_ScreenTappedLeft,
        ke_BelnonoTapped,
        ke_UpperThirdOfScreenTapped,
        ke_Count,
    }

    /// <summary>
    /// Signature for OnHitCoin, which is raised only for collectables whose runtime type is exactly
    /// Coin.
    /// </summary>
    public delegate void OnHitCoinHandler(Coin coin);

    /// <summary>
    /// Selects which body and trigger colliders SetColliderType enables; ke_Count has no case
    /// there, so passing it stores the type but leaves every collider as it was.
    /// </summary>
    public enum eColliderType
    {
        ke_Normal,
        ke_Slide,
        ke_Ride,
        ke_Count,
    }

    /// <summary>
    /// Signature for OnHitCollectable, raised for every collectable whose runtime type is not
    /// exactly Coin, including subclasses of Coin.
    /// </summary>
    public delegate void OnHitCollectableHandler(Collectable collectable);

    public event OnHitCoinHandler OnHitCoin;
    public event OnHitCollectableHandler OnHitCollectable;

    [SerializeField] public System.Type mo_Type;

    /// <summary>
    /// Model prefab instantiated in Awake under this transform; the instance becomes po_Animator
    /// and carries the shadow snap points and the RigidBodyFollower.
    /// </summary>
    [SerializeField] private Animator       mo_ModelAndAnimatorPrefab;
    /// <summary>
    /// Added to the model instance in Awake so the visual model tracks po_RigidBody; particle snap
    /// points are reparented under it.
    /// </summary>
    private                  RigidBodyFollower mo_RigidBodyFollower;

    #region Shadow

    [SerializeField] private GameObject mo_ShadowPrefab;
    /// <summary>
    /// Vertical offset for the shadow projector: added above the snap point when pointing down,
    /// subtracted below it when pointing up.
    /// </summary>
    [SerializeField] private float      mf_ShadowProjectorHeight;

    /// <summary>
    /// Child names searched under the model instance; Awake asserts that both exist, and SnapShadow
    /// switches between them.
    /// </summary>
    [SerializeField] private string msz_ShadowSnapPointTransformName;
    [SerializeField] private string msz_EndGameShadowSnapPointTransformName;

    private GameObject mo_ShadowObject;

    private Transform  mo_ShadowTransform;
    private Transform  mo_ShadowSnapPointTransform;
    /// <summary>
    /// Reused rotation buffer: ShadowPointUp and ShadowPointDown set its Euler angles, then copy it
    /// onto the shadow transform.
    /// </summary>
    private Quaternion mo_ShadowProjectorRotation = new Quaternion();

    [SerializeField] private GameObject mo_LowresShadowPrefab;
    /// <summary>
    /// PutShadowOnGround uses this as an absolute world Y, not as an offset from the snap point.
    /// </summary>
    [SerializeField] private float      mf_LowresShadowProjectorHeight;

    #endregion Shadow

    #region Colliders

    /// <summary>
    /// Collider reported by the Collider property; its CollisionMask filters the ground test.
    /// </summary>
    private Sellaria_Collider mo_Collider;

    [SerializeField] private Sellaria_Collider mo_ColliderNormal;
    [SerializeField] private Sellaria_Collider mo_ColliderNormalTrigger;
    [SerializeField] private Sellaria_Collider mo_ColliderSlide;
    [SerializeField] private Sellaria_Collider mo_ColliderSlideTrigger;
    /// <summary>
    /// Active while the coin magnet is on or while riding; its enter events pull coins toward the
    /// character instead of raising hit events.
    /// </summary>
    [SerializeField] private Sellaria_Collider mo_ColliderVacuumTrigger;

    private eColliderType me_ColliderType;

    #endregion Colliders

    #region Custom Messages

    private CustomMessageManager mo_CustomMessageManagerFixed; // only for custom message read in FixedUpdate

    #endregion Custom Messages

    #region Fixed Update

    /// <summary>
    /// Recomputed at the start of every FixedUpdate, paused or not, and read through IsGrounded.
    /// </summary>
    private bool mb_IsGrounded;

    #endregion Fixed Update

    #region Animator

    private Animator mo_Animator;

    #endregion Animator

    #region Audio

    [SerializeField]  private SoundBank    mo_SoundBankPrefab;
    private                   SoundBank    mo_SoundBank;
    [SerializeField]  private SoundBank    mo_VOSoundBankPrefab;
    private                   SoundBank    mo_VOSoundBank;
    [SerializeField]  private AudioSample mo_RunSample;

    #endregion Audio

    /// <summary>
    /// Serialized, but Awake and Reset both set it to zero, so the inspector value does not survive
    /// Awake.
    /// </summary>
    [SerializeField] private int mi_NumTimesRideBelnono;

    #region Rigidbody

    private Rigidbody mo_RigidBody;

    #endregion Rigidbody

    #region SplinePhysicsThrough

    /// <summary>
    /// Passed to mo_SplineFollowerPhysic in Awake and exposed through po_SplineFollowerData.
    /// </summary>
    private SplineFollowerData  mo_SplineFollowerData = new SplineFollowerData();
    private SplineFollowerPhysic mo_SplineFollowerPhysic;

    #endregion SplinePhysicsThrough

    #region Powerups

    /// <summary>
    /// Set by CollectPowerupCapMagnet and cleared by EndPowerupCapMagnet; UpdateCoinVacuumState
    /// reads it.
    /// </summary>
    private bool mb_IsCoinMagnetActive;

    #endregion Powerups

    #region ParticleSnaps

    [SerializeField] private TransformDictionary mo_ParticleSnapPoints = null;

    #endregion ParticleSnaps

    #region EventReceiving

    private Sellaria_EventReceiver mo_EventReceiver = null;

    /// <summary>
    /// Backs SendEvent and CheckEvent; ReceiveEvents runs on it once per unpaused LateUpdate.
    /// </summary>
    private EventHandler<eEvents> mo_EventHandler = new EventHandler<eEvents>();

    private bool     _isLockedInput;

    /// <summary>
    /// Default tuning values. Only RunSpeed and TopSpeed have setters; the four force values are
    /// read-only through their properties.
    /// </summary>
    private float mf_PounceForceForward = 8.5f;
    private float mf_PounceForceUp      = 15f;
    private float mf_JumpForceForward   = 10f;
    private float mf_JumpForceUp        = 17f;
    private float mf_RunSpeed           = 7.5f;
    private float mf_TopSpeed           = 20f;

    #endregion EventReceiving

    #region Awake, Start, Reset

    /// <summary>
    /// Order matters here: the rigidbody is fetched before the follower is pointed at it, and the
    /// model is instantiated before the shadow snap point and the follower are looked up or added,
    /// because both live on the model instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mo_SplineFollowerPhysic = new SplineFollowerPhysic(this, mo_SplineFollowerData);

        { // Rigidbody
            mo_RigidBody = GetComponent<Rigidbody>();
            DebugTools.Assert(mo_RigidBody != null, string.Format("Belnono {0} has no mo_RigidBody\n", DebugTools.GetHierarchy(gameObject)));
        }

        { //Colliders
            DebugTools.Assert(mo_ColliderNormal != null, string.Format("ChaseBelnonoMC {0} has no mo_ColliderNormal\n", DebugTools.GetHierarchy(gameObject)));
            DebugTools.Assert(mo_ColliderSlide != null,  string.Format("ChaseBelnonoMC {0} has no mo_ColliderSlide\n", DebugTools.GetHierarchy(gameObject)));
        }

        { //EventReceiver
            mo_EventReceiver = GetComponent<Sellaria_EventReceiver>();
            DebugTools.Assert(mo_EventReceiver != null, string.Format("ChaseBelnonoMC {0} has no mo_EventReceiver\n", DebugTools.GetHierarchy(gameObject)));
        }

        { //Animator
            // This result is replaced two lines later by the Animator of the newly instantiated
            // model.
            mo_Animator = GetComponentInChildren<Animator>();
            DebugTools.Assert(po_ModelAndAnimatorPrefab != null, string.Format("ChaseBelnonoMC {0} has no mo_ModelPrefab\n", DebugTools.GetHierarchy(gameObject)));
            po_Animator = Tools.CreateAndAttachToObject(po_ModelAndAnimatorPrefab, transform);
            DebugTools.Assert(po_Animator != null, string.Format("ChaseBelnonoMC {0} has no Animator\n", DebugTools.GetHierarchy(gameObject)));
        }

        { // Rigidbody Follower
            mo_RigidBodyFollower                 = po_Animator.gameObject.AddComponent<RigidBodyFollower>();
            mo_RigidBodyFollower.RigidBodyToFollow = po_RigidBody;
        }

        { //Audio
            DebugTools.Assert(po_SoundBankPrefab   != null, string.Format(" {0} has no po_SoundBankPrefab\n", DebugTools.GetHierarchy(gameObject)));
            po_SoundBank = Tools.CreateAndAttachToObject(po_SoundBankPrefab, transform);
            DebugTools.Assert(po_VOSoundBankPrefab != null, string.Format(" {0} has no po_VOSoundBankPrefab\n", DebugTools.GetHierarchy(gameObject)));
            po_VOSoundBank = Tools.CreateAndAttachToObject(po_VOSoundBankPrefab, transform);
        }

        { //Shadow
            DebugTools.Assert(po_ShadowPrefab != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no po_ShadowPrefab\n");
            mo_ShadowSnapPointTransform = po_Animator.transform.Find(psz_ShadowSnapPointTransformName);
            DebugTools.Assert(
                              mo_ShadowSnapPointTransform != null
                            , "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no msz_ShadowSnapPointTransformName Transform named \"" + psz_ShadowSnapPointTransformName + "\"\n");

            // Both branches parent the shadow to the snap point and lift it by
            // pf_ShadowProjectorHeight; they differ only in which prefab is instantiated.
            if (QualityManager.Instance.UseHighResShadow)
            {
                mo_ShadowObject = Tools.CreateAndAttachToObject(po_ShadowPrefab, mo_ShadowSnapPointTransform);
                mo_ShadowObject.transform.position = mo_ShadowObject.transform.position + pf_ShadowProjectorHeight * Vector3.up;

                // Looked up only to assert that the end-game snap point exists, so a missing child
                // is reported at startup rather than at SnapShadow(true).
                Transform endGameShadowSnapPointTransform = po_Animator.transform.Find(psz_EndGameShadowSnapPointTransformName);
                DebugTools.Assert(
                                  endGameShadowSnapPointTransform != null
                                , "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no msz_EndGameShadowSnapPointTransformName Transform named \"" + psz_EndGameShadowSnapPointTransformName + "\"\n");
            }
            else
            {
                mo_ShadowObject = Tools.CreateAndAttachToObject(po_LowresShadowPrefab, mo_ShadowSnapPointTransform);
                mo_ShadowObject.transform.position = mo_ShadowObject.transform.position + pf_ShadowProjectorHeight * Vector3.up;

                Transform endGameShadowSnapPointTransform = po_Animator.transform.Find(psz_EndGameShadowSnapPointTransformName);
                DebugTools.Assert(
                                  endGameShadowSnapPointTransform != null
                                , "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no msz_EndGameShadowSnapPointTransformName Transform named \"" + psz_EndGameShadowSnapPointTransformName + "\"\n");
            }
            mo_ShadowTransform = mo_ShadowObject.transform;
        }

        { //ParticleSnapPoint
            // Reparented under the follower, so effects attached to these points move with the
            // follower object.
            po_ParticleSnapPoints.transform.parent = po_RigidBodyFollower.transform;
        }

        // Clears the magnet flag so that the vacuum trigger starts off unless the character is
        // riding.
        pi_NumTimesRideBelnono = 0;
        mb_IsCoinMagnetActive = false;

        mo_CustomMessageManagerFixed = new CustomMessageManager();
    }

    protected override void Start()
    {
        base.Start();

        // Normal is applied first: the normal pair is enabled, the slide pair disabled, and the
        // vacuum trigger turned off, since the magnet flag is false after Awake.
        SetColliderType(eColliderType.ke_Normal);

        {
            // Every ordered pair of the five own colliders is registered, from both sides, so no
            // part of the character collides with another part of it.
            mo_ColliderNormal.IgnoreCollider(mo_ColliderNormalTrigger);
            mo_ColliderNormal.IgnoreCollider(mo_ColliderSlide);
            mo_ColliderNormal.IgnoreCollider(mo_ColliderSlideTrigger);
            mo_ColliderNormal.IgnoreCollider(mo_ColliderVacuumTrigger);

            mo_ColliderNormalTrigger.IgnoreCollider(mo_ColliderNormal);
            mo_ColliderNormalTrigger.IgnoreCollider(mo_ColliderSlide);
            mo_ColliderNormalTrigger.IgnoreCollider(mo_ColliderSlideTrigger);
            mo_ColliderNormalTrigger.IgnoreCollider(mo_ColliderVacuumTrigger);

            mo_ColliderSlide.IgnoreCollider(mo_ColliderNormal);
            mo_ColliderSlide.IgnoreCollider(mo_ColliderNormalTrigger);
            mo_ColliderSlide.IgnoreCollider(mo_ColliderSlideTrigger);
            mo_ColliderSlide.IgnoreCollider(mo_ColliderVacuumTrigger);
            
            mo_ColliderSlideTrigger.IgnoreCollider(mo_ColliderNormal);
            mo_ColliderSlideTrigger.IgnoreCollider(mo_ColliderNormalTrigger);
            mo_ColliderSlideTrigger.IgnoreCollider(mo_ColliderSlide);
            mo_ColliderSlideTrigger.IgnoreCollider(mo_ColliderVacuumTrigger);

            mo_ColliderVacuumTrigger.IgnoreCollider(mo_ColliderNormal);
            mo_ColliderVacuumTrigger.IgnoreCollider(mo_ColliderNormalTrigger);
            mo_ColliderVacuumTrigger.IgnoreCollider(mo_ColliderSlide);
            mo_ColliderVacuumTrigger.IgnoreCollider(mo_ColliderSlideTrigger);
        }
    }

    /// <summary>
    /// Only the ride count is reset; collider type, magnet state and speeds keep their current
    /// values.
    /// </summary>
    public void Reset()
    {
        pi_NumTimesRideBelnono = 0;
    }

    #endregion AwakeStartReset

    #region Animator

    public Animator po_ModelAndAnimatorPrefab
    {
        get { return mo_ModelAndAnimatorPrefab; }
    }

    public RigidBodyFollower po_RigidBodyFollower
    {
        get { return mo_RigidBodyFollower; }
        private set { mo_RigidBodyFollower = value; }
    }

    #endregion Animator

    #region Shadow

    public GameObject po_ShadowPrefab
    {
        get { return mo_ShadowPrefab; }
    }

    public float pf_ShadowProjectorHeight
    {
        get
        {
            return mf_ShadowProjectorHeight;
        }
    }

    public string psz_ShadowSnapPointTransformName
    {
        get
        {
            return msz_ShadowSnapPointTransformName;
        }
    }

    public string psz_EndGameShadowSnapPointTransformName
    {
        get
        {
            return msz_EndGameShadowSnapPointTransformName;
        }
    }

    public GameObject po_LowresShadowPrefab
    {
        get { return mo_LowresShadowPrefab; }
    }

    public float pf_LowresShadowProjectorHeight
    {
        get
        {
            return mf_LowresShadowProjectorHeight;
        }
    }

    #endregion Shadow

    #region Collider

    public Sellaria_Collider Collider
    {
        get { return mo_Collider; }
        private set { mo_Collider = value; }
    }

    /// <summary>
    /// The Collider property follows the solid body collider: the normal one for Normal and Ride,
    /// and the slide one for Slide.
    /// </summary>
    public void SetColliderType(eColliderType ae_ColliderType)
    {
        me_ColliderType = ae_ColliderType;

        switch (me_ColliderType)
        {
            case eColliderType.ke_Normal:
            {
                Collider = mo_ColliderNormal;

                mo_ColliderNormal.gameObject.SetActive(true);
                mo_ColliderNormalTrigger.gameObject.SetActive(true);
                mo_ColliderSlide.gameObject.SetActive(false);
                mo_ColliderSlideTrigger.gameObject.SetActive(false);
            }

            break;

            case eColliderType.ke_Slide:
            {
                Collider = mo_ColliderSlide;

                mo_ColliderNormal.gameObject.SetActive(false);
                mo_ColliderNormalTrigger.gameObject.SetActive(false);
                mo_ColliderSlide.gameObject.SetActive(true);
                mo_ColliderSlideTrigger.gameObject.SetActive(true);
            }

            break;

            // Riding disables the solid normal collider but keeps its trigger, so Belnono and
            // collectable overlaps still fire. Collider still names the normal collider, so its
            // mask still drives the ground test.
            case eColliderType.ke_Ride:
            {
                Collider = mo_ColliderNormal;

                mo_ColliderNormal.gameObject.SetActive(false);
                mo_ColliderNormalTrigger.gameObject.SetActive(true);
                mo_ColliderSlide.gameObject.SetActive(false);
                mo_ColliderSlideTrigger.gameObject.SetActive(false);
            }

            break;
        }

        // Re-run after every switch, because riding alone turns the vacuum trigger on.
        UpdateCoinVacuumState();
    }

    private void UpdateCoinVacuumState()
    {
        // Example: magnet off with Normal gives false, magnet off with Ride gives true, and magnet
        // on gives true for any type.
        mo_ColliderVacuumTrigger.gameObject.SetActive(mb_IsCoinMagnetActive || me_ColliderType == eColliderType.ke_Ride);
    }

    /// <summary>
    /// Affects only the two solid body colliders and never the triggers.
    /// </summary>
    public void IgnoreCollisionWith(Collider ao_Collider, bool ab_Ignore)
    {
        if (ab_Ignore)
        {
            mo_ColliderNormal.IgnoreCollider(ao_Collider);
            mo_ColliderSlide.IgnoreCollider(ao_Collider);
        }
        else
        {
            // Undo takes two steps: drop the collider from each mto_IgnoredColliders list, then
            // re-enable the physics pair on each underlying collider.
            mo_ColliderNormal.mto_IgnoredColliders.Remove(ao_Collider);
            mo_ColliderSlide.mto_IgnoredColliders.Remove(ao_Collider);
            Physics.IgnoreCollision(mo_ColliderNormal.GetCollider(), ao_Collider, false);
            Physics.IgnoreCollision(mo_ColliderSlide.GetCollider(), ao_Collider, false);
        }
    }

    public void ResetModelRotation()
    {
    }
    #endregion Collider

    #region FixedUpdate

    /// <summary>
    /// Read-only views of the defaults declared above.
    /// </summary>
    public float pf_PounceForceForward
    {
        get
        {
            return mf_PounceForceForward;
        }
    }

    public float pf_PounceForceUp
    {
        get
        {
            return mf_PounceForceUp;
        }
    }

    public float pf_JumpForceForward
    {
        get
        {
            return mf_JumpForceForward;
        }
    }

    public float pf_JumpForceUp
    {
        get
        {
            return mf_JumpForceUp;
        }
    }

	/// <summary>
	/// Returns the result of the most recent UpdateIsGrounded call rather than running a fresh
	/// test.
	/// </summary>
	public bool IsGrounded()
	{
		return mb_IsGrounded;
	}

    #endregion FixedUpdate

    #region Animator

    public Animator po_Animator
    {
        get { return mo_Animator; }
        set { mo_Animator = value; }
    }

    #endregion Animator

    #region Audio

    public SoundBank po_SoundBankPrefab
    {
        get
        {
            return mo_SoundBankPrefab;
        }
    }

    public SoundBank po_SoundBank
    {
        get { return mo_SoundBank; }
        private set { mo_SoundBank = value; }
    }

    public SoundBank po_VOSoundBankPrefab
    {
        get
        {
            return mo_VOSoundBankPrefab;
        }
    }

    public SoundBank po_VOSoundBank
    {
        get { return mo_VOSoundBank; }
        private set { mo_VOSoundBank = value; }
    }

    public AudioSample po_RunSample
    {
        get
        {
            return mo_RunSample;
        }
        private set
        {
            mo_RunSample = value;
        }
    }

    #endregion Audio

    #region RideBelnono

    public int pi_NumTimesRideBelnono
    {
        get
        {
            return mi_NumTimesRideBelnono;
        }
        set
        {
            mi_NumTimesRideBelnono = value;
        }
    }

    #endregion RideBelnono

    #region Freeflow

    /// <summary>
    /// Virtual, with setters; GetAcceleration reads the ratio RunSpeed / TopSpeed through these
    /// properties, so overrides change that ratio too.
    /// </summary>
    public virtual float RunSpeed
    {
        get
        {
            return mf_RunSpeed;
        }
        set
        {
            mf_RunSpeed = value;
        }
    }

    public virtual float TopSpeed
    {
        get
        {
            return mf_TopSpeed;
        }
        set
        {
            mf_TopSpeed = value;
        }
    }

    #endregion Freeflow

    #region Rigidbody

    public Rigidbody po_RigidBody
    {
        get { return mo_RigidBody; }
        set { mo_RigidBody = value; }
    }

    #endregion Rigidbody

    #region SplineFollower

    public SplineFollowerData po_SplineFollowerData
    {
        get
        {
            return mo_SplineFollowerData;
        }
    }

    public SplineFollowerPhysic SplineFollowerPhysic
    {
        get
        {
            return mo_SplineFollowerPhysic;
        }
    }

    #endregion SplineFollower

    #region Particle Snaps

    public TransformDictionary po_ParticleSnapPoints
    {
        get { return mo_ParticleSnapPoints; }
    }

    #endregion Particle Snaps

    #region Update

    /// <summary>
    /// Grounding and the fixed-step message manager update before the pause check, so both keep
    /// running while the game is paused.
    /// </summary>
    protected void FixedUpdate()
    {
        UpdateIsGrounded();

        mo_CustomMessageManagerFixed.Update();

        if (GameFlowManager.IsPaused())
        {
            return;
        }

    }

    /// <summary>
    /// While paused, this returns before ReceiveEvents is called, and the low-res shadow is not
    /// moved.
    /// </summary>
    protected void LateUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        mo_EventHandler.ReceiveEvents();

        {//Shadow
            // Low-res only: its world Y is forced back to a fixed height every frame.
            if (!QualityManager.Instance.UseHighResShadow)
            {
                PutShadowOnGround();
            }
        }
    }

    #endregion Update

    #region FixedUpdate

    /// <summary>
    /// Tests a sphere of GroundTestSphereRadius centred GroundTestOverlapSphereDepth below the
    /// position, filtered by Collider.CollisionMask. Any non-trigger hit other than the character's
    /// own normal or slide collider counts as ground. Example: position y 1.0 and depth 0.5 put the
    /// centre at y 0.5.
    /// </summary>
    public void UpdateIsGrounded()
    {
        Vector3 pos = GetPosition();

        ChaseBelnonoMC_Data lo_MCData = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance;

        pos.y -= lo_MCData.GroundTestOverlapSphereDepth;
        Collider[] colliders = Physics.OverlapSphere(pos, lo_MCData.GroundTestSphereRadius, Collider.CollisionMask);

        foreach (Collider collider in colliders)
        {
            if (!collider.isTrigger)
            {
                if (collider != mo_ColliderNormal.GetCollider() && collider != mo_ColliderSlide.GetCollider())
                {
                    mb_IsGrounded = true;
                    return;
                }
            }
        }
        // Reached only when no hit qualified, which includes an empty result.
        mb_IsGrounded = false;
    }
    #endregion FixedUpdate

    #region EventReceiving

    public void SendEvent(eEvents ae_event)
    {
        mo_EventHandler.SendEvent(ae_event);
    }

    public bool CheckEvent(eEvents ae_event)
    {
        return mo_EventHandler.CheckEvent(ae_event);
    }

    public Sellaria_EventReceiver po_EventReceiver
    {
        get
        {
            return mo_EventReceiver;
        }
        set
        {
            mo_EventReceiver = value;
        }
    }

    #endregion EventReceiving

    #region Collisions

    /// <summary>
    /// Called on every step an overlap lasts, so the Belnono event and the coin or collectable
    /// events are sent again on each of those steps.
    /// </summary>
    public override void HandleOnTriggerStay(Collider thisCollider, Collider otherCollider)
    {
        // Only the normal and slide triggers count here; the vacuum trigger is handled in
        // HandleOnTriggerEnter.
        if (thisCollider == mo_ColliderNormalTrigger.GetCollider() || thisCollider == mo_ColliderSlideTrigger.GetCollider())
        {
            Belnono aoBelnono = Sellaria_Collider.GetComponentFromCollider<Belnono>(otherCollider);
            if (aoBelnono != null)
            {
                mo_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono);
            }

            Collectable aoCollectable = Sellaria_Collider.GetComponentFromCollider<Collectable>(otherCollider);
            if (aoCollectable != null)
            {
                // This is an exact type check: a subclass of Coin fails it and goes to
                // OnHitCollectable.
                if (aoCollectable.GetType() == typeof(Coin))
                {
                    // Null-conditional invoke, so having no subscriber is fine.
                    OnHitCoin?.Invoke(aoCollectable as Coin);
                }
                else
                {
                    OnHitCollectable?.Invoke(aoCollectable);
                }
            }
        }
    }

    /// <summary>
    /// Sends the Belnono collision event on first contact, in addition to the repeats from
    /// HandleOnTriggerStay.
    /// </summary>
    public override void HandleOnTriggerEnter(Collider thisCollider, Collider otherCollider)
    {
        if (thisCollider == mo_ColliderNormalTrigger.GetCollider() || thisCollider == mo_ColliderSlideTrigger.GetCollider())
        {
            Belnono aoBelnono = Sellaria_Collider.GetComponentFromCollider<Belnono>(otherCollider);
            if (aoBelnono != null)
            {
                mo_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono);
            }
        }

        // Vacuum trigger: only exact Coin instances are sent toward CachedTransform; other
        // collectables and Belnono are ignored here.
        if (thisCollider == mo_ColliderVacuumTrigger.GetCollider())
        {
            Collectable aoCollectable = Sellaria_Collider.GetComponentFromCollider<Collectable>(otherCollider);
            if (aoCollectable != null)
            {
                if (aoCollectable.GetType() == typeof(Coin))
                {
                    (aoCollectable as Coin).GoToTransform(CachedTransform);
                    return;
                }
            }
        }
    }
    #endregion Collisions

    /// <summary>
    /// Interpolates acceleration from the AccelerationValues table by the ratio RunSpeed /
    /// TopSpeed. The loop starts at i = 1 and stops at the first entry whose Speed is at least the
    /// ratio, or at the last entry, so the table needs at least two entries; the segment used is
    /// entries i-1 and i. Example: a ratio of 7.5 / 20 = 0.375 with Speeds 0, 0.5, 1 stops at i = 1
    /// and uses entries 0 and 1.
    /// </summary>
    public float GetAcceleration()
    {
        AccelerationValues[] accelerationValues = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.AccelerationValues;
        int                  i                  = 1;
        while (RunSpeed / TopSpeed > accelerationValues[i].Speed && i < accelerationValues.Length - 1)
        {
            i++;
        }
        float runPercent      = Tools.ToClampedPercent(RunSpeed / TopSpeed, accelerationValues[i - 1].Speed, accelerationValues[i].Speed);
        // A ratio at the upper end of the segment maps toward the upper entry's Acceleration. At
        // the defaults above runPercent is 0.75.
        return Tools.PercentToRange(runPercent, accelerationValues[i - 1].Acceleration, accelerationValues[i].Acceleration);
    }

    /// <summary>
    /// While kinematic, Unity does not move the body by forces or gravity.
    /// </summary>
    public void SetKinematic(bool ab_IsKinematic)
    {
        po_RigidBody.isKinematic = ab_IsKinematic;
    }

    #region Shadow

    /// <summary>
    /// ab_End picks the end-game snap point instead of the normal one. The shadow is reparented
    /// there and offset according to the shadow mode, then pointed down, which undoes an earlier
    /// ShadowPointUp.
    /// </summary>
    public void SnapShadow(bool ab_End)
    {
        string shadowSnapPointTransformName;
        if (!ab_End)
        {
            shadowSnapPointTransformName = psz_ShadowSnapPointTransformName;
        }
        else
        {
            shadowSnapPointTransformName = psz_EndGameShadowSnapPointTransformName;
        }
        mo_ShadowSnapPointTransform = po_Animator.transform.Find(shadowSnapPointTransformName);
        DebugTools.Assert(
                          mo_ShadowSnapPointTransform != null
                        , "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no msz_ShadowSnapPointTransformName Transform named \"" + shadowSnapPointTransformName + "\"\n");

        Tools.AttachObjectToTarget(mo_ShadowObject.transform, mo_ShadowSnapPointTransform);

        if (QualityManager.Instance.UseHighResShadow)
        {
            mo_ShadowObject.transform.position = mo_ShadowObject.transform.position + pf_ShadowProjectorHeight * Vector3.up;
        }
        else
        {
            PutShadowOnGround();
        }
        ShadowPointDown();
    }

    /// <summary>
    /// Flips the projector 180 degrees about Z. In high-res mode it also moves below the snap point
    /// by pf_ShadowProjectorHeight, mirroring ShadowPointDown. Low-res only rotates, and
    /// PutShadowOnGround sets its height.
    /// </summary>
    public void ShadowPointUp()
    {
        if (QualityManager.Instance.UseHighResShadow)
        {
            mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 180);
            mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;

            mo_ShadowTransform.position = mo_ShadowSnapPointTransform.position;
            mo_ShadowTransform.position -= pf_ShadowProjectorHeight * Vector3.up;
        }
        else
        {
            mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 180);
            mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
        }
    }

    public void ShadowPointDown()
    {
        if (QualityManager.Instance.UseHighResShadow)
        {
            mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 0);
            mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;

            mo_ShadowTransform.position = mo_ShadowSnapPointTransform.position;
            mo_ShadowTransform.position += pf_ShadowProjectorHeight * Vector3.up;
        }
        else
        {
            mo_ShadowProjectorRotation.eulerAngles = new Vector3(0, 0, 0);
            mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
        }
    }

    public void SetShadowActive(bool ab_Active)
    {
        mo_ShadowObject.gameObject.SetActive(ab_Active);
    }

    /// <summary>
    /// Keeps the snap point's X and Z and replaces Y; example: a snap point at (3, 1.2, 40) with a
    /// height of 0.05 gives (3, 0.05, 40).
    /// </summary>
    private void PutShadowOnGround()
    {
        Vector3 onGroundPosition = mo_ShadowSnapPointTransform.position;
        onGroundPosition.y = pf_LowresShadowProjectorHeight; // the shadow is kept at a fixed height
        mo_ShadowTransform.position = onGroundPosition;
    }

    #endregion Shadow

    #region Powerups

    /// <summary>
    /// Turns the vacuum trigger on whatever the collider type is.
    /// </summary>
    public void CollectPowerupCapMagnet(PowerupCapMagnet ao_Powerup)
    {
        mb_IsCoinMagnetActive = true;

        UpdateCoinVacuumState();
    }

    /// <summary>
    /// After the magnet ends, the vacuum trigger stays on only while riding.
    /// </summary>
    public void EndPowerupCapMagnet()
    {
        mb_IsCoinMagnetActive = false;
        mo_ColliderVacuumTrigger.gameObject.SetActive(me_ColliderType == eColliderType.ke_Ride);

        UpdateCoinVacuumState();
    }

    public bool IsLockedInput
    {
        get
        {
            return _isLockedInput;
        }

        set
        {
            _isLockedInput = value;
        }
    }

    #endregion Powerups
}
