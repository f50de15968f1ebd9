/*
 * Keeps the camera on _anchorTransform by handing both to VectorTools.ApplyTransform in StartNow
 * and on every UpdateCamera tick. StartWithTransition restarts the timer and saves a copy of the
 * camera in _cameraStartTransform. UpdateTransition then blends from that copy toward the anchor's
 * current state with VectorTools.LerpTransform at the timer ratio. It returns the timer's result,
 * so the base class moves on to direct application once the timer ends.
 */
using UnityEngine;

public class CameraKinematicTransform : CameraComponent
{
    [SerializeField]
    private Transform _anchorTransform;
    [SerializeField]
    private GameTimer _defaultTransitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);
    private SavedTransform _cameraStartTransform = new SavedTransform();

    protected override void UpdateCamera(float elapsedTime)
    {
        // The field is passed by ref, so the callee can work on or replace the camera reference
        // itself.
        VectorTools.ApplyTransform(ref _cameraTransform, _anchorTransform);
    }
    public override void StartWithTransition(Transform targetTransform)
    {
        _defaultTransitionTimer.Restart();
        _cameraStartTransform.CopyFrom(_cameraTransform);
    }
    public override void StartNow(Transform targetTransform)
    {
        VectorTools.ApplyTransform(ref _cameraTransform, _anchorTransform);
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        bool ended = _defaultTransitionTimer.UpdateTimer(elapsedTime);
        VectorTools.LerpTransform(ref _cameraTransform, _cameraStartTransform, _anchorTransform, _defaultTransitionTimer.GetCurrentRatio());
        return ended;
    }
}
