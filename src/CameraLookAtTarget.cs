/*
 * Keeps the camera aimed at _target by stepping each Euler axis toward the look rotation, with a
 * speed that grows quadratically with the angle left. GetRotationTarget builds that stepped
 * rotation from the camera's current orientation. UpdateCamera applies it directly, while
 * UpdateTransition blends toward it by the transition timer ratio, so early in a transition only
 * part of each step is applied. StartWithTransition restarts the timer and adopts the passed
 * transform only when no target is set.
 */
using System;
using UnityEngine;

public class CameraLookAtTarget : CameraComponent
{
    [SerializeField]
    private Transform _target;

    [SerializeField]
    private float _followAngularSpeed_Constant = 0f;
    [SerializeField]
    private float _followAngularSpeed_Quadratic = 0.5f;
    [SerializeField]
    private float _followAngularSpeed_Linear = 0.75f;

    [SerializeField]
    private GameTimer _transitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);

    /// <summary>
    /// Requires _target to be set. Returns one per-axis step toward facing the target, not the
    /// final facing: elapsedTime times the same quadratic speed formula as the follow components.
    /// </summary>
    public Quaternion GetRotationTarget(float elapsedTime)
    {
        // The look direction is taken from the camera's current position, so it follows both the
        // target and the camera as they move.
        var targetRotation = Quaternion.LookRotation(_target.position - _cameraTransform.position);
        var oldRotation = _cameraTransform.rotation.eulerAngles;

        float diffX = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.x, targetRotation.eulerAngles.x));
        // With defaults 0.5, 0.75, 0 and 20 degrees left, the speed is 215. With 2 degrees left
        // it is 3.5.
        float stepX = (_followAngularSpeed_Quadratic * diffX * diffX + _followAngularSpeed_Linear * diffX + _followAngularSpeed_Constant) * elapsedTime;
        oldRotation.x = Tools.MoveToTargetAngle(oldRotation.x, targetRotation.eulerAngles.x, stepX);

        float diffY = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.y, targetRotation.eulerAngles.y));
        float stepY = (_followAngularSpeed_Quadratic * diffY * diffY + _followAngularSpeed_Linear * diffY + _followAngularSpeed_Constant) * elapsedTime;
        oldRotation.y = Tools.MoveToTargetAngle(oldRotation.y, targetRotation.eulerAngles.y, stepY);

        float diffZ = Mathf.Abs(VectorTools.GetAngleBetween(oldRotation.z, targetRotation.eulerAngles.z));
        float stepZ = (_followAngularSpeed_Quadratic * diffZ * diffZ + _followAngularSpeed_Linear * diffZ + _followAngularSpeed_Constant) * elapsedTime;
        oldRotation.z = Tools.MoveToTargetAngle(oldRotation.z, targetRotation.eulerAngles.z, stepZ);

		return Quaternion.Euler(oldRotation);
    }

    protected override void UpdateCamera(float elapsedTime)
    {
        // With no target there is no look direction, so the camera keeps its rotation.
        if (_target == null)
            return;
        _cameraTransform.rotation = GetRotationTarget(elapsedTime);
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        if (_target == null)
            _target = targetTransform;
        _transitionTimer.Restart();
    }

    public override void StartNow(Transform targetTransform)
    {
        throw new NotImplementedException();
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        bool ended = _transitionTimer.UpdateTimer(elapsedTime);
		// The start is the rotation from the previous tick and the end is one fresh step ahead of
		// it. At a ratio of 0.25 roughly a quarter of that step is taken, and at ratio 1 the whole
		// step, matching UpdateCamera.
		_cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, GetRotationTarget(elapsedTime), _transitionTimer.GetCurrentRatio());
        return ended;
    }
}
