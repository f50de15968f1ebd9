/*
 * Aims the camera at the midpoint between _target and _interestPoint, and both must be set before
 * any update runs. The transition lerps from the rotation saved in StartWithTransition toward the
 * look at the current midpoint by the timer ratio. Afterwards UpdateCamera eases toward that look
 * at elapsedTime times _speedForMobileTarget per tick.
 */
using UnityEngine;

public class CameraLookBetween : CameraComponent
{
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private Transform _interestPoint;

    [SerializeField]
    private GameTimer _transitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);

    private Quaternion _startTransitionRotation;
    private Quaternion _endTransitionRotation;

    [SerializeField]
    private float _speedForMobileTarget = 2f;


    public void Init(Transform interestPoint)
    {
        _interestPoint = interestPoint;
    }

    protected override void UpdateCamera(float elapsedTime)
    {
        // For example, a target at (0,0,0) and an interest point at (4,0,2) give an aim point of
        // (2,0,1).
        var targetPosition = (_interestPoint.position + _target.position) / 2f;
        var targetRotation = Quaternion.LookRotation(targetPosition - _cameraTransform.position);
        _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, elapsedTime * _speedForMobileTarget);
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        // An existing target is kept, and targetTransform only fills an empty slot.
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
        var targetPosition = (_interestPoint.position + _target.position) / 2f;
        var targetRotation = Quaternion.LookRotation(targetPosition - _cameraTransform.position);
        _cameraTransform.rotation = Quaternion.Lerp(_startTransitionRotation, targetRotation, _transitionTimer.GetCurrentRatio());
        return ended;
    }
}
