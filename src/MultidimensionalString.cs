/*
 * Wraps a string array in a serializable class that can be indexed and measured like the array
 * itself; the array starts empty, so any index fails until it is assigned.
 */
using UnityEngine;
using System;

[Serializable]
public class MultidimensionalString
{
    public string[] stringArray = { };

    public string this[int index]
    {
        get { return stringArray[index]; }
        set { this.stringArray[index] = value; }
    }

    public int Length
    {
      get { return this.stringArray.Length; }
    }
    public long LongLength
    {
      get { return this.stringArray.LongLength; }
    }
}
