/*
 * Keeps control points relative to a parent transform, resamples the newest of them into a
 * Catmull-Rom curve, and draws that curve every frame with debug lines. Points enter through
 * AddNewPoint, UpdateSplineData rebuilds dataSpline from pointList, and DrawSpline reads only
 * dataSpline, so the drawn curve lags behind added points until an update runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicSpline : MonoBehaviour {

	public Transform parent;

	[SerializeField]
	private List<Vector3> pointList = new List<Vector3>();

	[SerializeField]
	private List<Vector3> dataSpline = new List<Vector3>();

	public int slides = 5;
	public int itemCountMaxForUpdate = 30;

	public int GetPointSplineCount()
	{
		return pointList.Count;
	}

	public Vector3 GetDataSpline(int index)
	{
		// Both bounds are checked against the sampled count.
		if (index < 0 || index >= dataSpline.Count)
		{
			Debug.Log("GetDataSpline - invalid index");
			return Vector3.zero;
		}

		return dataSpline[index];
	}
	
	public void Clear()
	{
		pointList.Clear();
		dataSpline.Clear();
	}

	public void AddNewPoint(Vector3 pos, float t, bool updateSplineData = true)
	{
		pointList.Add(pos - parent.position);

		if (updateSplineData)
		{
			UpdateSplineData();
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		UpdateSplineData();

	}

	// Update is called once per frame
	void Update()
	{
		DrawSpline();
	}

	public void UpdateSplineData()
	{
		int size = Mathf.Min(itemCountMaxForUpdate, pointList.Count);
		Vector3[] subPointList = new Vector3[size];

		// Example: with 40 points and a cap of 30, size is 30 and minIndex is 10, so points 10 to
		// 39 are copied; with 20 points, minIndex stays 0 and all are copied.
		int minIndex = (size < itemCountMaxForUpdate)? 0: pointList.Count - itemCountMaxForUpdate;

		for (int i = minIndex; i < pointList.Count; ++i)
		{
			subPointList[i - minIndex] = pointList[i];
		}
		
		IEnumerator interpolator = Interpolate.NewCatmullRom(subPointList, slides, false).GetEnumerator();
		
		dataSpline.Clear();
		
		interpolator.MoveNext();
		
		Vector3 data = (Vector3)interpolator.Current;
		
		dataSpline.Add(data);
		
		while (interpolator.MoveNext())
		{
			data = (Vector3)interpolator.Current;
			dataSpline.Add(data);
		}
	}

	public void DrawSpline()
	{
		if (dataSpline.Count < 2)
			return;

		for (int i = 1; i < dataSpline.Count; ++i)
		{
			// Samples are stored relative to the parent, so parent.position is added back and the
			// drawn curve follows the parent as it moves.
			Debug.DrawLine(dataSpline[i-1] + parent.position, dataSpline[i] + parent.position);
		}
	}
}
