/*
 * This camera component trails along a track spline near the main character. Each update it finds
 * the nearest spline position to the controlled object, asks for the position 3.0 further along
 * the path, and eases the camera's position and rotation toward that point while facing along the
 * spline. The easing rate comes from a quadratic applied to how far the ahead point moved since
 * the last update, so faster motion gives faster catch-up. StartWithTransition caches the
 * character control and seeds the last point, and transitions finish at once.
 */
using UnityEngine;
using static Tools;

public class FollowSplineFollower : CameraComponent
{
    [SerializeField]
    private Transform _target;		//-----------------------------

    [SerializeField]
    private QuadraticEquation _followSpeedEquation;

    [SerializeField]
    private ChaseBelnonoCameraManager _cameraManager;

    [SerializeField]
    private SplineType _splineToFollow = SplineType.eMainCharacter;

    /// <summary>
    /// Carries the spline type, distance and path from the nearest-position query to
    /// GetNextPosition.
    /// </summary>
    private SplineFollowerData splineFollowerData = new SplineFollowerData();

    private Vector3 _startPosition;

    private Vector3 _endPosition;
    //-----------------------------

    private Vector3 lastPositionTarget;

    private ChaseBelnonoMCControl _chaseBelnonoMCControl;

    //-----------------------------
    protected override void UpdateCamera(float elapsedTime)
    {
        if (_target == null)
        {
            return;
        }

        this.splineFollowerData.SplineType = this._splineToFollow;

        Vector3 firstPosition;
        PathComponent resultPath;

        // _chaseBelnonoMCControl is assigned only in StartWithTransition, so that method must run
        // before UpdateCamera.
        this.splineFollowerData.SplineDistance = ManagerSingleton<TrackGenerator>.Instance.GetDistanceOfNearestPosition(this.splineFollowerData,
                                                                        this._chaseBelnonoMCControl.ControlledObject.GetPosition(),
                                                                        out firstPosition,
                                                                        out resultPath);

        // The path found by the query is stored so GetNextPosition walks from that segment.
        this.splineFollowerData.SetPath(resultPath);

        Vector3 targetPosition = this.splineFollowerData.GetNextPosition(3.0f);

        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - firstPosition);

        // Example: if the ahead point moved 0.2, finalSpeed is the equation's value at 0.2. A
        // result of 5 at 60 fps gives a Lerp factor of about 0.083, closing about 8% of the gap
        // per frame.
        float finalSpeed = this._followSpeedEquation.Calculate((targetPosition - this.lastPositionTarget).magnitude);

        _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, Time.deltaTime * finalSpeed);

        _cameraTransform.position = Vector3.Lerp(_cameraTransform.position, targetPosition, Time.deltaTime * finalSpeed);

        this.lastPositionTarget = targetPosition;
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        this._chaseBelnonoMCControl = this._cameraManager.TargetControl;
        // Seeding with the camera's own position means the first update's speed is based on the
        // distance from the camera to the ahead point.
        this.lastPositionTarget = _cameraTransform.transform.position;
    }

    public override void StartNow(Transform targetTransform)
    {

    }

    public override bool UpdateTransition(float elapsedTime)
    {
        // Returning true reports the transition as already finished.
        return true;
    }
}
