/*
 * Holds static helpers for parenting and instantiating objects, and for picking array elements at
 * random, plain or weighted. It also remaps values to percentages, formats time, steps values and
 * angles toward targets, and drives blink patterns. Angle stepping reuses the value stepping after
 * a wrap-around adjustment. The nested QuadraticEquation keeps its coefficients as public fields
 * so they can be serialized.
 */
using System;
using UnityEngine;

public class Tools
{
	public Tools()
	{
	}

	public static void AttachObjectToTarget(Transform ao_Object, Transform ao_Target)
	{
		// Parents the object and then zeroes its local pose, so it lands exactly at the target's
		// origin with the target's orientation.
		ao_Object.transform.parent = ao_Target.transform;
		ao_Object.transform.localPosition = Vector3.zero;
		ao_Object.transform.localRotation = Quaternion.identity;
	}

	public static T CreateAndAttachToObject<T>(T ao_Prefab, Transform ao_Target) where T : Component
	{
		T t = UnityEngine.Object.Instantiate(ao_Prefab) as T;
		Tools.AttachObjectToTarget(t.transform, ao_Target);
		return t;
	}

	public static GameObject CreateAndAttachToObject(GameObject ao_Prefab, Transform ao_Target)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ao_Prefab);
		Tools.AttachObjectToTarget(gameObject.transform, ao_Target);
		return gameObject;
	}

	public static ColliderType AddColliderObjectToGameObject<ColliderType>(GameObject ao_ParentObject, string asz_ColliderObjectName, PhysicMaterial ao_PhysicMaterial, int as_layer) where ColliderType : Collider
	{
		GameObject gameObject = new GameObject(asz_ColliderObjectName);
		gameObject.layer = as_layer;
		Tools.AttachObjectToTarget(gameObject.transform, ao_ParentObject.transform);
		ColliderType componentType = gameObject.AddComponent<ColliderType>();
		componentType.material = ao_PhysicMaterial;
		return componentType;
	}

	public static int GetPositionOfElementInArray<T>(T ao_Element, T[] to_Array) where T : Component
	{
		return Tools.GetPositionOfElementInArray<T>(ao_Element, to_Array, to_Array.Length);
	}

	public static int GetPositionOfElementInArray<T>(T ao_Element, T[] to_Array, int ai_StopIndex) where T : Component
	{
		// The search stops at whichever is smaller, the stop index or the array length. It returns
		// -1 when nothing matches, and the comparison uses Unity object equality.
		int count = Math.Min(ai_StopIndex, to_Array.Length);
		for (int i = 0; i < count; i++)
		{
			if ((UnityEngine.Object)ao_Element == (UnityEngine.Object)to_Array[i])
			{
				return i;
			}
		}
		return -1;
	}

	public static T GetRandomElementFromArray<T>(T[] to_Array)
	{
		// The integer Range excludes its upper bound, so every index from 0 to Length-1 can be
		// picked.
		int index = UnityEngine.Random.Range(0, to_Array.Length);
		return to_Array[index];
	}

	public static T GetRandomElementFromArray<T>(T[] to_Array, T o_Exception) where T : Component
	{
		// Picks from Length-1 slots and then moves past the excluded element's position. With 4
		// elements and the exception at 1, a draw of 0..2 maps to 0, 2 or 3.
		int index = UnityEngine.Random.Range(0, to_Array.Length - 1);
		int positionOfElementInArray = Tools.GetPositionOfElementInArray<T>(o_Exception, to_Array);
		if (index >= positionOfElementInArray)
		{
			index++;
		}
		return to_Array[index];
	}

	public static T GetRandomElementFromArray<T>(T[] to_Array, float[] atf_ProbabilityArray) where T : Component
	{
		DebugTools.Assert(to_Array.Length == atf_ProbabilityArray.Length, string.Format("GetRandomElementFromArray has unequal lengths for array (length {0}) and probability array (lenth {1})\n", to_Array.Length, atf_ProbabilityArray.Length));
		float totalWeight = 0f;
		for (int i = 0; i < atf_ProbabilityArray.Length; i++)
		{
			totalWeight += atf_ProbabilityArray[i];
		}
		int index = 0;
		// Walks the weights, subtracting each one, until the draw is used up. With weights [1,2,1]
		// and a draw of 2.5, the remainder is 1.5 after the first weight, so the index moves to 1,
		// then -0.5 after the second, so 1 is returned.
		float remaining = UnityEngine.Random.Range(0f, totalWeight);
		for (int j = 0; j < atf_ProbabilityArray.Length; j++)
		{
			if (remaining <= 0f)
			{
				break;
			}
			remaining -= atf_ProbabilityArray[j];
			if (remaining > 0f)
			{
				index++;
			}
		}
		return to_Array[index];
	}

	public static float ToClampedPercent(float af_Value, float af_Max)
	{
		return Mathf.Clamp(af_Value, 0f, af_Max) / af_Max;
	}

	public static float ToClampedPercent(float af_Value, float af_Min, float af_Max)
	{
		// For example, 15 in the range 10..20 gives 0.5, and values outside the range are clamped
		// to 0 or 1.
		return (Mathf.Clamp(af_Value, af_Min, af_Max) - af_Min) / (af_Max - af_Min);
	}

	public static float ToClampedSignedPercent(float af_Value, float af_Min, float af_Max)
	{
		// The magnitude is clamped and scaled, then the sign is taken from the input, with 0
		// counted as negative. For example, -15 in 10..20 gives -0.5.
		return (float)((af_Value <= 0f) ? -1 : 1) * ((Mathf.Clamp(Mathf.Abs(af_Value), af_Min, af_Max) - af_Min) / (af_Max - af_Min));
	}

	public static float PercentToRange(float af_Percent, float af_RangeStart, float af_RangeEnd)
	{
		// Not clamped, so a percent outside 0..1 gives a value beyond the range ends.
		return af_RangeStart + af_Percent * (af_RangeEnd - af_RangeStart);
	}

	public static bool RandomBool()
	{
		return UnityEngine.Random.Range(0, 2) == 0;
	}

	public static int RandomSign()
	{
		// RandomBool being true gives -1 and false gives +1.
		return (!Tools.RandomBool()) ? 1 : -1;
	}

	public static string GetTimeString_MMSS(float af_Time)
	{
		float minutes = Mathf.Floor(af_Time / 60f);
		// For example, 125.7 gives 2 minutes and 5 seconds (the fraction is truncated), which
		// formats as "02:05".
		float seconds = (float)((int)(af_Time % 60f));
		return minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	public static float MoveToTargetValue(float af_CurrentValue, float af_TargetValue, float af_Amount)
	{
		// Taking the absolute value makes a negative step still move toward the target. Each
		// branch clamps so that the value never overshoots.
		af_Amount = Mathf.Abs(af_Amount);
		if (af_CurrentValue < af_TargetValue)
		{
			return Mathf.Min(af_CurrentValue + af_Amount, af_TargetValue);
		}
		if (af_CurrentValue > af_TargetValue)
		{
			return Mathf.Max(af_CurrentValue - af_Amount, af_TargetValue);
		}
		return af_TargetValue;
	}

	public static float MoveToTargetAngle(float af_CurrentValue, float af_TargetValue, float af_Amount)
	{
		af_CurrentValue = VectorTools.ClampAngle_0_360(af_CurrentValue);
		af_TargetValue = VectorTools.ClampAngle_0_360(af_TargetValue);
		// After both values are wrapped, the target is moved by 360 when the difference is over
		// 180, so the step goes the shorter way round. For example, current 350 and target 10 turn
		// the target into 370, and a step of 5 gives 355.
		if (af_CurrentValue - af_TargetValue > 180f)
		{
			af_TargetValue += 360f;
		}
		else if (af_CurrentValue - af_TargetValue < -180f)
		{
			af_TargetValue -= 360f;
		}
		return VectorTools.ClampAngle_0_360(Tools.MoveToTargetValue(af_CurrentValue, af_TargetValue, af_Amount));
	}

	public static float Curve_LinearUpDown(float af_TimePercent)
	{
		// A V shape: 0 gives 1, 0.5 gives 0 and 1 gives 1.
		return Mathf.Abs(af_TimePercent - 0.5f) * 2f;
	}

	public static bool BlinkOn(float time, float period, float percentTimeOn)
	{
		// True when the position within the current period is past the threshold fraction. For
		// example, time 2.7 with period 1 is at 0.7, which is on for 0.5.
		float timeInPeriod = time - (int)(time / period) * period;
		return timeInPeriod / period > percentTimeOn;
	}

	public static bool BlinkOff(float time, float period, float percentTimeOff)
	{
		// Uses the same phase test as BlinkOn, comparing the phase fraction against
		// percentTimeOff.
		float timeInPeriod = time - (int)(time / period) * period;
		return timeInPeriod / period > percentTimeOff;
	}

	[Serializable]
	public class QuadraticEquation
	{
		public QuadraticEquation()
		{
		}

		public float Calculate(float x)
		{
			// Evaluates a·x² + b·x + c directly from the serialized coefficients.
			return this._a * x * x + this._b * x + this._c;
		}

		public float _a;

		public float _b;

		public float _c;
	}
}
