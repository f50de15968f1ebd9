/*
 * Pins the camera's position to _anchorTransform and leaves its rotation alone.
 * StartWithTransition restarts the one-second timer and saves the camera's current transform. Each
 * transition tick then lerps from the saved position to the anchor's current position by the timer
 * ratio. After the timer ends, UpdateCamera copies the anchor position every tick.
 */
using UnityEngine;

public class CameraKinematicMove : CameraComponent
{
    [SerializeField]
    private Transform _anchorTransform;
    [SerializeField]
    private GameTimer _defaultTransitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);
    private SavedTransform _cameraStartTransform = new SavedTransform();

    protected override void UpdateCamera(float elapsedTime)
    {
        _cameraTransform.position = _anchorTransform.position;
    }
    public override void StartWithTransition(Transform targetTransform)
    {
        _defaultTransitionTimer.Restart();
        _cameraStartTransform.CopyFrom(_cameraTransform);
    }
    public override void StartNow(Transform targetTransform)
    {
        _cameraTransform.position = _anchorTransform.position;
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        bool ended = _defaultTransitionTimer.UpdateTimer(elapsedTime);
        // The end point is read fresh each tick, so an anchor that moves during the transition is
        // still reached when the ratio hits 1.
        _cameraTransform.position = Vector3.Lerp(_cameraStartTransform.Position, _anchorTransform.position, _defaultTransitionTimer.GetCurrentRatio());
        return ended;
    }
}
