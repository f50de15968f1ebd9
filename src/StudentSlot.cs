/*
 * Blue sphere slot gizmo that restores the previous Gizmos colour afterwards.
 */
using UnityEngine;

public class StudentSlot : Slot {
    protected override void OnDrawGizmos() {
        Color prevColor = Gizmos.color;
        Gizmos.color = new Color(0.0f, 0.0f, 1.0f);
        Gizmos.DrawSphere(transform.position, 0.1f);

        Gizmos.color = prevColor;
    }
}
