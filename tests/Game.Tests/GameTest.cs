using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

// The base of the tests that run the game: each starts from a new process state, as a new start
// of the game would, with its own save folder.
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		NewStart();
	}

	// A new start of the game over the same save folder.
	protected static void NewStart()
	{
		StandIn.Reset();
		ResetStatics(typeof(GameFlowManager).Assembly, t => true);
		ResetStatics(typeof(StandIn).Assembly, t => t.Namespace != "UnityEngine");
		Player.InstallHooks();
	}

	public void Dispose()
	{
		StandIn.Reset();
		Directory.Delete(DataPath, true);
	}

	// Statics outlive a test as they outlive a scene: put every one back to its first value, for the
	// classes and for the generic bases they close (ManagerSingleton<GameManager> and the like).
	static void ResetStatics(Assembly assembly, Func<Type, bool> which)
	{
		var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters && which(t)).ToList();
		foreach (Type t in types.ToList())
			for (Type b = t.BaseType; b != null && b.Assembly == assembly; b = b.BaseType)
				if (b.IsGenericType && !types.Contains(b))
					types.Add(b);
		foreach (Type t in types)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			// Reflection does not run a type initializer twice; a call from IL does.
			if (t.TypeInitializer != null)
			{
				DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	// The active objects of that type, as the game's FindObjectsOfType finds them, and the first.
	protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	protected static T Find<T>() where T : UnityEngine.Object => All<T>().FirstOrDefault();

	// A line of the player's typed commands, as the player runs it.
	protected static void Play(params string[] commands)
	{
		foreach (string command in commands)
			Player.Run(command);
	}
}
