/*
 * Camera lerp that aims at an assigned interest point instead of the rotation it is given. Outside
 * a transition the target rotation is a pure look-at from the camera to the point. During a
 * transition, a curve driven by the base transition timer's ratio blends from the supplied
 * rotation to that look-at.
 */
using UnityEngine;

public class CA_LerpCameraWithInterestPoint : CA_LerpCamera
{
    [SerializeField]
    private Transform _interestPoint;

    [SerializeField]
    private AnimationCurve _transitionInterestCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));

    /// <summary>
    /// Both rotation methods read the interest point's position, so if the field was not set in the
    /// inspector, this must run before them.
    /// </summary>
    public void Init(Transform interestPoint)
    {
        _interestPoint = interestPoint;
    }

    protected override Quaternion GetTargetRotation(Quaternion targetCameraRotation)
    {
        Vector3 lookAtTarget = _interestPoint.position;

        // This points the camera's forward from its current position toward the interest point;
        // targetCameraRotation is not used on this path.
        Quaternion rotation = Quaternion.LookRotation ( lookAtTarget - _cameraTransform.position );

        if (_isLocalLerp)
        {
            Debug.Log("USING UNTESTED TRANSITION CODE!!!\n");
            rotation = QuaternionTools.QuaternionFromMatrix(_cameraTransform.worldToLocalMatrix) * rotation;
        }

        return rotation;
    }

    protected override Quaternion GetTargetRotationInTransition(Quaternion targetCameraRotation)
    {
        Vector3 lookAtTarget = _interestPoint.position;

        Quaternion rotation = Quaternion.LookRotation(lookAtTarget - _cameraTransform.position);

        float interestWeight = _transitionInterestCurve.Evaluate(_defaultTransitionTimer.GetCurrentRatio());

        // Example: at timer ratio 0.5 the default curve evaluates to 0.5, giving the rotation
        // halfway between the supplied one and the look-at.
        rotation = Quaternion.Lerp(targetCameraRotation, rotation, interestWeight);

        return rotation;
    }
}
