using System;
using System.Linq;

public static class ProjectExtensions
{
	/// <summary>
	/// Type name as written in C#, e.g. "ComponentPool<PathComponent>" instead of "ComponentPool`1".
	/// </summary>
	public static string ToGenericTypeString(this Type type)
	{
		if (!type.IsGenericType)
		{
			return type.Name;
		}
		string name = type.Name.Substring(0, type.Name.IndexOf('`'));
		return name + "<" + string.Join(",", type.GetGenericArguments().Select(t => t.ToGenericTypeString()).ToArray()) + ">";
	}
}
