/*
 * Moves a collectible coin along a bobbing path around the spot where it started, while its
 * rigidbody spins it in place. When the main character's collider touches it, the coin is added to
 * the character's count, its model is hidden and its particle effect starts. FixedUpdate
 * deactivates the object once the model is hidden and the effect has stopped playing. Reset puts
 * everything back so the coin can be collected again.
 */
using UnityEngine;

public class ATPCoin : Sellaria_GameObject
{
    public ATPGameManager GameManager;
    public Collider Collider;

    public float BobbingSpeed = 1;
    public float RotationSpeed = 1;

    public float AmplitudeY = 0.25f;
    public float AmplitudeX = 0.1f;
    public float PhaseSpeedY = 1;
    public float PhaseSpeedX = 0.5f;

    /// <summary>
    /// Captured in Awake. Every offset is added to this point, so the coin never drifts away from
    /// it.
    /// </summary>
    private Vector3 _startPosition;
    /// <summary>
    /// Grows by BobbingSpeed each second of physics time. It stops growing while the game is
    /// paused, so the bobbing picks up where it left off.
    /// </summary>
    private float _phase;

    public ParticleSystem _collectedFX;
    public Renderer _model;

    protected override void Awake()
    {
        base.Awake();
        _startPosition = CachedTransform.position;

        _collectedFX = GetComponentInChildren<ParticleSystem>();
        _model = GetComponentInChildren<Renderer>();
    }

    protected override void Start()
    {
        base.Start();

        UpdateVelocity();
    }

    /// <summary>
    /// Puts the coin back into its collectable state. It restores the physics spin because the coin
    /// may have been deactivated, and it reactivates the object last.
    /// </summary>
    public virtual void Reset()
    {
        _phase = 0;

        CachedTransform.position = _startPosition;
        _collectedFX.Stop();
        _model.enabled = true;

        UpdateVelocity();

        CachedGameObject.SetActive(true);
    }

    /// <summary>
    /// Zeroes linear velocity so physics never moves the coin; position comes only from
    /// FixedUpdate. The spin is about the y axis only.
    /// </summary>
    private void UpdateVelocity()
    {
        CachedRigidbody.velocity = Vector3.zero;
        CachedRigidbody.angularVelocity = new Vector3(0, RotationSpeed, 0);
    }

    protected void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
            return;

        // With BobbingSpeed 1, PhaseSpeedY 1 and PhaseSpeedX 0.5, the vertical swing of ±0.25
        // repeats about every 6.3 s and the sideways swing of ±0.1 about every 12.6 s.
        _phase += BobbingSpeed * Time.fixedDeltaTime;
        float x = Mathf.Sin(_phase * PhaseSpeedX) * AmplitudeX;
        float y = Mathf.Sin(_phase * PhaseSpeedY) * AmplitudeY;

        // The z component is zero, so the coin keeps its starting depth.
        CachedTransform.position = _startPosition + new Vector3(x, y);

        // The coin hides only after collection, once the effect has finished.
        if ( ! _model.enabled && ! _collectedFX.isPlaying)
            CachedGameObject.SetActive(false);
    }

    public override void HandleOnTriggerEnter(Collider thisCollider, Collider otherCollider)
    {
        base.HandleOnTriggerEnter(thisCollider, otherCollider);

        // Deactivated coins ignore triggers.
        if ( ! CachedGameObject.activeSelf)
            return;

        if (otherCollider.gameObject == GameManager.MainCharacter.Collider.gameObject)
        {
            GameManager.MainCharacter.AddCoin(this);
            _model.enabled = false;
            _collectedFX.Play();
        }
    }
};
