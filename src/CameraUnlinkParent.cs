/*
 * Detaches the camera from its parent while this component is enabled. On disable it reattaches
 * the camera only if the camera still exists and the saved parent is active in the hierarchy. It
 * moves nothing, and its transitions finish at once.
 */
using UnityEngine;

public class CameraUnlinkParent : CameraComponent
{
    private Transform _parentCamera;

    private void OnEnable()
    {
        _parentCamera = _cameraTransform.parent;
        _cameraTransform.parent = null;
    }
    private void OnDisable()
    {
        if (_cameraTransform && _parentCamera.gameObject.activeInHierarchy)
        {
            _cameraTransform.parent = _parentCamera;
        }
    }

    protected override void UpdateCamera(float elapsedTime)
    { }

    public override void StartWithTransition(Transform targetTransform)
    { }

    public override void StartNow(Transform targetTransform)
    { }

    public override bool UpdateTransition(float elapsedTime)
    {
        return true;
    }
}
