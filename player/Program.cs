// The start: plays Unity's part for the game. It builds the boot scene as Unity starts the first
// scene of the build, runs frames, and reads the player's typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	public const string BootScene = "DevSplash";

	static readonly Assembly GameAssembly = typeof(GameFlowManager).Assembly;

	// Scenes and prefabs are built by the classes of src/Scenes: "UIWindow/PopupDialog" is built by
	// Scenes.UIWindow.PopupDialog.Build().
	static MethodInfo Builder(string name)
	{
		Type type = GameAssembly.GetType("Scenes." + name.Replace('/', '.'));
		return type == null ? null : type.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
	}

	// The project settings a Unity build carries outside the scripts: the named layers.
	static void ProjectSettings()
	{
		StandIn.SetLayerName(Scenes.ChaseTrack.ObjectLayer, "c_Object");
		StandIn.SetLayerName(Scenes.ChaseTrack.EnvironmentLayer, "c_Environment");
	}

	public static void InstallHooks()
	{
		ProjectSettings();
		StandIn.SceneHook = name =>
		{
			MethodInfo build = Builder(name);
			if (build == null || build.ReturnType != typeof(void))
				return false;
			build.Invoke(null, null);
			Console.WriteLine("[Scene] " + name);
			return true;
		};
		StandIn.PrefabHook = name =>
		{
			MethodInfo build = Builder(name);
			return build == null || build.ReturnType == typeof(void) ? null : (UnityEngine.Object)build.Invoke(null, null);
		};
	}

	public static int Main()
	{
		InstallHooks();
		if (Builder(BootScene) != null)
			StandIn.LoadFirstScene(BootScene);
		else
			Console.WriteLine("No boot scene " + BootScene + " yet: running an empty world.");

		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
				break;
		}
		StandIn.Quit();
		return 0;
	}

	static float ParseFloat(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// Runs one typed command; false ends the player.
	public static bool Run(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return true;
		try
		{
			GameObject target;
			switch (w[0])
			{
			case "frames": StandIn.RunFrames(int.Parse(w[1])); break;
			case "seconds": StandIn.RunSeconds(ParseFloat(w[1])); break;
			case "click":
				target = Target(w.Skip(1).Take(w.Length - 2));
				if (target != null)
					target.SendMessage(w[w.Length - 1], SendMessageOptions.DontRequireReceiver);
				StandIn.Frame();
				break;
			case "slide":
				GameObject slider = Target(w.Skip(1).Take(w.Length - 2));
				if (slider != null)
					slider.GetComponent<UISlider>().sliderValue = ParseFloat(w[w.Length - 1]);
				StandIn.Frame();
				break;
			case "type":
				GameObject field = Target(w.Skip(1).Take(1));
				if (field != null)
					field.GetComponent<UILabel>().text = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries)[2];
				StandIn.Frame();
				break;
			case "key": StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "touch": StandIn.Touch(ParseFloat(w[1]), ParseFloat(w[2])); break;
			case "drag": StandIn.Drag(ParseFloat(w[1]), ParseFloat(w[2]), ParseFloat(w[3]), ParseFloat(w[4])); break;
			case "swipe": StandIn.Swipe(w[1]); break;
			case "tilt": StandIn.Tilt(ParseFloat(w[1])); break;
			case "background": StandIn.Background(ParseFloat(w[1])); break;
			case "device": Device(w); break;
			case "show":
				if (w.Length == 1)
					Show();
				else if ((target = Target(w.Skip(1))) != null)
					Show(target.transform, 0, true);
				break;
			case "quit": return false;
			default: Console.WriteLine("Unknown command: " + line); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Console.WriteLine("Bad command: " + line);
		}
		return !StandIn.QuitRequested;
	}

	// The phone: its model, and the events Android sends the game, heard on the next frame.
	static void Device(string[] w)
	{
		switch (w[1])
		{
		case "model": StandIn.DeviceModel = string.Join(" ", w.Skip(2)); return;
		case "lowbattery": AndroidBroadcastReceiver.Broadcast<com.sellaria.lowbatterydetection.LowBatteryBroadcastReceiver>(); break;
		case "shutdownmenu": AndroidBroadcastReceiver.Broadcast<com.sellaria.shutdowndetection.ShutdownBroadcastReceiver>(); break;
		case "headphones": AndroidBroadcastReceiver.Broadcast<com.sellaria.headphonedetection.HeadphoneBroadcastReceiver>(w[2] == "in" ? 0 : 1); break;
		case "statusbar": AndroidBroadcastReceiver.StatusBar(w[2] == "shown"); break;
		default: throw new ArgumentException("device model, lowbattery, shutdownmenu, headphones in/out or statusbar shown/hidden");
		}
		StandIn.Frame();
	}

	// The active object of that name (or path); NAME#N is the Nth of the copies of one prefab
	// (the stage capsules, the difficulty bubbles), in the order they were made.
	static GameObject Target(IEnumerable<string> words)
	{
		string name = string.Join(" ", words);
		int hash = name.LastIndexOf('#');
		GameObject target = hash < 0 ? GameObject.Find(name)
			: StandIn.SceneObjects().Where(o => o.activeInHierarchy && o.name == name.Substring(0, hash)).Skip(int.Parse(name.Substring(hash + 1)) - 1).FirstOrDefault();
		if (target == null)
			Console.WriteLine("No active object named " + name);
		return target;
	}

	// The stand-in for looking at the screen: the active objects, each under its parent, with the
	// text their labels show, where their sliders stand and how full their filled sprites are;
	// `show NAME` shows one object, with where each part of it stands in the world.
	static void Show()
	{
		foreach (GameObject go in StandIn.SceneObjects().Where(o => o.activeInHierarchy && o.transform.parent == null))
			Show(go.transform, 0, false);
	}

	static void Show(Transform t, int depth, bool where)
	{
		GameObject go = t.gameObject;
		UILabel label = go.GetComponent<UILabel>();
		TextMesh mesh = go.GetComponent<TextMesh>();
		string text = label != null && label.enabled ? label.text : mesh != null ? mesh.text : null;
		UISlider slider = go.GetComponent<UISlider>();
		UIFilledSprite filled = go.GetComponent<UIFilledSprite>();
		Vector3 p = t.position;
		Console.WriteLine(new string(' ', depth * 2) + go.name + (text != null ? ": \"" + text + "\"" : "")
			+ (slider != null ? " (slider at " + slider.sliderValue.ToString(CultureInfo.InvariantCulture) + ")" : "")
			+ (filled != null ? " (filled " + filled.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "")
			+ (where ? string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z) : ""));
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Show(child, depth + 1, where);
	}
}
