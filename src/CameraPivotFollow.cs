/*
 * Follows _targetPositionTransform along the main-character spline. Follow projects the offset
 * target onto the spline through TrackGenerator, uses the spline's local direction as the desired
 * facing and snaps X and Z to the projection unless offset following is on. On locked axes it
 * keeps the camera's own values. The camera then steps toward that point, stopping once within
 * _followDistance, and turns toward the spline direction. A transition also blends the speed
 * parameters from their values at start to _speedParameterInfo.
 */
using UnityEngine;

public class CameraPivotFollow : CameraComponent
{
    [SerializeField]
    private Transform _targetPositionTransform;
    [SerializeField]
    private float _followDistance;
    [SerializeField]
    private SpeedParameterComponent _speedParameterCamera;
    [SerializeField]
    private bool _initialFollowX = true;
    [SerializeField]
    private bool _initialFollowY = true;
    [SerializeField]
    private bool _initialFollowZ = true;
    [SerializeField]
    private bool _isOnlyPosition;
    [SerializeField]
    private Vector3 _offset = Vector3.zero;
    [SerializeField]
    private bool _isOffsetSplineFollowing;

    [SerializeField]
    private SpeedParameterInfo _speedParameterInfo = new SpeedParameterInfo(2, 3, 5);

    public enum CameraState
    {
        FollowTarget,
        Transition
    }

    private SpeedParameterInfo _speedParameterStartTransition = new SpeedParameterInfo();

    [SerializeField]
    private GameTimer _timerTransition = new GameTimer(duration: 1f, initialTimeAtMax: true);

    Vector3 startPos;

    [SerializeField]
    private float _rotationSpeed = 10f;

    private PathComponent _lastBlock = null;


    protected virtual void Awake()
    {
        if (_speedParameterCamera == null)
            _speedParameterCamera = _cameraTransform.GetComponent<SpeedParameterComponent>();
    }

    public bool UpdateTransitionInternal(float elapsedTime, Vector3 targetPosition, float distanceToTarget, Vector3 vectorToTargetPosition, Quaternion targetRotation)
    {
        // When the timer ends, the final speeds are copied and nothing moves; the base class then
        // runs UpdateCamera on the same tick.
        if (_timerTransition.UpdateTimer(elapsedTime))
        {
            _speedParameterCamera.Info.CopyFrom(_speedParameterInfo);
            return true;
        }
        else
        {
            _speedParameterCamera.Info.LerpSpeed(_speedParameterStartTransition, _speedParameterInfo, _timerTransition.GetCurrentRatio());
            Vector3 nextPosition = Vector3.zero;
            // For example, 10 units away with _followDistance 4 leaves 6 to cover, and the step is
            // min(6, speed*elapsedTime), so one tick never brings the camera closer than 4.
            if (distanceToTarget > _followDistance)
            {
                distanceToTarget -= _followDistance;
                nextPosition = vectorToTargetPosition.normalized * Mathf.Min(distanceToTarget, _speedParameterCamera.ComputeSpeed(distanceToTarget) * elapsedTime);
            }
            _cameraTransform.position = _cameraTransform.position + nextPosition;
            _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, elapsedTime * _rotationSpeed);
            return false;
        }
    }

    private bool Follow(bool isTransition, float elapsedTime)
    {
        Vector3 targetPosition = _targetPositionTransform.position + _offset;

        Vector3 endPos;
        // startPos is a field, so a projection persists between ticks, and _lastBlock is passed by
        // ref so the next call starts from the block found here.
        ManagerSingleton<TrackGenerator>.Instance.GetProjectedSplinePositionsAllTracks(SplineType.eMainCharacter, targetPosition, 0.1f, out startPos, out endPos, ref _lastBlock);
        var targetRotation = Quaternion.LookRotation(endPos - startPos);

        // A squared gap over 20, about 4.47 units, counts as a broken projection, and the offset
        // target itself is used as the start point.
        if ((startPos - targetPosition).sqrMagnitude > 20f)
        {
            startPos = targetPosition;
            Debug.LogWarning("Discontinuities in Projection on Spline - Please report to Ixmelix.");

        }

        // Y stays from the offset target, so only the horizontal position follows the spline.
        if (!_isOffsetSplineFollowing)
        {
            targetPosition.x = startPos.x;
            targetPosition.z = startPos.z;
        }

        targetPosition = UpdateForLockAxis(targetPosition);

        Vector3 vectorToTargetPosition = targetPosition - _cameraTransform.position;
        var distanceToTarget = vectorToTargetPosition.magnitude;



        // Follow returns true only when the transition timer has ended, and plain following
        // returns false.
        if (isTransition)
        {
            if (!UpdateTransitionInternal(elapsedTime, targetPosition, distanceToTarget, vectorToTargetPosition, targetRotation))
                return false;
            return true;
        }
        else
        {
            Vector3 nextPosition = Vector3.zero;
            if (distanceToTarget > _followDistance)
            {
                distanceToTarget -= _followDistance;
                nextPosition = vectorToTargetPosition.normalized * Mathf.Min(distanceToTarget, _speedParameterCamera.ComputeSpeed(distanceToTarget) * elapsedTime);
            }
            _cameraTransform.position = _cameraTransform.position + nextPosition;

            // Only plain following honours _isOnlyPosition; the transition path always rotates.
            if (!_isOnlyPosition)
            {
                _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, elapsedTime * _rotationSpeed);
            }
        }
        return false;
    }

    public Vector3 UpdateForLockAxis(Vector3 targetPosition)
    {
        if (!_initialFollowX)
            targetPosition.x = _cameraTransform.position.x;
        if (!_initialFollowY)
            targetPosition.y = _cameraTransform.position.y;
        if (!_initialFollowZ)
            targetPosition.z = _cameraTransform.position.z;
        return targetPosition;
    }

    protected override void UpdateCamera(float elapsedTime)
    {
        if (_targetPositionTransform == null)
            return;
        Follow(false, elapsedTime);
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        _timerTransition.Restart();
        // The current speeds are saved as the blend start before the transition begins changing
        // them.
        _speedParameterStartTransition.CopyFrom(_speedParameterCamera.Info);
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        return Follow(true, elapsedTime);
    }

    public override void StartNow(Transform targetTransform)
    {
        // Snaps to the offset target directly, with no spline projection and no follow distance.
        _cameraTransform.position = _targetPositionTransform.position + _offset;
        if (!_isOnlyPosition)
        {
            _cameraTransform.rotation = _targetPositionTransform.rotation;
        }
    }
}
