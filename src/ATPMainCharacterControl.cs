/*
 * State machine that owns the main character's sideways speed and its jump request. Controllers
 * add input into SpeedChange. States call ManagerChangeSpeed to apply that input and the
 * slow-down, then MoveSide to push the rigidbody to that speed. Jump requests travel as a
 * CustomMessage that the jump state consumes, and its manager is updated in LateUpdate unless the
 * game is paused.
 */
using UnityEngine;

public class ATPMainCharacterControl : StateMachine
{
    public float MaxSpeed = 6.0f;
    public float MinSpeed;

    public ATPMainCharacter ControlledObject;

    private CustomMessageManager _customMessageManager;

    private float _speedChange;
    public float SpeedChange { get { return _speedChange; } set { _speedChange = value; } }

    private float _sideSpeed;
    private bool _canSlowDown;
    public bool CanSlowDown { get { return _canSlowDown; } set { _canSlowDown = value; } }

    private CustomMessage<bool> _jump;
    public CustomMessage<bool> Jump { get { return _jump; } }

    public float SideSpeed {
        get { return _sideSpeed; }
        // Every write through this setter is clamped to MinSpeed..MaxSpeed. Awake writes the field
        // directly.
        private set { _sideSpeed = Mathf.Clamp(value, MinSpeed, MaxSpeed); }
    }

    private ATPMainCharacterState_Jump _stateJump;

    protected override void Awake()
    {
        base.Awake();

        _stateJump = GetComponent<ATPMainCharacterState_Jump>();

        _sideSpeed = MinSpeed;

        _customMessageManager = new CustomMessageManager();
        _jump = new CustomMessage<bool>(_customMessageManager);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (GameFlowManager.IsPaused())
            return;

        _customMessageManager.Update();
        ControlledObject.MainCharacterAnimator.SetFloat("Moving Speed", SideSpeed);
    }

    public override bool CheckAndExecuteTransition(int au16_TransitionID)
    {

        return false;
    }

    public override void Reset()
    {
        base.Reset();
        // Goes through the clamping setter, so the speed ends at MinSpeed if MinSpeed is above
        // zero.
        SideSpeed = 0;
        SpeedChange = 0;
        _canSlowDown = true;
    }

    /// <summary>
    /// Applies the accumulated input once, clears it, then decays the speed unless a drag is held.
    /// With fixedDeltaTime 0.02, speed 3 and change 0.5 give 3.5, then 3.47.
    /// </summary>
    public void ManagerChangeSpeed()
    {
        SideSpeed += _speedChange;
        _speedChange = 0;

        if (_canSlowDown)
        {
            SideSpeed -= 1.5f * Time.fixedDeltaTime;
        }
    }

    public void MoveSide()
    {
        float currentSpeedX = ControlledObject.CachedRigidbody.velocity.x;
        // Uses a VelocityChange of the difference, so x velocity lands exactly on _sideSpeed
        // whatever the mass. For example, a velocity of 2 and a target of 3.47 add 1.47.
        float requiredSpeedChangeX = _sideSpeed - currentSpeedX;

        ControlledObject.CachedRigidbody.AddForce(new Vector3(requiredSpeedChangeX, 0.0f, 0.0f), ForceMode.VelocityChange);
    }

    public float GetCurrentJumpHeight()
    {
        return _stateJump.GetFinalJumpHeight(SideSpeed);
    }

    public float GetCurrentJumpTime()
    {
        return _stateJump.GetFinalJumpTime(SideSpeed);
    }

    /// <summary>
    /// Jumping is allowed only from the Idle or Walk states.
    /// </summary>
    public bool CanJump()
    {
        System.Type type = GetCurrentState().GetType();
        return type == typeof(ATPMainCharacterState_Idle) ||
               type == typeof(ATPMainCharacterState_Walk);
    }
}
