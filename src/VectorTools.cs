using UnityEngine;

/// <summary>
/// Vector and angle helpers. Angles are in degrees unless a name says otherwise; absolute angles
/// run 0..360 counter-clockwise from +x (0 = right, 90 = up).
/// </summary>
public static class VectorTools
{
	/// <summary>
	/// Wraps any angle into 0..360, so 370 gives 10 and -90 gives 270.
	/// </summary>
	public static float ClampAngle_0_360(float af_Angle)
	{
		af_Angle %= 360f;
		if (af_Angle < 0f)
		{
			af_Angle += 360f;
		}
		return af_Angle;
	}

	/// <summary>
	/// Signed shortest turn from a to b, in -180..180: from 350 to 10 is 20.
	/// </summary>
	public static float GetAngleBetween(float af_A, float af_B)
	{
		float lf_Diff = ClampAngle_0_360(af_B - af_A);
		if (lf_Diff > 180f)
		{
			lf_Diff -= 360f;
		}
		return lf_Diff;
	}

	public static float GetAbsoluteAngle(Vector2 av2_Direction)
	{
		return ClampAngle_0_360(Mathf.Atan2(av2_Direction.y, av2_Direction.x) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Absolute angle of the direction's projection on the XY plane.
	/// </summary>
	public static float GetAbsoluteAngle_XY(Vector3 av3_Direction)
	{
		return GetAbsoluteAngle(new Vector2(av3_Direction.x, av3_Direction.y));
	}

	/// <summary>
	/// Point at the given angle (radians) and distance from the origin in the XY plane.
	/// </summary>
	public static Vector3 GetXYVector3(float af_AngleRad, float af_Length)
	{
		return new Vector3(Mathf.Cos(af_AngleRad) * af_Length, Mathf.Sin(af_AngleRad) * af_Length, 0f);
	}

	/// <summary>
	/// Turns the vector counter-clockwise by the angle.
	/// </summary>
	public static Vector2 Rotate(Vector2 av2_Vector, float af_Angle)
	{
		float lf_Cos = Mathf.Cos(af_Angle * Mathf.Deg2Rad);
		float lf_Sin = Mathf.Sin(af_Angle * Mathf.Deg2Rad);
		return new Vector2(av2_Vector.x * lf_Cos - av2_Vector.y * lf_Sin, av2_Vector.x * lf_Sin + av2_Vector.y * lf_Cos);
	}

	/// <summary>
	/// Turns the vector about the axis, as Quaternion.AngleAxis does: forward turned 90 about up is
	/// right.
	/// </summary>
	public static Vector3 TurnBy(Vector3 av3_Vector, Vector3 av3_Axis, float af_Degrees)
	{
		return Quaternion.AngleAxis(af_Degrees, av3_Axis) * av3_Vector;
	}

	/// <summary>
	/// Turns current about the axis toward target by at most the given degrees, never past it. Only
	/// the parts of both vectors across the axis are compared.
	/// </summary>
	public static Vector3 TurnToward(Vector3 av3_Current, Vector3 av3_Target, Vector3 av3_Axis, float af_Degrees)
	{
		Vector3 lv3_Axis = av3_Axis.normalized;
		Vector3 lv3_From = av3_Current - lv3_Axis * Vector3.Dot(av3_Current, lv3_Axis);
		Vector3 lv3_To = av3_Target - lv3_Axis * Vector3.Dot(av3_Target, lv3_Axis);
		float lf_Angle = Vector3.Angle(lv3_From, lv3_To);
		if (Vector3.Dot(Vector3.Cross(lv3_From, lv3_To), lv3_Axis) < 0f)
		{
			lf_Angle = -lf_Angle;
		}
		return TurnBy(av3_Current, lv3_Axis, Mathf.Clamp(lf_Angle, -af_Degrees, af_Degrees));
	}

	/// <summary>
	/// Turns the rotation about the world axis by the angle.
	/// </summary>
	public static void RotateToward(ref Quaternion ao_Rotation, Vector3 av3_Axis, float af_Angle)
	{
		ao_Rotation = Quaternion.AngleAxis(af_Angle, av3_Axis) * ao_Rotation;
	}

	/// <summary>
	/// Moves current toward target by at most maxDistance, stopping on the target.
	/// </summary>
	public static Vector3 MoveToward(Vector3 av3_Current, Vector3 av3_Target, float af_MaxDistance)
	{
		Vector3 lv3_Delta = av3_Target - av3_Current;
		float lf_Distance = lv3_Delta.magnitude;
		if (lf_Distance <= af_MaxDistance)
		{
			return av3_Target;
		}
		return av3_Current + lv3_Delta / lf_Distance * af_MaxDistance;
	}

	/// <summary>
	/// MoveToward on the XZ plane only; y stays as it is in current.
	/// </summary>
	public static Vector3 MoveToward_XZ(Vector3 av3_Current, Vector3 av3_Target, float af_MaxDistance)
	{
		av3_Target.y = av3_Current.y;
		return MoveToward(av3_Current, av3_Target, af_MaxDistance);
	}

	public static float DistanceBetween_XZ(Vector3 av3_A, Vector3 av3_B)
	{
		return (Vector3ToXZVector2(av3_A) - Vector3ToXZVector2(av3_B)).magnitude;
	}

	public static Vector2 Vector3ToXZVector2(Vector3 av3_Vector)
	{
		return new Vector2(av3_Vector.x, av3_Vector.z);
	}

	public static Vector3 XZVector2ToVector3(Vector2 av2_Vector)
	{
		return new Vector3(av2_Vector.x, 0f, av2_Vector.y);
	}

	/// <summary>
	/// Part of the vector along onNormal, which need not be unit length.
	/// </summary>
	public static Vector2 Project(Vector2 av2_Vector, Vector2 av2_OnNormal)
	{
		float lf_SqrLength = av2_OnNormal.sqrMagnitude;
		if (lf_SqrLength == 0f)
		{
			return Vector2.zero;
		}
		return av2_OnNormal * (Vector2.Dot(av2_Vector, av2_OnNormal) / lf_SqrLength);
	}

	/// <summary>
	/// Random vector with each component picked between the same components of min and max.
	/// </summary>
	public static Vector3 RandomRange(Vector3 av3_Min, Vector3 av3_Max)
	{
		return new Vector3(UnityEngine.Random.Range(av3_Min.x, av3_Max.x), UnityEngine.Random.Range(av3_Min.y, av3_Max.y), UnityEngine.Random.Range(av3_Min.z, av3_Max.z));
	}

	/// <summary>
	/// Puts target on the source's world position and rotation.
	/// </summary>
	public static void ApplyTransform(ref Transform ao_Target, Transform ao_Source)
	{
		ao_Target.position = ao_Source.position;
		ao_Target.rotation = ao_Source.rotation;
	}

	/// <summary>
	/// Places target between the two world poses: position lerped, rotation slerped, t in 0..1.
	/// </summary>
	public static void LerpTransform(ref Transform ao_Target, Transform ao_From, Transform ao_To, float af_T)
	{
		ao_Target.position = Vector3.Lerp(ao_From.position, ao_To.position, af_T);
		ao_Target.rotation = Quaternion.Slerp(ao_From.rotation, ao_To.rotation, af_T);
	}

	public static void LerpTransform(ref Transform ao_Target, SavedTransform ao_From, Transform ao_To, float af_T)
	{
		ao_Target.position = Vector3.Lerp(ao_From.Position, ao_To.position, af_T);
		ao_Target.rotation = Quaternion.Slerp(ao_From.Rotation, ao_To.rotation, af_T);
	}
}
