// Stand-in for the Unity engine (outside code): Debug (one line per message on standard output) and Gizmos (no-ops).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed at false, unlike Unity in the editor and development builds; Break and every
		/// drawing call below do nothing, where Unity pauses the editor or draws.
		/// </summary>
		public static bool isDebugBuild => false;
		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + kind + "] " + text.Replace("\r\n", " | ").Replace("\n", " | ").Replace("\r", " | "));
		}
		public static void Log(object message) => Write("Log", message);
		public static void LogWarning(object message) => Write("Warning", message);
		public static void LogError(object message) => Write("Error", message);
		public static void LogException(Exception exception)
		{
			string trace = exception.StackTrace ?? "";
			int nl = trace.IndexOf('\n');
			string first = (nl >= 0 ? trace.Substring(0, nl) : trace).Trim();
			Write("Exception", exception.GetType().FullName + ": " + exception.Message + (first.Length > 0 ? " " + first : ""));
		}
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
