/*
 * Bit tests on int masks: any shared bit, or every bit of val set, where val 0 always passes.
 */
using UnityEngine;

public static class EnumTools
{
	public static bool MaskOverlap(this int mask, int mask2)
	{
		return (mask & mask2) != 0;
	}

	public static bool TestMask(this int mask, int val)
	{
		return (mask & val) == val;
	}
}
