/*
 * Draws a gizmo marker at this object's position in the Scene view. When the object is selected,
 * it also draws the marker a second time in the selected colour.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    [SerializeField]
    private Color mo_Color = Color.red;
    [SerializeField]
    private Color mo_ColorSelected = Color.green;

    void OnDrawGizmos()
    {
        DebugTools.DrawMarkerAtPosition(transform.position, mo_Color);
    }

    void OnDrawGizmosSelected()
    {
        DebugTools.DrawMarkerAtPosition(transform.position, mo_ColorSelected);
    }
}
