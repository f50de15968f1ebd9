/*
 * A Unity property attribute that carries only a read-only flag, which defaults to false.
 */
using UnityEngine;

public class SplineNodeListAttribute : PropertyAttribute
{
    public bool IsReadOnly;

    public SplineNodeListAttribute(bool isReadOnly = false)
    {
        IsReadOnly = isReadOnly;
    }
}
