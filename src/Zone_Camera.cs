/*
 * Holds inspector-set offset, field of view, transition time and boundaries, which Sellaria_Camera
 * eases toward.
 */
using UnityEngine;

/// <summary>
/// Data for one camera zone, read by Sellaria_Camera.StartTransition.
/// </summary>
public class Zone_Camera : Sellaria_GameObject {

    public Vector3 mv3_CameraOffset;
    public float mf_FOV;
    /// <summary>
    /// Seconds, since the camera advances its chrono by Time.deltaTime.
    /// </summary>
    public float mf_TransitionTime = 1.0f;

    public Sellaria_Camera.CameraBoundaries mo_CameraBoundaries;

    public Vector3 GetOffset() {return mv3_CameraOffset;}
    public float GetFOV() {return mf_FOV;}
    public float GetTransitionTime() {return mf_TransitionTime;}
    public Sellaria_Camera.CameraBoundaries GetCameraBoundaries() { return mo_CameraBoundaries; }
}
