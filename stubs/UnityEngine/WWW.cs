// Stand-in for the Unity engine (outside code): WWW (file:// and loopback http:// only) and AssetBundle in the stand-in's text format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly int readyFrame;
		byte[] data;
		string err;
		AssetBundle bundle;

		// Read at once; the result shows on the next frame.
		public WWW(string url)
		{
			readyFrame = Time.frameCount + 1;
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string path = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
					if (File.Exists(path)) data = File.ReadAllBytes(path);
					else err = "Couldn't open file " + path;
				}
				else
				{
					Uri u = new Uri(url);
					// Any other scheme or host fails here with a name-resolution error, and a
					// loopback request blocks until it is done. Unity's WWW fetches from any host
					// in the background.
					if ((u.Scheme != "http" && u.Scheme != "https") || !u.IsLoopback) err = "Couldn't resolve host name";
					else
					{
						HttpResponseMessage r = client.GetAsync(u).GetAwaiter().GetResult();
						if (r.IsSuccessStatusCode) data = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { err = e.Message; }
		}

		public bool isDone => Time.frameCount >= readyFrame;
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone && data != null ? data : new byte[0];
		public AssetBundle assetBundle => bundle ?? (bundle = isDone && data != null ? AssetBundle.Parse(data) : null);
		public void Dispose() { data = null; bundle = null; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;
		public AssetBundle assetBundle => bundle;
	}

	public class AssetBundleRequest : AsyncOperation { }

	// The stand-in's bundle: UTF-8 text, one asset a line as "name<TAB>type", the first line the main asset.
	// A GameObject line is the Resources prefab of that name if the prefab hook knows it, else a blank object.
	public sealed class AssetBundle : Object
	{
		readonly List<Object> assets = new List<Object>();

		internal static AssetBundle Parse(byte[] bytes)
		{
			AssetBundle b = new AssetBundle();
			foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string line = raw.Trim('\r', '\uFEFF');
				if (line.Trim().Length == 0) continue;
				int tab = line.IndexOf('\t');
				if (tab <= 0) { Debug.LogError("The asset bundle can't be loaded: it is not in the stand-in bundle format."); return null; }
				b.assets.Add(Make(line.Substring(0, tab), line.Substring(tab + 1).Trim()));
			}
			return b.assets.Count > 0 ? b : null;
		}

		static Object Make(string name, string type)
		{
			Object o;
			switch (type)
			{
				case "Texture2D": case "Texture": o = new Texture2D(2, 2); break;
				case "AudioClip": o = new AudioClip(); break;
				case "Material": o = new Material(); break;
				case "Font": o = new Font(); break;
				case "GameObject":
					Engine.assetMode++;
					try { o = StandIn.PrefabHook?.Invoke(name) as GameObject ?? new GameObject(name); }
					finally { Engine.assetMode--; }
					break;
				default: o = new TextAsset(); break;
			}
			o.name = name;
			return o;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) =>
			new AssetBundleCreateRequest { bundle = Parse(binary), readyFrame = Time.frameCount + 1 };

		public Object mainAsset => assets.Count > 0 ? assets[0] : null;
		public Object[] LoadAll() => assets.ToArray();
		/// <summary>
		/// This stub ignores the name and type and loads nothing, unlike Unity, which loads the
		/// named asset over the following frames.
		/// </summary>
		public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { readyFrame = Time.frameCount + 1 };
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object a in assets) Object.DestroyImmediate(a);
			assets.Clear();
		}
	}
}
