// Stand-in for the Unity engine (outside code): AudioSource and AudioClip (no sound; play state kept over the clip length, in real time).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float len = 1f;
		public float length => len;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, len = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] double start, oneShotEnd;

		static double Now => Time.rt;
		float Length => clip == null ? 0f : clip.length / Math.Max(Math.Abs(pitch), 1e-3f);
		double Elapsed => playing ? Math.Max(Now - start, 0) : 0;

		internal override void EngineAwake() { if (playOnAwake && enabled && clip != null) Play(); }

		public bool isPlaying => (playing && (loop || Elapsed < Length)) || Now < oneShotEnd;
		public float time
		{
			get
			{
				if (clip == null || !playing) return 0f;
				double pos = Elapsed * Math.Abs(pitch);
				return (float)(loop ? pos % Math.Max(clip.length, 1e-3f) : Math.Min(pos, clip.length));
			}
			set { if (playing) start = Now - value / Math.Max(Math.Abs(pitch), 1e-3f); }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true; start = Now;
		}
		public void PlayDelayed(float delay)
		{
			Play(); start += delay;
		}
		/// <summary>
		/// volumeScale is ignored and a one-shot only lengthens isPlaying, where Unity plays the
		/// clip at that scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Max(Math.Abs(pitch), 1e-3f));
		}
		public void Stop() { playing = false; oneShotEnd = 0; }
	}
}
