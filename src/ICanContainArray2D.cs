/*
 * Contract to get an array by index and to set one, typed by ArrayT.
 */
using UnityEngine;

public interface ICanContainArray2D<ArrayT>
{
    ArrayT GetSerializableArray2D( int aIndex );
    void SetSerializableArray2D( ArrayT aArray );
}
