// Stand-in for the Unity engine (outside code): GameObject (components, activation, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, keep, isAsset, pending;
		int layerIndex;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.assetMode > 0;
			pending = !isAsset && Engine.loadMode > 0;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			if (!isAsset) Engine.world.Add(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		/// <summary>
		/// Any number is kept, where Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get => layerIndex; set => layerIndex = value; }
		/// <summary>
		/// Any string is taken, where Unity throws for a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get => tagName; set => tagName = value; }
		public bool activeSelf => active;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentT)
					if (!t.go.active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
		public T[] GetComponents<T>() where T : Component => Engine.Collect<T>(this, false, true);
		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in Engine.Collect<Component>(this, true, false))
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component => GetComponentInChildren(typeof(T)) as T;
		public T[] GetComponentsInChildren<T>() where T : Component => Engine.Collect<T>(this, true, false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => Engine.Collect<T>(this, true, includeInactive);

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in Engine.Tree(this))
				if (g == this || g.activeInHierarchy) any |= Engine.Send(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Active objects only; a name with '/' is the chain of parents ending at the object, and a leading '/' ties it to a root object.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.world)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				if (parts.Length == 1) return go;
				Transform t = go.tr;
				int i = parts.Length - 1;
				for (; i > 0 && t.parentT != null && t.parentT.go.name == parts[i - 1]; i--) t = t.parentT;
				if (i == 0 && (!name.StartsWith("/") || t.parentT == null)) return go;
			}
			return null;
		}
	}
}
