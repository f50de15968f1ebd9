/*
 * Stores up to 32 on/off flags as the bits of one unsigned integer, where flag n is bit 1<<n. The
 * generic subclass converts an enum value to its integer and passes it to the base methods, so
 * enum values act as bit positions rather than as masks.
 */
using UnityEngine;
using System;

public class Flags<T> : Flags where T : struct, IComparable, IConvertible, IFormattable
{
	public Flags()
	{
	}
	
	public void SetFlag(T ae_Flag)
	{
		// The enum's integer value is the bit position, so 3 sets bit 3 (value 8).
		base.SetFlag(Convert.ToInt32(ae_Flag));
	}
	
	public bool GetFlag(T ae_Flag)
	{
		return base.GetFlag(Convert.ToInt32(ae_Flag));
	}
	
	public void ClearFlag(T ae_Flag)
	{
		base.ClearFlag(Convert.ToInt32(ae_Flag));
	}
}

public class Flags
{
	private uint m_flags	= 0;
	
	public Flags()
	{
		m_flags = 0;
	}

	public bool GetFlag(int au8_Flag)
	{
		// Any nonzero result of the mask counts as true.
		return Convert.ToBoolean(m_flags & (1<<au8_Flag));
	}

	public void SetFlag(int au8_Flag)
	{
		SetFlag(au8_Flag, true);
	}

	public void SetFlags(Flags ao_flags)
	{
		// ORs in the other object's bits, so flags already set here stay set; the uint overload
		// below replaces every bit instead.
		m_flags |= ao_flags.m_flags;
	}

	public void SetFlags(uint au32_flags)
	{
		m_flags = au32_flags;
	}
	
	public void SetFlag(int au8_Flag, bool ab_Set)
	{
		if (ab_Set)
		{
			m_flags |= ((uint)1<<au8_Flag);
		}
		else
		{
			m_flags &= ((uint)(~(1<<au8_Flag)));
		}
	}

	
	public void SetAllFlags()
	{
		m_flags = 0xFFFFFFFF;
	}
	
	public void ClearFlag(int au8_Flag)
	{
		m_flags &= ((uint)(~(1<<au8_Flag)));
	}

	public void ClearAllFlags()
	{
		m_flags = 0;
	}
	
	public void DebugPrintFlag()
	{
		DebugPrintFlag((int)m_flags);
	}

	public static void DebugPrintFlag(int ai_Flag)
	{
		string flagsAsString = string.Empty;
		// Walks from bit 31 down to bit 0, so the string reads most significant first: 5 ends in
		// "0101".
		for (int i = 31; i>=0; i--)
		{
			if (Convert.ToBoolean(ai_Flag & (1<<i)))
			{
				flagsAsString += "1";
			}
			else
			{
				flagsAsString += "0";
			}
		}
		
		Debug.Log(flagsAsString);
	}
}
