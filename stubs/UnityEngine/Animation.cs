// Stand-in for the Unity engine (outside code): Animator (parameter store), legacy Animation with play state (blank clips: only a looping one keeps playing), AnimationCurve.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		T Get<T>(string name) => parameters.TryGetValue(name, out object v) && v is T t ? t : default;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => Get<bool>(name);
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => Get<float>(name);
	}

	public sealed class AnimationClip : Object { }

	public sealed class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		/// <summary>
		/// A state counts as playing here only while the Animation's own wrapMode is Loop, PingPong
		/// or ClampForever, because the clips have no length; Unity keeps a Once clip playing until
		/// its length has passed.
		/// </summary>
		internal bool Running
		{
			get
			{
				WrapMode w = owner.wrapMode;
				return playing && (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever);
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
					if (clips[i] != null) states[clipNames[i]] = new AnimationState { owner = this, clip = clips[i] };
				return states;
			}
		}

		internal override void EngineAwake() { if (playAutomatically && clip != null) Play(clip.name); }

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
			States[newName] = new AnimationState { owner = this, clip = clip };
		}
		public AnimationState this[string name] => name != null && States.TryGetValue(name, out AnimationState s) ? s : null;
		public AnimationClip GetClip(string name) => this[name]?.clip;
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
			return true;
		}
		/// <summary>
		/// fadeLength is ignored and the switch happens at once, where Unity blends the clips over
		/// that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Stop() { foreach (AnimationState s in States.Values) s.playing = false; }
		/// <summary>
		/// Does nothing, where Unity applies the current animation state to the object.
		/// </summary>
		public void Sample() { }
		public IEnumerator GetEnumerator() => new List<AnimationState>(States.Values).GetEnumerator();
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }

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
