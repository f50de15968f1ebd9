/*
 * Turns the camera to face _target. During a transition it lerps from the rotation saved at start
 * toward a look rotation recomputed each tick from current positions. With no target, it lerps
 * toward the fixed rotation given to Init instead. Afterwards UpdateCamera eases toward facing the
 * target, so the camera trails a moving target rather than snapping to it.
 */
using UnityEngine;

public class CameraLookAt : CameraComponent
{
    [SerializeField]
    private Transform _target;

    [SerializeField]
    private GameTimer _transitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);

    private Quaternion _startTransitionRotation;
    private Quaternion _endTransitionRotation;

    /// <summary>
    /// Used as elapsedTime times 5 in the lerp; at 60 ticks per second that is 5/60, so each tick
    /// blends about 8% of the way to the look rotation.
    /// </summary>
    float _speedForMobileTarget = 5f;


    public void Init(Transform targetFollow, Quaternion targetRotation)
    {
        _target = targetFollow;
        _startTransitionRotation = _cameraTransform.rotation;
        _endTransitionRotation = targetRotation;
    }

    protected override void UpdateCamera(float elapsedTime)
    {
        if (_target)
        {
            var targetRotation = Quaternion.LookRotation(_target.position - _cameraTransform.position);
            _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, elapsedTime * _speedForMobileTarget);
        }
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        // A target already set by Init or the inspector wins, and targetTransform only fills an
        // empty slot.
        if (_target == null)
            _target = targetTransform;
        _transitionTimer.Restart();
        _startTransitionRotation = _cameraTransform.rotation;
    }

    public override void StartNow(Transform targetTransform)
    {
        _startTransitionRotation = _cameraTransform.rotation;
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        var ended = _transitionTimer.UpdateTimer(elapsedTime);
        if (_target)
        {
            var targetRotation = Quaternion.LookRotation(_target.position - _cameraTransform.position);
            _cameraTransform.rotation = Quaternion.Lerp(_startTransitionRotation, targetRotation, _transitionTimer.GetCurrentRatio());
        }
        else
            _cameraTransform.rotation = Quaternion.Lerp(_startTransitionRotation, _endTransitionRotation, _transitionTimer.GetCurrentRatio());
        return ended;
    }
}
