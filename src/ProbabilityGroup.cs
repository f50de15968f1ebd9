/*
 * Picks a Transform at random, with chances in proportion to each entry's weight. The weights are
 * summed, a random value between zero and that sum is drawn, and the weights are subtracted in
 * order until the value drops to zero or below; the entry reached is returned. The array wrapper
 * and the List overload follow the same steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ProbabilityGroupArray
{
    public ProbabilityGroup[] mto_ProbabilityGroupArray = { };

    public ProbabilityGroup this[int index]
    {
	    get { return mto_ProbabilityGroupArray[index]; }
		set { this.mto_ProbabilityGroupArray[index] = value; }
    }

    public int Length
    {
	    get { return this.mto_ProbabilityGroupArray.Length; }
    }
	public long LongLength
	{
		get { return this.mto_ProbabilityGroupArray.LongLength; }
	}

	public Transform GetRandomObject()
	{
		return ProbabilityGroup.GetRandomObject(mto_ProbabilityGroupArray);
	}
}

[Serializable]
public class ProbabilityGroup
{
	public Transform mo_Object;
	/// <summary>
	/// Weights are relative and need not add up to 1.
	/// </summary>
	public float mf_Probability;
	
	public static Transform GetRandomObject(ProbabilityGroup[] ato_Objects)
	{
		float f_Sum = 0.0f;
		for (int i = 0; i < ato_Objects.Length; ++i)
		{
			f_Sum += ato_Objects[i].mf_Probability;
		}

		// An empty input leaves index 0 with nothing to return, so the final lookup throws.
		int i_RandomObjectIndex = 0;
		float f_RandomSum = UnityEngine.Random.Range(0.0f, f_Sum);
		// With weights 1, 2, 3 and a draw of 2.5: 2.5-1=1.5 moves on to index 1, then 1.5-2=-0.5
		// stops there. A draw of 0 skips the loop and picks index 0.
		for (int i = 0; i < ato_Objects.Length && f_RandomSum > 0.0f; ++i)
		{
			f_RandomSum -= ato_Objects[i].mf_Probability;
			
			if (f_RandomSum > 0.0f)
			{
				i_RandomObjectIndex++;
			}
		}
		
		return ato_Objects[i_RandomObjectIndex].mo_Object;
	}

	public static Transform GetRandomObject(List<ProbabilityGroup> ato_Objects)
	{
		float f_Sum = 0.0f;
		for (int i = 0; i < ato_Objects.Count; ++i)
		{
			f_Sum += ato_Objects[i].mf_Probability;
		}

		int i_RandomObjectIndex = 0;
		float f_RandomSum = UnityEngine.Random.Range(0.0f, f_Sum);
		for (int i = 0; i < ato_Objects.Count && f_RandomSum > 0.0f; ++i)
		{
			f_RandomSum -= ato_Objects[i].mf_Probability;
			
			if (f_RandomSum > 0.0f)
			{
				i_RandomObjectIndex++;
			}
		}
		
		return ato_Objects[i_RandomObjectIndex].mo_Object;
	}
}
