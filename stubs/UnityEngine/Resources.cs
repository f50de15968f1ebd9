// Stand-in for the Unity engine (outside code): Resources (prefab builders through StandIn.PrefabHook, else files under StandIn.ResourcesFolder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public string text => Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3", ".aif" };

		internal static void Reset() => cache.Clear();
		internal static void Forget(Object o)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(kv.Value, o)) cache.Remove(kv.Key);
		}

		// An asset by kind of file: text or bytes, a blank texture, a blank clip; named after the file.
		internal static Object FromFile(string name, string ext, byte[] data)
		{
			ext = ext.ToLowerInvariant();
			Object o;
			if (Array.IndexOf(ImageExt, ext) >= 0) { Texture2D t = new Texture2D(2, 2); t.LoadImage(data); o = t; }
			else if (Array.IndexOf(AudioExt, ext) >= 0) o = new AudioClip();
			else o = new TextAsset { data = data ?? new byte[0] };
			o.name = name;
			return o;
		}

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object hit) && hit != null) return hit;
			Object o = null;
			if (StandIn.PrefabHook != null)
			{
				Engine.assetMode++;
				try { o = StandIn.PrefabHook(path); }
				catch (Exception e) { Debug.LogException(e); }
				finally { Engine.assetMode--; }
			}
			if (o == null)
			{
				string full = Path.Combine(StandIn.ResourcesFolder, path.Replace('/', Path.DirectorySeparatorChar));
				string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir))
						if (Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta")) { o = FromFile(file, Path.GetExtension(f), File.ReadAllBytes(f)); break; }
			}
			if (o != null) cache[path] = o;
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>
		/// This stub only drops the asset from the load cache, while Unity also frees the asset's
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) => Forget(assetToUnload);
		/// <summary>
		/// This stub frees nothing and is done at once, while Unity releases assets that are no
		/// longer referenced and finishes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { readyFrame = 0 };
	}
}
