/*
 * A coin collectable spins about its position each frame. It either rests at its start position
 * or, once sent to a transform, flies toward it with a speed that grows every frame. Reinit resets
 * it to idle at its current position and reactivates it; this also runs whenever the base class
 * hides it, so hidden coins come back fresh. Collecting plays a pickup sound after the base
 * collect. Unlike the base rule, it stays active when no main character is registered.
 */
using UnityEngine;

/// <summary>
/// Representacion de monedas en el juego, comportamiento hardcodeado
/// </summary>
public class Coin : Collectable
{
    public SoundBank SoundBank;

    public float BobbingSpeed = 1f;
    public float RotationSpeed = 180f;
    public float AmplitudeY = 0.25f;
    public float AmplitudeX = 0.1f;
    public float PhaseSpeedY = 1.0f;
    public float PhaseSpeedX = 0.5f;

    public Transform ModelTransform;
    public Transform ShadowTransform;

    public enum State
    {
        Idle,
        GoingToTransform,
    }



    private State _state;

    private float _phase;

    private Transform _targetTransform;
    private float _followSpeed;
    /// <summary>
    /// This is captured in Reinit from the current position, and the idle branch puts the coin back
    /// here every frame.
    /// </summary>
    private Vector3 _startPosition;

    [SerializeField]
    private float _value = 1.0f;
    public float Value { get { return _value; } }


    /// <summary>
    /// Spin rate for UpdateAngle, scaled by frame time.
    /// </summary>
    private const float kRotationSpeed = 5.0f;

    public override void Reinit()
    {
        base.Reinit();
        _state = State.Idle;
        _phase = 0.0f;
        _followSpeed = 0.0f;
        // The start position is taken here, so if the coin is moved without calling Reinit, the
        // idle branch will pull it back to the old spot.
        _startPosition = this.CachedTransform.position;
        CachedGameObject.SetActive(true);
    }

    //---------------------------------
    public override void Collect()
    {
        base.Collect();

        SoundBank.Play("pickup");
    }

    //---------------------------------
    private void UpdateAngle()
    {
        CachedTransform.RotateAround(Vector3.up, kRotationSpeed * Time.deltaTime);
    }

    //---------------------------------
    private void UpdatePosition()
    {
        if ((_state == State.GoingToTransform) && (_targetTransform != null))
        {
            // Speed rises by 100 per second each second, so after 0.5 s of flight it is about 50
            // and the coin moves about 50 * deltaTime per frame.
            _followSpeed += 100.0f * Time.deltaTime;

            CachedTransform.position = VectorTools.MoveToward(CachedTransform.position, _targetTransform.position, _followSpeed * Time.deltaTime);
        }
        else
        {
            _phase += BobbingSpeed * Time.deltaTime;
            float deltaY = 0;
            float deltaX = 0;

            CachedTransform.position = _startPosition + new Vector3(deltaX, deltaY, 0);

        }
        // updates shadows to always be on the ground
        ShadowTransform.position = new Vector3(ShadowTransform.position.x, 0.01f, ShadowTransform.position.z);
    }

    //---------------------------------
    public void Update()
    {
        UpdatePosition();
        UpdateAngle();
    }

    //---------------------------------
    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }

    //---------------------------------
    internal void GoToTransform(Transform targetTransform)
    {
        // The flight starts on the next Update and lasts until Reinit. If the target becomes null
        // or is destroyed, UpdatePosition falls back to the idle branch.
        this._state = State.GoingToTransform;
        this._targetTransform = targetTransform;
    }

    public override bool ShouldBeActive()
    {
        if (sMainCharacter == null)
        {
            return true; // it works even when the controller hasn't been found
        }

        // The coin is hidden while the main character rides or is in its end transition; active
        // powerups do not hide coins, unlike the base rule.
        return !sMainCharacter.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono) &&
            !sMainCharacter.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition);

    }

    protected override void RefreshActiveState(bool isActive)
    {
        base.RefreshActiveState(isActive);
        // Resetting on hide also turns the collect visuals back to their uncollected state and
        // ends any flight toward a transform.
        if (isActive == false)
        {
            Reinit();
        }
    }
}
