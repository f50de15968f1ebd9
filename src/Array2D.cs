/*
 * Stores a resizable two-dimensional grid of T in one flat serialized array that Unity can save,
 * with optional lists of row and column titles. Cell (i, j) sits at flat index i + j * sizeI, so i
 * varies fastest. The indexer reads and writes with that rule, and UpdateArray rebuilds the array
 * with it, keeping the cells that fit in both sizes. The empty subclasses fix T to concrete types
 * such as float, string and GameObject, and the example MonoBehaviour exposes one float grid
 * through ICanContainArray2D.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Array2D<T>
{
	[SerializeField] int sizeI;
	[SerializeField] int sizeJ;
	[SerializeField] T[] mArray;
	public List<string> mto_HorizontalTitle = new List<string>();
	public List<string> mto_VerticalTitle = new List<string>();

	/// <summary>
	/// Private and not marked SerializeField, so Unity does not save it, and every newly
	/// constructed or deserialized instance starts as true.
	/// </summary>
	bool mb_IsEditableSize = true;

	public Array2D()
	{
	}

	/// <summary>
	/// Allocates a fresh i * j array and copies only the cells inside both the old and the new
	/// bounds; all other cells get default(T). Resizing from 3x2 to 2x4 copies the four cells with
	/// i &lt; 2 and j &lt; 2. On a new instance both sizes are zero, so the loops never touch the
	/// still-null old array.
	/// </summary>
	public void UpdateArray(int i, int j)
	{
		T[] newArray = new T[i * j];
		for (int newI = 0; newI < sizeI && newI < i; ++newI)
		{
			for (int newJ = 0; newJ < sizeJ && newJ < j; ++newJ)
			{
				newArray[newI + newJ * i] = mArray[newI + newJ * sizeI];
			}
		}
		sizeI = i;
		sizeJ = j;
		mArray = newArray;
		return;
	}

	public int GetSizeI()
	{
		return sizeI;
	}

	public int GetSizeJ()
	{
		return sizeJ;
	}

	/// <summary>
	/// Only the upper bounds are checked; an index past them is logged and then raises
	/// IndexOutOfRangeException. With sizeI 3, cell (1, 2) uses flat slot 1 + 2 * 3 = 7.
	/// </summary>
	public T this[int i, int j]
	{
		get
		{
			if (i >= GetSizeI() || j >= GetSizeJ())
			{
				Debug.LogError("DimArray - Invalid Value i_" + i + ", j_" + j);
				throw new System.IndexOutOfRangeException();
			}
			return mArray[i + j * GetSizeI()];
		}
		set
		{
			if (i >= GetSizeI() || j >= GetSizeJ())
			{
				Debug.LogError("DimArray - Invalid Value i_" + i + ", j_" + j);
				throw new System.IndexOutOfRangeException();
			}
			mArray[i + j * GetSizeI()] = value;
		}
	}

	public void ClearTitle()	{	mto_HorizontalTitle.Clear();	mto_VerticalTitle.Clear();	}
	public void AddVerticalTitle(string title)	{	mto_HorizontalTitle.Add(title);	}
	public void AddHorizontalTitle(string title)	{	mto_VerticalTitle.Add(title);	}

	public string GetHorizontalTitle(int index)	{	return mto_HorizontalTitle[index];	}
	public string GetVerticalTitle(int index)	{	return mto_VerticalTitle[index];	}
	public bool HasHorizontalTitle(int index)	{	return index < mto_HorizontalTitle.Count;	}
	public bool HasVerticalTitle(int index)	{	return index < mto_VerticalTitle.Count;	}

	public bool IsEditableSize
	{
		get { return mb_IsEditableSize; }
		set { mb_IsEditableSize = value; }
	}
}

[Serializable]public class Array2DFloat: Array2D<float>
{
	public Array2DFloat()
	{
	}
}

[Serializable]public class Array2DInt: Array2D<int>
{
	public Array2DInt()
	{
	}
}

[Serializable]public class Array2DString: Array2D<string>
{
	public Array2DString()
	{
	}
}

[Serializable]public class Array2DObject: Array2D<object>
{
	public Array2DObject()
	{
	}
}

[Serializable]public class Array2DChar: Array2D<char>
{
	public Array2DChar()
	{
	}
}

[Serializable]public class Array2DGameObject: Array2D<GameObject>
{
	public Array2DGameObject()
	{
	}
}

[Serializable]public class MyArray2DClassExample : MonoBehaviour, ICanContainArray2D<Array2DFloat>
{
	public Array2DFloat myArray = new Array2DFloat();

	/// <summary>
	/// aIndex is ignored and the single serialized grid is returned.
	/// </summary>
	public Array2DFloat GetSerializableArray2D(int aIndex)
	{
		return myArray;
	}

	public void SetSerializableArray2D(Array2DFloat aArray)
	{
		myArray = aArray;
	}

	//
	// Monobehaviour Methods
	//
	void Start ()
	{
	}

	void Update ()
	{
	}
}
