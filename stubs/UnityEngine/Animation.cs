// Stand-in for the Unity engine (outside code): Animator (parameter store), legacy Animation with play state over clip lengths, AnimationCurve.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		T Get<T>(string name) => parameters.TryGetValue(name, out object v) && v is T t ? t : default;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => Get<bool>(name);
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => Get<float>(name);
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => Get<int>(name);
		public void SetTrigger(string name) => parameters[name] = true;
	}

	public sealed class AnimationClip : Object
	{
		internal float len;
		public WrapMode wrapMode;
		public float length => len;
		// The clip lasts until the last key of its longest curve.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.keys.Length > 0) len = Math.Max(len, curve.keys[curve.keys.Length - 1].time);
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		internal double start;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length => clip.length;
		public bool enabled { get => playing; set { if (value && !playing) start = Time.t; playing = value; } }
		public float time
		{
			get => playing ? (float)((Time.t - start) * speed) : 0f;
			set => start = Time.t - value / (speed != 0f ? speed : 1f);
		}
		internal WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip.wrapMode;
		internal bool Running
		{
			get
			{
				if (!playing) return false;
				WrapMode w = Wrap;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Math.Abs(time) < length;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		internal List<AnimationClip> clips = new List<AnimationClip>();
		internal List<string> clipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states != null) return states;
				states = new Dictionary<string, AnimationState>();
				for (int i = 0; i < clips.Count; i++)
					if (clips[i] != null) states[clipNames[i]] = new AnimationState { owner = this, clip = clips[i], name = clipNames[i] };
				return states;
			}
		}

		internal override void EngineAwake() { if (playAutomatically && clip != null) Play(clip.name); }

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
			States[newName] = new AnimationState { owner = this, clip = clip, name = newName };
		}
		public AnimationState this[string name] => name != null && States.TryGetValue(name, out AnimationState s) ? s : null;
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) => this[name] != null && this[name].Running;
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in States.Values) if (o.layer == s.layer) o.playing = false;
			s.playing = true;
			s.start = Time.t;
			return true;
		}
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Stop() { foreach (AnimationState s in States.Values) s.playing = false; }
		public void Sample() { }
		public IEnumerator GetEnumerator() => new List<AnimationState>(States.Values).GetEnumerator();
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
		public AnimationCurve() : this(new Keyframe[0]) { }

		// Cubic Hermite between neighbouring keys, using the out-tangent of the left key and the in-tangent of the right key;
		// clamped outside the key range.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 0;
			while (time > keys[i + 1].time) i++;
			Keyframe k0 = keys[i], k1 = keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
