/*
 * Base zone marker drawn as a translucent blue cube sized by its transform; ZoneInfo, built from
 * an ObstacleZone, stores world position, rotation and local scale.
 */
using UnityEngine;

public class Zone : MonoBehaviour {

    protected virtual void OnDrawGizmos() {
        Gizmos.color = new Color(0.0f, 0.0f, 1.0f, 0.5f);
        // The matrix makes the unit cube take on the transform's position, rotation and scale.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
}

[System.Serializable]
public class ZoneInfo {
    public Vector3      Position;
    public Quaternion   Rotation;
    public Vector3      Scale;

    public ZoneInfo(ObstacleZone zone) {
        Transform trfm = zone.transform;

        Position = trfm.position;
        Rotation = trfm.rotation;
        Scale = trfm.localScale;
    }
}
