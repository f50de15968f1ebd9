/*
 * A value-type wrapper around a Vector3 array that reads, writes and enumerates the points and
 * converts implicitly to and from the array. The array is shared, not copied: copies of the struct
 * and arrays converted either way all see the same points. Writing through the indexer therefore
 * changes them for every holder.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public struct Polygon : IEnumerable, IEnumerable<Vector3>
{
    private Vector3[] points;

    public Vector3[] Points
    {
        get
        {
            return points;
        }
        set
        {
            points = value;
        }
    }

    public int Length
    {
        get
        {
            return points.Length;
        }
    }

    public Vector3 this[int index]
    {
        get
        {
            return points[index];
        }
        set
        {
            points[index] = value;
        }
    }

    public Polygon(Vector3[] points)
    {
        this.points = points;
    }

    IEnumerator<Vector3> IEnumerable<Vector3>.GetEnumerator()
    {
        return ((IEnumerable<Vector3>)points).GetEnumerator();
    }

    public IEnumerator GetEnumerator()
    {
        return points.GetEnumerator();
    }

    public static implicit operator Vector3[](Polygon polygon)
    {
        return polygon.points;
    }

    public static implicit operator Polygon(Vector3[] points)
    {
        return new Polygon(points);
    }
}
