/*
 * A slot that marks where an obstacle goes and carries an obstacle-type bitmask edited as a mask
 * field; ObstacleSlotInfo copies its pose and mask into serializable data.
 */
using UnityEngine;

public class ObstacleSlot : Slot {
    [MaskFieldAttribute(typeof(Obstacle.ObstacleTypeMask))]
    public int ObstacleMask;

    protected override void OnDrawGizmos() {
        Gizmos.color = new Color(1.0f, 0.5f, 0.0f);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}

[System.Serializable]
public class ObstacleSlotInfo : SlotInfo {
    public int ObstacleMask;
    public ObstacleSlotInfo(ObstacleSlot slot)
        : base(slot) {
        ObstacleMask = slot.ObstacleMask;
    }
}
