/*
 * Converts between Euler angles in degrees and quaternions, and builds a quaternion from a
 * rotation matrix. Euler vectors keep pitch in x, yaw in y and roll in z. QuaternionToVector3 runs
 * its radian results through NormalizeAngles, so the angles it returns fall in 0..360. NaN
 * components can be zeroed with FixIfNaN before the vector is used.
 */
using System;
using UnityEngine;

public static class QuaternionTools
{
	/// <summary>
	/// Each NaN component is replaced by 0 on its own, so (NaN, 5, NaN) becomes (0, 5, 0).
	/// </summary>
	public static Vector3 FixIfNaN(Vector3 v)
	{
		if (float.IsNaN(v.x))
		{
			v.x = 0f;
		}
		if (float.IsNaN(v.y))
		{
			v.y = 0f;
		}
		if (float.IsNaN(v.z))
		{
			v.z = 0f;
		}
		return v;
	}

	public static Vector3 NormalizeAngles(Vector3 angles)
	{
		angles.x = QuaternionTools.NormalizeAngle(angles.x);
		angles.y = QuaternionTools.NormalizeAngle(angles.y);
		angles.z = QuaternionTools.NormalizeAngle(angles.z);
		return angles;
	}

	/// <summary>
	/// Wraps by whole turns into 0..360 inclusive. For example, 725 becomes 5 and -30 becomes 330,
	/// while 360 stays 360 because the first loop only runs above 360.
	/// </summary>
	public static float NormalizeAngle(float angle)
	{
		while (angle > 360f)
		{
			angle -= 360f;
		}
		while (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// The vector's y is passed as yaw, x as pitch and z as roll, all in degrees.
	/// </summary>
	public static Quaternion Vector3ToQuaternion(Vector3 v)
	{
		return QuaternionTools.Vector3ToQuaternion(v.y, v.x, v.z);
	}

	public static Quaternion Vector3ToQuaternion(float yaw, float pitch, float roll)
	{
		yaw *= Mathf.Deg2Rad;
		pitch *= Mathf.Deg2Rad;
		roll *= Mathf.Deg2Rad;
		// Each angle is halved because the quaternion terms are built from the sines and cosines
		// of half-angles.
		float halfRoll = roll * 0.5f;
		float sinRoll = (float)Math.Sin(halfRoll);
		float cosRoll = (float)Math.Cos(halfRoll);
		float halfPitch = pitch * 0.5f;
		float sinPitch = (float)Math.Sin(halfPitch);
		float cosPitch = (float)Math.Cos(halfPitch);
		float halfYaw = yaw * 0.5f;
		float sinYaw = (float)Math.Sin(halfYaw);
		float cosYaw = (float)Math.Cos(halfYaw);
		Quaternion result;
		result.w = cosYaw * cosPitch * cosRoll + sinYaw * sinPitch * sinRoll;
		result.x = cosYaw * sinPitch * cosRoll + sinYaw * cosPitch * sinRoll;
		result.y = sinYaw * cosPitch * cosRoll - cosYaw * sinPitch * sinRoll;
		result.z = cosYaw * cosPitch * sinRoll - sinYaw * sinPitch * cosRoll;
		return result;
	}

	/// <summary>
	/// The result is in degrees with x as pitch, y as yaw and z as roll, which mirrors the inputs
	/// of Vector3ToQuaternion.
	/// </summary>
	public static Vector3 QuaternionToVector3(Quaternion q1)
	{
		float sqw = q1.w * q1.w;
		float sqx = q1.x * q1.x;
		float sqy = q1.y * q1.y;
		float sqz = q1.z * q1.z;
		float sqLength = sqx + sqy + sqz + sqw;
		// The test value is scaled by sqLength, so the pole checks also hold for quaternions that
		// are not unit length.
		double test = q1.x * q1.w - q1.y * q1.z;
		Vector3 v;
		// Near a pole, yaw and roll cannot be told apart. This branch puts the whole turn into y,
		// sets z to 0 and fixes x at the pole value.
		if (test > 0.4995f * sqLength)
		{
			v.y = 2f * Mathf.Atan2(q1.y, q1.x);
			v.x = 1.57079637f;
			v.z = 0f;
			return (QuaternionTools.NormalizeAngles(v * 57.29578f));
		}
		if (test < -0.4995f * sqLength)
		{
			v.y = -2f * Mathf.Atan2(q1.y, q1.x);
			v.x = -1.57079637f;
			v.z = 0f;
			return (QuaternionTools.NormalizeAngles(v * 57.29578f));
		}
		// The components are reordered so that the standard atan2/asin extraction yields yaw,
		// pitch and roll in this class's axis layout.
		Quaternion quaternion = new Quaternion(q1.w, q1.z, q1.x, q1.y);
		v.y = (float)Math.Atan2(2f * (quaternion.x * quaternion.w) + 2f * (quaternion.y * quaternion.z), 1f - 2f * (quaternion.z * quaternion.z + quaternion.w * quaternion.w));
		v.x = (float)Math.Asin(2f * (quaternion.x * quaternion.z - quaternion.w * quaternion.y));
		v.z = (float)Math.Atan2(2f * (quaternion.x * quaternion.y + quaternion.z * quaternion.w), 1f - 2f * (quaternion.y * quaternion.y + quaternion.z * quaternion.z));
		return (QuaternionTools.NormalizeAngles(v * 57.29578f));
	}

	public static Quaternion Vector3ToQuaternion(Quaternion rotation, Vector3 v)
	{
		Quaternion rollRotation = Quaternion.AngleAxis(v.z, Vector3.forward);
		Quaternion pitchRotation = Quaternion.AngleAxis(v.x, Vector3.right);
		Quaternion yawRotation = Quaternion.AngleAxis(v.y, Vector3.up);
		// The order of the product matters: the extra rotation comes first, then roll about
		// forward, pitch about right and yaw about up.
		return rotation * rollRotation * pitchRotation * yawRotation;
	}

	/// <summary>
	/// Each component's size comes from the matrix diagonal. Max(0, ...) keeps Sqrt away from small
	/// negative sums caused by rounding.
	/// </summary>
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
	{
		Quaternion result = new Quaternion
		{
			w = Mathf.Sqrt(Mathf.Max(0f, 1f + m[0, 0] + m[1, 1] + m[2, 2])) / 2f,
			x = Mathf.Sqrt(Mathf.Max(0f, 1f + m[0, 0] - m[1, 1] - m[2, 2])) / 2f,
			y = Mathf.Sqrt(Mathf.Max(0f, 1f - m[0, 0] + m[1, 1] - m[2, 2])) / 2f,
			z = Mathf.Sqrt(Mathf.Max(0f, 1f - m[0, 0] - m[1, 1] + m[2, 2])) / 2f
		};
		// Each magnitude is non-negative, so multiplying it by this Sign gives it the sign of the
		// matching off-diagonal difference. The w component stays non-negative.
		result.x *= Mathf.Sign(result.x * (m[2, 1] - m[1, 2]));
		result.y *= Mathf.Sign(result.y * (m[0, 2] - m[2, 0]));
		result.z *= Mathf.Sign(result.z * (m[1, 0] - m[0, 1]));
		return result;
	}
}
