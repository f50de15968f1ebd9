using UnityEngine;

/// <summary>
/// A path on a track block: the line through CurvePoint, in the local space of this transform
/// (rotation and position; callers turn it into world space). Distances are measured along it
/// from CurvePoint[0]. SplineTypeMask holds the SplineType flags this path serves.
/// </summary>
public class SplineFrom3DPoint : MonoBehaviour
{
	[SplineNodeList]
	public Vector3[] CurvePoint = new Vector3[0];

	[MaskField(typeof(SplineType))]
	public int SplineTypeMask;

	/// <summary>
	/// Distance along the path at each point, worked out on first use.
	/// </summary>
	private float[] mtf_Distances;

	public Vector3 EndPoint
	{
		get { return CurvePoint[CurvePoint.Length - 1]; }
	}

	public float GetMaxSplineDistance()
	{
		float[] ltf_Distances = GetDistances();
		return ltf_Distances[ltf_Distances.Length - 1];
	}

	/// <summary>
	/// Local position at the distance, held at the ends when the distance falls outside the path.
	/// </summary>
	public Vector3 GetSplinePosition(float af_Distance)
	{
		float[] ltf_Distances = GetDistances();
		for (int i = 1; i < CurvePoint.Length; i++)
		{
			if (af_Distance < ltf_Distances[i])
			{
				float lf_Length = ltf_Distances[i] - ltf_Distances[i - 1];
				return Vector3.Lerp(CurvePoint[i - 1], CurvePoint[i], (af_Distance - ltf_Distances[i - 1]) / lf_Length);
			}
		}
		return af_Distance <= 0f ? CurvePoint[0] : EndPoint;
	}

	/// <summary>
	/// Reversed, the distance is counted from the end point back toward the first point.
	/// </summary>
	public Vector3 GetSplinePosition(float af_Distance, bool ab_Reverse)
	{
		return GetSplinePosition(ab_Reverse ? GetMaxSplineDistance() - af_Distance : af_Distance);
	}

	/// <summary>
	/// Finds the point of the path nearest to the world position. If its squared distance is below
	/// sqrMinDist, both refs take that point (in world space) and its distance, and the distance
	/// along the path is returned; otherwise the refs stay as they were and -1 is returned.
	/// </summary>
	public float CompareDistanceOfNearestPosition(Vector3 av3_Position, ref float af_SqrMinDist, ref Vector3 av3_NearestPosition)
	{
		float[] ltf_Distances = GetDistances();
		Vector3 lv3_Local = Quaternion.Inverse(transform.rotation) * (av3_Position - transform.position);
		float lf_Result = -1f;
		for (int i = 0; i < CurvePoint.Length; i++)
		{
			// Each segment is checked from its start point; a lone point is its own segment.
			Vector3 lv3_Start = CurvePoint[i];
			Vector3 lv3_Segment = (i + 1 < CurvePoint.Length) ? CurvePoint[i + 1] - lv3_Start : Vector3.zero;
			float lf_T = (lv3_Segment.sqrMagnitude > 0f) ? Mathf.Clamp01(Vector3.Dot(lv3_Local - lv3_Start, lv3_Segment) / lv3_Segment.sqrMagnitude) : 0f;
			Vector3 lv3_Point = lv3_Start + lv3_Segment * lf_T;
			float lf_SqrDist = (lv3_Local - lv3_Point).sqrMagnitude;
			if (lf_SqrDist < af_SqrMinDist)
			{
				af_SqrMinDist = lf_SqrDist;
				av3_NearestPosition = transform.position + transform.rotation * lv3_Point;
				lf_Result = ltf_Distances[i] + lv3_Segment.magnitude * lf_T;
			}
		}
		return lf_Result;
	}

	private float[] GetDistances()
	{
		if (mtf_Distances == null || mtf_Distances.Length != CurvePoint.Length)
		{
			mtf_Distances = new float[CurvePoint.Length];
			for (int i = 1; i < CurvePoint.Length; i++)
			{
				mtf_Distances[i] = mtf_Distances[i - 1] + (CurvePoint[i] - CurvePoint[i - 1]).magnitude;
			}
		}
		return mtf_Distances;
	}
}
