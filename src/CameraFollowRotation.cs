/*
 * Turns the shared camera toward the serialized target's rotation, one Euler axis at a time. For
 * X, Y and Z in turn, it measures the unsigned gap to the target angle and scales the speed from
 * _followSpeedParameter by elapsedTime. It then passes that step to Tools.MoveToTargetAngle and
 * writes the three angles back as one quaternion. UpdateTransition returns true at once, so the
 * base class goes straight to UpdateCamera.
 */
using System;
using UnityEngine;

public class CameraFollowRotation : CameraComponent
{
    /// <summary>
    /// Stays null unless set in the inspector; StartWithTransition ignores its argument, and with
    /// no target UpdateCamera leaves the camera untouched.
    /// </summary>
    [SerializeField] private Transform _target;

    [SerializeField]
    private SpeedParameterInfo _followSpeedParameter = new SpeedParameterInfo(0.5f, 0.75f, 0f);

    protected override void UpdateCamera(float elapsedTime)
    {
        if (_target == null)
            return;

        // Each axis changes only its own component of oldRotation, so updating X first does not
        // alter the gaps measured for Y and Z.
        var oldRotation = _cameraTransform.rotation.eulerAngles;

        // The step handed to MoveToTargetAngle is elapsedTime times a speed that grows with the
        // angle left: quadratic*d*d + linear*d + constant. With defaults 0.5, 0.75, 0 and 10
        // degrees left that is 57.5; with 1 degree left it is 1.25. Large gaps close fast and
        // small ones ease in.
        float diffX = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.x, _target.rotation.eulerAngles.x));
        float stepX = (_followSpeedParameter.SpeedQuadratic * diffX * diffX + _followSpeedParameter.SpeedLinear * diffX + _followSpeedParameter.SpeedConstant) * elapsedTime;
        oldRotation.x = Tools.MoveToTargetAngle(oldRotation.x, _target.rotation.eulerAngles.x, stepX);

        float diffY = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.y, _target.rotation.eulerAngles.y));
        float stepY = (_followSpeedParameter.SpeedQuadratic * diffY * diffY + _followSpeedParameter.SpeedLinear * diffY + _followSpeedParameter.SpeedConstant) * elapsedTime;
        oldRotation.y = Tools.MoveToTargetAngle(oldRotation.y, _target.rotation.eulerAngles.y, stepY);

        float diffZ = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.z, _target.rotation.eulerAngles.z));
        float stepZ = (_followSpeedParameter.SpeedQuadratic * diffZ * diffZ + _followSpeedParameter.SpeedLinear * diffZ + _followSpeedParameter.SpeedConstant) * elapsedTime;
        oldRotation.z = Tools.MoveToTargetAngle(oldRotation.z, _target.rotation.eulerAngles.z, stepZ);
        _cameraTransform.rotation = Quaternion.Euler(oldRotation);
    }

    public override void StartWithTransition(Transform targetTransform) { }

    public override void StartNow(Transform targetTransform) { throw new NotImplementedException(); }

    public override bool UpdateTransition(float elapsedTime) { return true; }
}
