/*
 * Animates the field of view of the Camera on _cameraTransform toward _fieldOfView.
 * StartWithTransition restarts the timer and records the current fov, and each transition tick
 * lerps from it to the target by the timer ratio. UpdateCamera is empty, so the fov stays where
 * the transition left it.
 */
using UnityEngine;

public class CameraLerpFieldOfView : CameraComponent
{
    private Camera _camera;
    [SerializeField]
    private GameTimer _transitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);
    [SerializeField]
    private float _fieldOfView = 15f;
    private float _startFov;
    
    void Awake()
    {
        // _cameraTransform must be assigned in the inspector before Awake, or this lookup fails.
        _camera = _cameraTransform.GetComponent<Camera>();
    }

    protected override void UpdateCamera(float elapsedTime)
    {
    }

    public override void StartWithTransition(Transform targetTransform)
    {
        _transitionTimer.Restart();
        _startFov = _camera.fov;
    }

    public override void StartNow(Transform targetTransform)
    {
        _camera.fov = _fieldOfView;
    }

    public override bool UpdateTransition(float elapsedTime)
    {
        var ended = _transitionTimer.UpdateTimer(elapsedTime);
        _camera.fov = Mathf.Lerp(_startFov, _fieldOfView, _transitionTimer.GetCurrentRatio());
        return ended;
    }
}
