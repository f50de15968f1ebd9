/*
 * An obstacle zone with an obstacle-type bitmask, drawn as a half-transparent yellow cube that
 * follows its transform; ObstacleZoneInfo copies its pose, scale and mask.
 */
using UnityEngine;

public class ObstacleZone : Zone {
    [MaskFieldAttribute(typeof(Obstacle.ObstacleTypeMask))]
    public int ObstacleMask;

    protected override void OnDrawGizmos() {
        Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
}

[System.Serializable]
public class ObstacleZoneInfo : ZoneInfo {
    public int ObstacleMask;
    public ObstacleZoneInfo(ObstacleZone zone) : base(zone) {
        ObstacleMask = zone.ObstacleMask;
    }
}
