/*
 * Groups a list of CameraComponents and drives them together. Starting with a transition marks
 * each component unfinished, and starting now marks each one finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BaseCamera : MonoBehaviour
{
    [SerializeField]
    private List<CameraComponent> _cameraComponents = new List<CameraComponent>();

    public string CameraName;
    public bool IsNextCamera;
    public bool IsForceNextCamera;
    public BaseCamera NextCamera;

    private Transform _cameraTransform;

    public void StartWithTransition(Transform targetTransform = null)
    {
        foreach(CameraComponent cameraComponent in _cameraComponents)
        {
            cameraComponent.SetTransitionFinished(false);
            cameraComponent.StartWithTransition(targetTransform);
        }
    }

    public void StartNow(Transform targetTransform = null)
    {
        foreach (CameraComponent cameraComponent in _cameraComponents)
        {
            cameraComponent.SetTransitionFinished(true);
            cameraComponent.StartNow(targetTransform);
        }
    }

    public void DisableComponent()
    {
        foreach (CameraComponent cameraComponent in _cameraComponents)
        {
            // Only switches the components off. Nothing in this class turns them back on.
            cameraComponent.enabled = false;
        }
    }

    public bool IsTransitionFinished()
    {
        // True only when no component is unfinished, which includes an empty list.
        return !_cameraComponents.Exists(p => !p.IsTransitionFinished);
    }
}
