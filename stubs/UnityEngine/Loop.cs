// Stand-in for the Unity engine (outside code): the player loop (lifecycle messages, coroutines, destroys, level loads, cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> world = new List<GameObject>();   // scene objects in creation order
		internal static int assetMode, loadMode;
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<string[]> javaMessages = new List<string[]>();
		internal static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		static readonly List<string> levels = new List<string>();
		static bool inEndOfFrame;

		internal static bool Live(GameObject g) => !g.isAsset && !g.pending && !g.destroyed;

		internal static void Reset()
		{
			foreach (GameObject g in world) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			world.Clear(); toDestroy.Clear(); coroutines.Clear(); javaMessages.Clear(); loads.Clear(); levels.Clear();
			assetMode = loadMode = 0;
			inEndOfFrame = false;
		}

		// ---- messages: found by name on the concrete type, walking base types; the most derived declaration wins
		sealed class Receiver { internal MethodInfo zero; internal readonly List<(MethodInfo m, Type p)> one = new List<(MethodInfo, Type)>(); }
		static readonly Dictionary<(Type, string), Receiver> receivers = new Dictionary<(Type, string), Receiver>();
		static Receiver Find(Type t, string name)
		{
			if (receivers.TryGetValue((t, name), out Receiver r)) return r;
			for (Type c = t; c != null && c != typeof(MonoBehaviour) && r == null; c = c.BaseType)
				foreach (MethodInfo m in c.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.ContainsGenericParameters) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					r = r ?? new Receiver();
					if (ps.Length == 0) r.zero = m; else r.one.Add((m, ps[0].ParameterType));
				}
			return receivers[(t, name)] = r;
		}

		internal static bool Invoke(MonoBehaviour mb, string name, object arg)
		{
			Receiver r = Find(mb.GetType(), name);
			if (r == null) return false;
			MethodInfo one = null;
			foreach (var (m, p) in r.one)
				if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) { one = m; break; }
			MethodInfo pick = arg == null ? r.zero ?? one : one ?? r.zero;
			if (pick == null) return false;
			try { pick.Invoke(mb, pick == one ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			bool any = false;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Invoke(mb, name, arg);
			return any;
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			void Walk(GameObject g) { list.Add(g); foreach (Transform c in g.tr.children.ToArray()) Walk(c.go); }
			Walk(root);
			return list;
		}

		internal static T[] Collect<T>(GameObject go, bool recurse, bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			void Walk(GameObject g)
			{
				if (recurse && !includeInactive && !g.activeInHierarchy) return;
				foreach (Component c in g.comps) if (c is T t && !c.destroyed) list.Add(t);
				if (recurse) foreach (Transform c in g.tr.children) Walk(c.go);
			}
			Walk(go);
			return list.ToArray();
		}

		// ---- lifecycle
		internal static void Attach(GameObject go, Component c) { c.go = go; go.comps.Add(c); }

		internal static void Added(Component c)
		{
			if (Live(c.go) && c.go.activeInHierarchy) WakeComponent(c);
		}

		static void WakeComponent(Component c)
		{
			if (c is MonoBehaviour mb) Wake(mb);
			else if (!c.engineAwoken && !c.destroyed) { c.engineAwoken = true; c.EngineAwake(); }
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Invoke(mb, "Awake", null); }
			if (mb.destroyed || !mb.go.activeInHierarchy) return;
			if (mb.enabledField && !mb.onEnabled) { mb.onEnabled = true; mb.enabledFrame = Time.frameCount; Invoke(mb, "OnEnable", null); }
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.onEnabled) { mb.onEnabled = false; Invoke(mb, "OnDisable", null); }
		}

		static void WakeObject(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (g.activeInHierarchy) WakeComponent(c);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was) return;
			foreach (GameObject g in Tree(go))
			{
				if (!Live(g)) continue;
				if (now) WakeObject(g);
				else foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour mb) { Sleep(mb); StopCoroutines(mb); }
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !Live(b.go) || !b.go.activeInHierarchy) return;
			if (!b.enabledField) Sleep(mb);
			else if (mb.awoken) Wake(mb);
		}

		// ---- destroy
		internal static void Destroy(Object o, bool now)
		{
			if (o == null) return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed (" + o.name + "); destroy the game object instead.");
				return;
			}
			if (now) DestroyNow(o);
			else if (!toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				DestroyTree(go);
				go.tr.parentT?.children.Remove(go.tr);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && Live(c.go))
				{
					Sleep(mb);
					if (mb.awoken) Invoke(mb, "OnDestroy", null);
					StopCoroutines(mb);
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else
			{
				o.destroyed = true;
				Resources.Forget(o);
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			if (Live(go))
			{
				Component[] cs = go.comps.ToArray();
				foreach (Component c in cs) if (c is MonoBehaviour mb) Sleep(mb);
				foreach (Component c in cs)
					if (c is MonoBehaviour mb && !mb.destroyed) { if (mb.awoken) Invoke(mb, "OnDestroy", null); StopCoroutines(mb); }
			}
			foreach (Transform t in go.tr.children.ToArray()) DestroyTree(t.go);
			go.destroyed = true;
			foreach (Component c in go.comps) c.destroyed = true;
			if (go.isAsset) Resources.Forget(go);
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("Coroutine 'null' couldn't be started!"); return null; }
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { it = routine, owner = mb };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			object y;
			try
			{
				if (!co.it.MoveNext()) { Finish(co); return; }
				y = co.it.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(co); return; }
			co.kind = 0;
			co.frame = Time.frameCount + 1;
			switch (y)
			{
				case WaitForSeconds w: co.kind = 1; co.until = Time.t + w.seconds; break;
				case WaitForEndOfFrame _: co.kind = 2; if (!inEndOfFrame) co.frame = Time.frameCount; break;
				case Coroutine c: Wait(co, c); break;
				case IEnumerator e: Wait(co, StartCoroutine(co.owner, e)); break;
				case AsyncOperation op: co.kind = 4; co.ready = () => op.isDone; break;
				case WWW w: co.kind = 4; co.ready = () => w.isDone; break;
			}
		}

		static void Wait(Coroutine co, Coroutine inner)
		{
			if (inner == null || inner.done) return;
			co.kind = 3;
			inner.waiter = co;
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			Coroutine w = co.waiter;
			co.waiter = null;
			if (w != null && !w.done) Step(w);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				MonoBehaviour o = co.owner;
				if (o.destroyed || o.go.destroyed || !o.go.activeInHierarchy) { co.done = true; continue; }
				bool due = Time.frameCount >= co.frame && (endOfFrame ? co.kind == 2
					: co.kind == 0 || (co.kind == 1 && Time.t >= co.until - 1e-6) || (co.kind == 4 && co.ready()));
				if (due) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			inEndOfFrame = false;
		}

		// ---- the frame
		static void Pass(string message, bool start = false)
		{
			foreach (GameObject g in world.ToArray())
			{
				if (!Live(g) || !g.activeInHierarchy) continue;
				List<Component> cs = g.comps;
				for (int i = 0; i < cs.Count; i++)
				{
					if (!(cs[i] is MonoBehaviour mb) || mb.destroyed || !mb.onEnabled || (start ? mb.started : !mb.started || mb.enabledFrame == Time.frameCount)) continue;
					if (start) mb.started = true;
					Invoke(mb, message, null);
				}
			}
		}

		/// <summary>
		/// No OnGUI or rendering pass runs here, while Unity calls OnGUI and renders between
		/// LateUpdate and the end-of-frame coroutines.
		/// </summary>
		internal static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			Pass("Start", true);
			List<string[]> msgs = new List<string[]>(javaMessages);
			javaMessages.Clear();
			foreach (string[] m in msgs)
			{
				GameObject target = GameObject.Find(m[0]);
				if (target != null) target.SendMessage(m[1], m[2]);
				else Debug.Log("SendMessage: object " + m[0] + " not found!");
			}
			while (Time.BeginFixedStep())
			{
				Pass("FixedUpdate");
				Physics.Step();
				Time.EndFixedStep();
			}
			Pass("Update");
			RunCoroutines(false);
			Pass("LateUpdate");
			RunCoroutines(true);
			// Delayed destroys run after LateUpdate and after the end-of-frame coroutines, so
			// those coroutines still see the object; Unity destroys after the Update loop, before
			// rendering and before WaitForEndOfFrame resumes.
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			// Loads asked for during these loads wait for the end of the next frame.
			var requested = loads.ToArray();
			loads.Clear();
			foreach (var l in requested)
			{
				Load(l.name, l.additive);
				// An async load completes within this single frame and isDone is true from here
				// on, where Unity spreads the load over several frames.
				if (l.op != null) l.op.readyFrame = Time.frameCount;
			}
			world.RemoveAll(g => g.destroyed);
		}

		// ---- level loads
		internal static bool Load(string name, bool additive)
		{
			List<GameObject> old = additive ? new List<GameObject>()
				: world.Where(g => !g.destroyed && g.tr.parentT == null && !g.keep && !g.pending).ToList();
			bool ok;
			loadMode++;
			try { ok = StandIn.SceneHook != null && StandIn.SceneHook(name); }
			catch (Exception e) { Debug.LogException(e); ok = true; }
			finally { loadMode--; }
			if (!ok)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings. To add a level to the build settings use the menu File->Build Settings...");
				foreach (GameObject g in world) if (g.pending) g.destroyed = true;
				world.RemoveAll(g => g.destroyed);
				Application.loading = loads.Count > 0;
				return false;
			}
			foreach (GameObject g in old) DestroyNow(g);
			if (!levels.Contains(name)) levels.Add(name);
			if (!additive) Application.levelName = name;
			List<GameObject> created = world.Where(g => g.pending).ToList();
			foreach (GameObject g in created) g.pending = false;
			foreach (GameObject g in created) if (!g.destroyed && g.activeInHierarchy) WakeObject(g);
			Application.loading = loads.Count > 0;
			foreach (GameObject g in world.ToArray())
				if (Live(g) && g.activeInHierarchy) Send(g, "OnLevelWasLoaded", levels.IndexOf(name));
			world.RemoveAll(g => g.destroyed);
			return true;
		}

		// ---- Instantiate: deep clone of a GameObject tree, references into the tree pointing at the clones
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> kv in map.ToArray())
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map);
			root.name = src.name + "(Clone)";
			root.tr.lp = pos ?? src.tr.position;
			root.tr.lr = rot ?? src.tr.rotation;
			if (Live(root))
				foreach (GameObject g in Tree(root)) if (!g.destroyed && g.activeInHierarchy) WakeObject(g);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
			if (parent != null) { g.tr.parentT = parent; parent.children.Add(g.tr); }
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				map[c] = n;
			}
			foreach (Transform child in src.tr.children) CloneTree(child.go, g.tr, map);
			return g;
		}

		static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return true;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = EngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return r;
			}
			if (v is IList list)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in list) r.Add(CopyValue(e, map, depth));
				return r;
			}
			if (depth > 7) return null;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, t, map, depth + 1);
			return n;
		}
	}
}
