/*
 * Base placement marker drawn as a blue sphere gizmo; SlotInfo takes a serializable snapshot of
 * the slot's world position and rotation.
 */
using UnityEngine;

public class Slot : MonoBehaviour {

    protected virtual void OnDrawGizmos() {
        Gizmos.color = new Color(0.0f, 0.0f, 1.0f);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}

[System.Serializable]
public class SlotInfo {
    public Vector3 Position;
    public Quaternion Rotation;

    public SlotInfo(Slot slot) {
        Transform trfm = slot.transform;

        Position = trfm.position;
        Rotation = trfm.rotation;
    }
}
