/*
 * Plays an urchin throw when the main character enters its trigger: a timer drives a model lerper
 * and a shadow lerper together from start to end, an explosion effect starts near the end, and the
 * collider object is switched on only once the throw is over. Sellaria_Reset returns everything to
 * a hidden, idle state on Start and on every enable.
 */
using UnityEngine;

public class TCUrchinSlingshot : TCUrchin {

	#region fields

	[SerializeField]
	private GameObject _colliderGameObject = null;
	// lerpers for parabolic body throw toward MC
	[SerializeField]
	private TransformLerper _urchinModelPositionAnimation = null;
	// must be on Y axis to cast a shadow
	[SerializeField]
	private TransformLerper _urchinShadowPositionAnimation = null;

    [SerializeField]
    private ParticleSystem _urchinExplosionFXInstance = null;

	#endregion

	#region variables (serializable)
	/// <summary>
	/// Not serialized, so every instance uses a one-second throw.
	/// </summary>
	private float _slingTime = 1f;
	[SerializeField]
	[Range(0f, 1f)]
	private float _timeRatioBeforeCollisionToPlayFX = 0.2f;
	private Timer _slingTimer = null;
	#endregion

	#region Sellaria-related
	protected override void Awake()
	{
		base.Awake();
		// Created in Awake because OnEnable calls Sellaria_Reset, which stops this timer, and
		// Unity runs Awake before OnEnable.
		_slingTimer = new Timer(_slingTime);
		
		DebugTools.Assert(_urchinModelPositionAnimation != null,
			string.Format("TCUrchinSlingshot {0} has no _urchinModelPositionAnimation\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_urchinShadowPositionAnimation != null,
			string.Format("TCUrchinSlingshot {0} has no _urchinShadowPositionAnimation\n", DebugTools.GetHierarchy(this.gameObject)));

		if(_urchinExplosionFXInstance)
		{
			Transform urchinFX = _urchinExplosionFXInstance.transform;
			// Parenting the effect under the model lerper's end transform and resetting it with
			// ChangeTransformToIndentity places it at the landing point.
			urchinFX.parent = _urchinModelPositionAnimation.EndTransform;
			GameObjectTools.ChangeTransformToIndentity(urchinFX);
		}
	}

	protected override void Start()
	{
		base.Start();
        Sellaria_Reset();
	}
    public override void Sellaria_Reset()
    {
        _slingTimer.Stop();
        // The collider stays off until Update sees the timer finish.
        ColliderGameObject.SetActive(false);
        _urchinModelPositionAnimation.Percent = 0f;
        _urchinShadowPositionAnimation.Percent = 0f;
        _urchinModelPositionAnimation.gameObject.SetActive(false);
        _urchinShadowPositionAnimation.gameObject.SetActive(false);
    }
	public void OnEnable()
	{
        Sellaria_Reset();
        if(_urchinExplosionFXInstance)
		{
			_urchinExplosionFXInstance.Stop();
		}
	}
    #endregion
	#region getter and setters
	public GameObject ColliderGameObject
	{
		get
		{
			return _colliderGameObject;
		}
		set
		{
			_colliderGameObject = value;
		}
	}
    #endregion //getter and setters

    #region Update
    protected void Update()
    {
        // Pause handler.
        if (GameFlowManager.IsPaused())
            return;

        if (!_slingTimer.IsDone())
        {
            _slingTimer.Update(Time.deltaTime);
            
            _urchinModelPositionAnimation.Percent = _slingTimer.GetPercentTimeElapsed();
            _urchinShadowPositionAnimation.Percent = _slingTimer.GetPercentTimeElapsed();

			// The isPlaying check stops Play from restarting the effect on every frame of the
			// final stretch.
			if(_urchinExplosionFXInstance &&
			! _urchinExplosionFXInstance.isPlaying &&
				_slingTimer.GetPercentTimeLeft() < _timeRatioBeforeCollisionToPlayFX)
			{
				_urchinExplosionFXInstance.Play();
			}

			// Checked after this frame's timer update, so the collider turns on in the same frame
			// the throw ends.
			if( _slingTimer.IsDone() )
			{
				ColliderGameObject.SetActive(true);
			}
		}
	}
    #endregion // Update

    #region functions
    /// <summary>
    /// Only colliders that resolve to a ToxicityChallengeMC start a throw; another entry during a
    /// throw calls Activate again and restarts it.
    /// </summary>
    public override void HandleOnTriggerEnter(Collider thisCollider, Collider otherCollider)
    {
		ToxicityChallengeMC MC = Sellaria_Collider.GetComponentFromCollider<ToxicityChallengeMC>(otherCollider);
		if(MC != null)
		{
			Activate();
		}
	}

	/// <summary>
	/// Restarts the sling timer and shows the model and shadow, which Update then animates until
	/// the timer is done.
	/// </summary>
	public void Activate()
	{
		_slingTimer.Reset();
		_urchinModelPositionAnimation.gameObject.SetActive(true);
		_urchinShadowPositionAnimation.gameObject.SetActive(true);
	}
    #endregion
}
