// Stand-in for the Unity engine (outside code): renderers, materials, textures, cameras, lights, text meshes, particles, GUI (no drawing).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;
		// The first read of material gives this renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		internal Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object
	{
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
		/// <summary>
		/// The format and mipmap flags are ignored in this stub, unlike Unity, which creates the
		/// texture in that format and, if asked, with a mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		// Reads the size from a PNG header if there is one.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			// This stub returns true for any data and decodes no pixels; only a PNG header changes
			// the size, so a JPG keeps its old size. Unity decodes PNG and JPG images and returns
			// false when the data can't be decoded.
			return true;
		}
	}

	public sealed class TextMesh : Component { public string text = ""; }

	public sealed class Light : Behaviour { public float intensity = 1f, range = 10f, spotAngle = 30f; }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fov { get => fieldOfView; set => fieldOfView = value; }

		static Camera[] Enabled()
		{
			System.Collections.Generic.List<Camera> list = new System.Collections.Generic.List<Camera>();
			foreach (GameObject g in Engine.world)
				if (Engine.Live(g) && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is Camera cam && cam.enabled && !cam.destroyed) list.Add(cam);
			return list.ToArray();
		}
		public static Camera main => Array.Find(Enabled(), c => c.tag == "MainCamera");
		public static Camera[] allCameras => Enabled();
		public static Camera current => null;

		// The camera's pixel rectangle, and its half extents in camera space at distance 1 (perspective) or absolute (orthographic).
		void Frustum(out float px, out float py, out float pw, out float ph, out float hx, out float hy)
		{
			px = rect.x * Screen.width; py = rect.y * Screen.height; pw = rect.width * Screen.width; ph = rect.height * Screen.height;
			float aspect = ph > 0 ? pw / ph : 1f;
			hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			hx = hy * aspect;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Frustum(out float px, out float py, out float pw, out float ph, out float hx, out float hy);
			float nx = (position.x - px) / pw * 2f - 1f, ny = (position.y - py) / ph * 2f - 1f;
			Transform t = transform;
			if (orthographic) return new Ray(t.position + t.rotation * new Vector3(nx * hx, ny * hy, nearClipPlane), t.forward);
			Vector3 d = new Vector3(nx * hx, ny * hy, 1f);
			return new Ray(t.position + t.rotation * (d * nearClipPlane), t.rotation * d);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Frustum(out float px, out float py, out float pw, out float ph, out float hx, out float hy);
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float div = orthographic ? 1f : (l.z != 0f ? l.z : 1e-6f);
			return new Vector3(px + (l.x / (div * hx) + 1f) * 0.5f * pw, py + (l.y / (div * hy) + 1f) * 0.5f * ph, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Frustum(out float px, out float py, out float pw, out float ph, out float hx, out float hy);
			float nx = (position.x - px) / pw * 2f - 1f, ny = (position.y - py) / ph * 2f - 1f, z = position.z;
			float k = orthographic ? 1f : z;
			return transform.position + transform.rotation * new Vector3(nx * hx * k, ny * hy * k, z);
		}
	}

	// Play state on scaled time over the duration; Unity's defaults: looping, playing on awake, 5 s.
	public sealed class ParticleSystem : Component
	{
		public bool loop = true, playOnAwake = true;
		public float emissionRate = 10f;
		internal float dur = 5f;
		[NonSerialized] bool playing;
		[NonSerialized] double start;
		internal override void EngineAwake() { if (playOnAwake) Play(); }
		public bool isPlaying => playing && (loop || Time.t - start < dur);
		public bool IsAlive() => isPlaying;
		public void Play() { if (!isPlaying) { playing = true; start = Time.t; } }
		public void Stop() => playing = false;
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		/// <summary>
		/// Both do nothing here, unlike Unity's legacy emitter, which clears or emits particles.
		/// </summary>
		public void ClearParticles() { }
		public void Emit() { }
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public float distance { get; set; }
	}

	public sealed class NavMeshAgent : Behaviour
	{
		public bool SamplePathPosition(int passableMask, float maxDistance, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = transform.position, distance = 0f };
			return false;
		}
	}

	public sealed class Font : Object { }
	public sealed class GUISkin : ScriptableObject { public Font font { get; set; } }
	public class GUI
	{
		static GUISkin defaultSkin;
		public static GUISkin skin => defaultSkin ?? (defaultSkin = ScriptableObject.CreateInstance<GUISkin>());
		/// <summary>
		/// This stub never reports a click and draws nothing, unlike Unity, which returns true on
		/// the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
	}
}
