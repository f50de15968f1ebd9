/*
 * Inspector attribute that carries the enum type of a mask field and a read-only switch.
 */
using UnityEngine;

public class MaskFieldAttribute: PropertyAttribute
{
    public System.Type Type;
    public bool IsReadOnly;

    public MaskFieldAttribute(System.Type type, bool isReadOnly = false)
    {
        Type = type;
        IsReadOnly = isReadOnly;
    }
}
