// The stand-in's own control members (not Unity API), used only by the player and the tests: hooks, frames, input feeding, reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class StandIn
	{
		// Builds the named scene into the world; false if there is no such scene.
		public static Func<string, bool> SceneHook;
		// Builds the named Resources prefab or asset, or gives null.
		public static Func<string, Object> PrefabHook;
		public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		public static bool QuitRequested => Application.quit;

		public static void Reset()
		{
			Engine.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Drop();
			Random.rng = new System.Random(Random.Seed);
			QualitySettings.level = QualitySettings.DefaultLevel;
			SystemInfo.model = SystemInfo.DefaultModel;
			Application.levelName = "";
			Application.loading = Application.quit = false;
			Application.dataPath = null;
		}

		// As Unity starts the first scene of the build: built at once, then the frames run.
		public static void LoadFirstScene(string name) => Engine.Load(name, false);

		public static void Frame() => Engine.Frame();
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame();
		}
		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Time.FrameLength - 1e-4));

		public static void PressKey(KeyCode key)
		{
			Input.FrameInput a = Input.Slot(0), b = Input.Slot(1);
			a.down.Add(key); a.held.Add(key); b.up.Add(key);
		}

		static void Finger(List<Vector2> path)
		{
			int id = Input.Slot(0).touches.Count;
			for (int i = 0; i < path.Count; i++)
			{
				Input.FrameInput f = Input.Slot(i);
				bool first = i == 0, last = i == path.Count - 1;
				f.touches.Add(new Touch
				{
					fingerId = id, position = path[i], phase = first ? TouchPhase.Began : last ? TouchPhase.Ended : TouchPhase.Moved
				});
				f.mouseDown |= first;
				f.mouseHeld |= !last;
				f.mouseUp |= last;
			}
		}
		static List<Vector2> Path(Vector2 a, Vector2 b, int moves)
		{
			List<Vector2> p = new List<Vector2> { a };
			for (int i = 1; i <= moves; i++) p.Add(Vector2.Lerp(a, b, (float)i / moves));
			p.Add(b);
			return p;
		}

		// Screen pixels, origin bottom-left. A touch: Began, then Ended on the next frame.
		public static void Touch(float x, float y) => Finger(new List<Vector2> { new Vector2(x, y), new Vector2(x, y) });
		// Began at the start, Moved over 6 frames to the end, Ended there.
		public static void Drag(float x1, float y1, float x2, float y2) => Finger(Path(new Vector2(x1, y1), new Vector2(x2, y2), 6));
		// A fast drag of a quarter screen from the centre: Began, Moved, Ended over 3 frames.
		public static void Swipe(string direction)
		{
			Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f), d;
			switch (direction.ToLowerInvariant())
			{
				case "up": d = new Vector2(0, Screen.height / 4f); break;
				case "down": d = new Vector2(0, -Screen.height / 4f); break;
				case "left": d = new Vector2(-Screen.width / 4f, 0); break;
				case "right": d = new Vector2(Screen.width / 4f, 0); break;
				default: throw new ArgumentException("swipe up, down, left or right");
			}
			Finger(new List<Vector2> { c, c + d * 0.5f, c + d });
		}
		public static void Tilt(float x) => Input.Tilt(x);

		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in Engine.world.ToArray()) if (Engine.Live(g)) yield return g;
		}

		// A Java plugin's answer: SendMessage(method, message) to the active object of that name on the next frame.
		public static void UnitySendMessage(string objectName, string method, string message) => Engine.javaMessages.Add(new[] { objectName, method, message });

		// The phone the game runs on, as SystemInfo.deviceModel gives it ("LGE Nexus 5").
		public static string DeviceModel { set => SystemInfo.model = value; }

		public static void SetLayerName(int layer, string name) => Physics.layerNames[layer] = name;

		// The app sent to the background for that many seconds of real time, in which no frame runs, and back:
		// OnApplicationPause(true), then (false), to every active object.
		public static void Background(float seconds)
		{
			ApplicationPause(true);
			Time.rt += seconds;
			ApplicationPause(false);
		}
		// The app quits (the player's end): OnApplicationQuit to every active object, as Unity sends it.
		public static void Quit()
		{
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy) g.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		}
		static void ApplicationPause(bool pause)
		{
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy) g.SendMessage("OnApplicationPause", pause, SendMessageOptions.DontRequireReceiver);
		}
	}
}
