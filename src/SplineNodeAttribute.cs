/*
 * A Unity property attribute that carries a selection index and a read-only flag for the field it
 * marks.
 */
using UnityEngine;

public class SplineNodeAttribute : PropertyAttribute {
    public int SelectionIndex;
    public bool IsReadOnly;
    public SplineNodeAttribute(int selectionIndex, bool isReadOnly = false)
    {
        IsReadOnly = isReadOnly;
        SelectionIndex = selectionIndex;
    }
}
