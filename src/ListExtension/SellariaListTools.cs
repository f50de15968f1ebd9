/*
 * Random picks and iteration helpers as extension methods on dictionaries and lists; the random
 * pickers return default on null or empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ListExtension
{
	public static class SellariaListTools
	{
		/// <summary>
		/// Random.Range with int arguments excludes the maximum, so the index stays within 0 to
		/// Count - 1. The keys are copied into a new list on every call.
		/// </summary>
		public static TKey RandomKey<TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			if (dict == null || dict.Count == 0)
				return default(TKey);
			
			var keys = dict.Keys.ToList();
			var index = UnityEngine.Random.Range(0, dict.Count);
			
			return keys[index]; 
		}

		public static TValue RandomValues<TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			if (dict == null || dict.Count == 0)
				return default(TValue);
			
			var values = dict.Values.ToList();
			var index = UnityEngine.Random.Range(0, dict.Count);

			return values[index]; 
		}

		public static T RandomElement<T>(this List<T> list)
		{
			if (list == null || list.Count == 0)
				return default(T);
			
			var index = UnityEngine.Random.Range(0, list.Count);
			
			return list[index]; 
		}

		/// <summary>
		/// Appends the same obj count times; a zero or negative count adds nothing.
		/// </summary>
		public static void AddRange<T>(this List<T> list, T obj, int count)
		{
			for( int i =0; i < count; ++i )
			{
				list.Add(obj);
			}
		}

		public static IEnumerable<T> GetFast2WayIterator<T>(this List<T> list, bool isReverseIterator)
		{
			if (!isReverseIterator)
			{
				for (int n = 0; n < list.Count; ++n)
				{
					yield return list[n];
				}
			}
			else
			{
				for (int n = list.Count - 1; n >= 0; --n)
				{
					yield return list[n];
				}
			}
		}

		/// <summary>
		/// The offset skips items at whichever end iteration starts from. With five items and
		/// offset 1, reverse yields indices 3, 2, 1, 0 and forward yields 1 to 4.
		/// </summary>
		public static IEnumerable<T> GetFast2WayIterator<T>(this List<T> list, int offsetStartIndex, bool isReverseIterator)
		{
			if (!isReverseIterator)
			{
				for (int n = offsetStartIndex; n < list.Count; ++n)
				{
					yield return list[n];
				}
			}
			else
			{
				for (int n = list.Count - 1 - offsetStartIndex; n >= 0; --n)
				{
					yield return list[n];
				}
			}
		}
	}
}
