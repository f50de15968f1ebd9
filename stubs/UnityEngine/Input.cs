// Stand-in for the Unity engine (outside code): Input, fed frame by frame by the StandIn control members (keys, one pointer, touches, tilt).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, G = 103, H = 104, I = 105, M = 109, S = 115, U = 117, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public sealed class Input
	{
		// What one frame holds; StandIn queues these, each frame takes the next one.
		internal sealed class FrameInput
		{
			internal readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
			internal readonly List<Touch> touches = new List<Touch>();
			internal bool mouseDown, mouseHeld, mouseUp;
		}
		internal static readonly List<FrameInput> queue = new List<FrameInput>();
		static FrameInput cur = new FrameInput();
		static Vector3 mouse, accel = new Vector3(0, 0, -1);

		internal static FrameInput Slot(int i)
		{
			while (queue.Count <= i) queue.Add(new FrameInput());
			return queue[i];
		}
		internal static void Reset() { queue.Clear(); cur = new FrameInput(); mouse = Vector3.zero; accel = new Vector3(0, 0, -1); }
		internal static void Tilt(float x) => accel.x = x;
		internal static void BeginFrame()
		{
			if (queue.Count > 0) { cur = queue[0]; queue.RemoveAt(0); } else cur = new FrameInput();
			NativeAlert.TakeBackKey(cur);
			if (cur.touches.Count > 0) mouse = cur.touches[0].position;
		}

		public static bool GetKey(KeyCode key) => cur.held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => cur.down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => cur.up.Contains(key);
		/// <summary>
		/// Only button 0 can be down here, so other button numbers give false, where Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && cur.mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && cur.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && cur.mouseUp;
		public static Vector3 mousePosition => mouse;
		public static int touchCount => cur.touches.Count;
		public static Touch GetTouch(int index) => cur.touches[index];
		public static Vector3 acceleration => accel;
		public static void ResetInputAxes()
		{
			cur.down.Clear(); cur.held.Clear(); cur.up.Clear();
			cur.mouseDown = cur.mouseHeld = cur.mouseUp = false;
		}
	}
}
