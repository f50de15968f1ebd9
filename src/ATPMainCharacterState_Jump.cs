/*
 * Jump state. It replays JumpCurve scaled to a height and a duration that grow with the sideways
 * speed captured on entry. Each physics step it adds the vertical velocity change that makes the
 * rigidbody follow the curve, plus a term that cancels gravity, and it keeps the sideways steering
 * active. A collision with a surface that faces upward records the next state, and Execute applies
 * that state outside the physics callback.
 */
using UnityEngine;

public class ATPMainCharacterState_Jump : State
{
    public float BaseJumpHeight = 3.0f;
    public float BaseJumpTime = 1.0f;
    /// <summary>
    /// The scale factor is 1 + speed·0.2, so a speed of 5 doubles both height and time (6 and 2
    /// with the defaults).
    /// </summary>
    public float JumpSpeedFactor = 0.2f;

    public AnimationCurve JumpCurve;
    private ATPMainCharacterControl _control;
    private ATPMainCharacter _controlledObject;

    private ATPMainCharacterState_Caught _stateCaught;

    /// <summary>
    /// Set by OnCollisionEnter and consumed in Execute.
    /// </summary>
    private System.Type _nextState;
    private float _timeElpased;
    /// <summary>
    /// Vertical velocity already added to follow the curve. Each step adds only the difference.
    /// </summary>
    private float _localSpeed;

    /// <summary>
    /// Fixed at entry, so the jump's size does not change while steering alters SideSpeed in the
    /// air.
    /// </summary>
    private float _characterSpeed;

    public void Start()
    {
        _control = GetComponent<ATPMainCharacterControl>();
        _controlledObject = _control.ControlledObject;

        _stateCaught = GetComponent<ATPMainCharacterState_Caught>();

        // The handler is registered once and runs on every collision, not only during a jump.
        _controlledObject.OnPhysicCollisionEnter += this.OnCollisionEnter;
    }

    public override bool In()
    {
        // Clears any landing recorded while not jumping, so the new jump does not end at once.
        _nextState = null;
        _timeElpased = 0;
        _localSpeed = 0;

        _characterSpeed = _control.SideSpeed;

        _control.ControlledObject.MainCharacterAnimator.SetBool("Jump", true);

        return false;
    }

    public override bool Execute()
    {
        if (_stateCaught.TransitionToCaught()) return true;

        if (_nextState != null)
        {
            GetSM().ChangeState(_nextState);
            _nextState = null;
        }
        return true;
    }

    public override void FixedExecute()
    {
        float currentJumpHeight = GetFinalJumpHeight(_characterSpeed);
        float currentJumpTime = GetFinalJumpTime(_characterSpeed);

        float jumpElapseRatioBegin = _timeElpased / currentJumpTime;
        float jumpElapseRatioEnd = (_timeElpased + Time.fixedDeltaTime) / currentJumpTime;
        // Clamps to the curve's end and shifts the start back by the same amount, so the interval
        // stays one step wide. For example, time 1, elapsed 0.99 and dt 0.02 give 0.97 to 1. Later
        // steps keep sampling that final slice.
        if (jumpElapseRatioEnd > 1)
        {
            jumpElapseRatioBegin -= (jumpElapseRatioEnd - 1);
            jumpElapseRatioEnd = 1;
        }

        float startHeight = JumpCurve.Evaluate(jumpElapseRatioBegin) * currentJumpHeight;
        float endHeight = JumpCurve.Evaluate(jumpElapseRatioEnd) * currentJumpHeight;

        // The desired velocity over the step, minus what has already been added. For example,
        // heights 1.00 to 1.06 over 0.02 s give 3 m/s; with _localSpeed at 2.5 the change is 0.5.
        float speedChangeY = (endHeight - startHeight) / Time.fixedDeltaTime - _localSpeed;

        _localSpeed += speedChangeY;
        // Tracked before gravity compensation, so _localSpeed holds the curve's share only. With
        // gravity -9.81 the 0.5 becomes 0.6962.
        speedChangeY -= Physics.gravity.y * Time.fixedDeltaTime;

        _control.ControlledObject.CachedRigidbody.AddForce(new Vector3(0, speedChangeY, 0), ForceMode.VelocityChange);

        _timeElpased += Time.fixedDeltaTime;

        // The character can still steer while in the air.
        _control.ManagerChangeSpeed();
        _control.MoveSide();
    }

    public override void Out()
    {
        _control.ControlledObject.MainCharacterAnimator.SetBool("Jump", false);
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Only contacts whose normal is within about 63° of straight up count as a landing.
        if (collision.contacts[0].normal.y > 0.45f)
        {
            // A negative or zero speed lands in Idle.
            if (_control.SideSpeed > 0)
                _nextState = typeof(ATPMainCharacterState_Walk);
            else
                _nextState = typeof(ATPMainCharacterState_Idle);

            if (_controlledObject.GameManager.ObjectIsFloorCollider(collision.gameObject))
            {
                // The volume is relative speed over 3, capped at 1, then scaled by 0.15. For
                // example, 1.5 gives 0.075; 3 or more gives 0.15.
                float sound = System.Math.Min(1, collision.relativeVelocity.magnitude / 3f);
                sound *= 0.15f;

                _controlledObject.GameManager.SoundEvent(_control.ControlledObject, sound);
            }
        }
    }

    public bool TransitionToJump()
    {
        if (_control.Jump.Has())
        {
             // Consumes the message so one request gives one jump.
             _control.Jump.ClearMessage();
             GetSM().ChangeState(this);
             return true;
        }

        return false;
    }

    public float GetJumpSpeedFactor(float characterSpeed)
    {
        return 1.0f + characterSpeed * JumpSpeedFactor;
    }

    public float GetFinalJumpHeight(float characterSpeed)
    {
        return BaseJumpHeight * GetJumpSpeedFactor(characterSpeed);
    }

    public float GetFinalJumpTime(float characterSpeed)
    {
        return BaseJumpTime * GetJumpSpeedFactor(characterSpeed);
    }
}
