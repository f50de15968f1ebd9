// Stand-in for Prime31's shared kit (outside code): Utils.logObject, and the P31RestKit.MiniJSON namespace the game imports.
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Describe(obj));
		}

		static string Describe(object obj)
		{
			if (obj is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Describe(d[k]))) + "}";
			if (obj is IList l) return "[" + string.Join(", ", l.Cast<object>().Select(Describe)) + "]";
			return obj == null ? "null" : obj.ToString();
		}
	}
}

namespace P31RestKit.MiniJSON
{
	internal static class NamespacePlaceholder { }
}
