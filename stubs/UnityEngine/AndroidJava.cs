// Stand-in for the Unity engine (outside code): AndroidJavaObject/AndroidJavaClass, routed to C# classes marked [JavaClass("java.class.Name")].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The stand-in's own marker (not Unity API): the C# class that plays the named Java class.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string Name;
		public JavaClassAttribute(string name) { Name = name; }
	}

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
		internal Type type;
		internal object instance;
		internal string className;

		internal static Type Find(string name)
		{
			if (classes.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type x in types)
				{
					JavaClassAttribute j = x.GetCustomAttribute<JavaClassAttribute>();
					if (j != null) classes[j.Name] = x;
				}
			}
			// An unknown Java class is logged once and its calls give null or default, where Unity
			// throws an AndroidJavaException.
			if (!classes.TryGetValue(name, out t)) { Debug.LogWarning("AndroidJavaObject: no stand-in for Java class " + name); classes[name] = null; }
			return t;
		}

		protected AndroidJavaObject() { }
		internal AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); className = type.GetCustomAttribute<JavaClassAttribute>()?.Name ?? type.Name; }
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			type = Find(className);
			if (type == null) return;
			args = args ?? new object[0];
			ConstructorInfo c = type.GetConstructors().FirstOrDefault(k => k.GetParameters().Length == args.Length);
			if (c == null) { Warn("constructor with " + args.Length + " arguments"); return; }
			instance = c.Invoke(Fit(c.GetParameters(), args));
		}

		static object FitOne(object a, Type p)
		{
			if (a is AndroidJavaObject j && !p.IsInstanceOfType(a)) a = j.instance;
			return a == null || p.IsInstanceOfType(a) ? a : Convert.ChangeType(a, p);
		}
		static object[] Fit(ParameterInfo[] ps, object[] args) => args.Select((a, i) => FitOne(a, ps[i].ParameterType)).ToArray();
		void Warn(string what)
		{
			if (!(instance is CurrentActivity)) Debug.LogWarning("AndroidJavaObject: " + className + " has no stand-in " + what);
		}

		// A method by name and argument count; else a property or field (read with no argument, written with one).
		object Forward(string name, object[] args, bool isStatic)
		{
			if (type == null) return null;
			args = args ?? new object[0];
			BindingFlags f = BindingFlags.Public | (isStatic || instance == null ? BindingFlags.Static : BindingFlags.Instance);
			object target = (f & BindingFlags.Static) != 0 ? null : instance;
			try
			{
				MethodInfo m = type.GetMethods(f).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				if (m != null) return m.Invoke(target, Fit(m.GetParameters(), args));
				PropertyInfo p = type.GetProperty(name, f);
				FieldInfo fi = type.GetField(name, f);
				if (args.Length == 0 && p != null) return p.GetValue(target);
				if (args.Length == 0 && fi != null) return fi.GetValue(target);
				if (args.Length == 1 && p != null) { p.SetValue(target, FitOne(args[0], p.PropertyType)); return null; }
				if (args.Length == 1 && fi != null) { fi.SetValue(target, FitOne(args[0], fi.FieldType)); return null; }
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			// A missing member only warns and gives null, where Unity throws.
			Warn("member " + name);
			return null;
		}

		static R As<R>(object v)
		{
			if (v == null) return default;
			if (typeof(R) == typeof(AndroidJavaObject) && !(v is AndroidJavaObject)) return (R)(object)new AndroidJavaObject(v);
			if (v is R r) return r;
			return (R)Convert.ChangeType(v, typeof(R));
		}

		public void Call(string methodName, params object[] args) => Forward(methodName, args, false);
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => As<ReturnType>(Forward(methodName, args, false));
		public FieldType GetStatic<FieldType>(string fieldName) => As<FieldType>(Forward(fieldName, null, true));
		/// <summary>
		/// Frees nothing; Unity's Dispose releases the Java object reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { this.className = className; type = Find(className); }
	}

	// The Java side that Unity itself provides: the player class and its activity, whose unknown calls do nothing.
	[JavaClass("com.unity3d.player.UnityPlayer")]
	internal sealed class UnityPlayerJava
	{
		public static CurrentActivity currentActivity = new CurrentActivity();
	}

	[JavaClass("android.app.Activity")]
	internal sealed class CurrentActivity { }
}
