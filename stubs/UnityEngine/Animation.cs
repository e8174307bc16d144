// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState and AnimationClip (named clips playing over time)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed partial class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 60f;
		public WrapMode wrapMode;
	}

	public sealed partial class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public sealed partial class Animation : Behaviour, IEnumerable
	{
		internal static readonly List<Animation> s_All = new List<Animation>();
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[NonSerialized] readonly List<AnimationState> m_States = new List<AnimationState>();
		[NonSerialized] bool m_AutoPlayed;

		public Animation() { lock (s_All) s_All.Add(this); }

		void Sync() {
			foreach (var c in clip == null ? clips : new List<AnimationClip>(clips) { clip })
				if (c != null && m_States.Find(s => s.name == c.name) == null) m_States.Add(new AnimationState { name = c.name, clip = c });
		}
		public AnimationState this[string name] { get { Sync(); return m_States.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { Sync(); return m_States.ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }
		public int GetClipCount() { Sync(); return m_States.Count; }
		public void AddClip(AnimationClip c, string newName) {
			if (c.name != newName) c = new AnimationClip { m_Name = newName, length = c.length, frameRate = c.frameRate, wrapMode = c.wrapMode };
			clips.Add(c);
			Sync();
		}

		public bool isPlaying { get { Sync(); return m_States.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) {
			var st = this[animation];
			if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var s in m_States) if (s != st) { s.enabled = false; s.time = 0f; }
			st.enabled = true; st.time = 0f; st.weight = 1f;
			return true;
		}
		public void Stop() { Sync(); foreach (var s in m_States) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }

		/// <summary>
		/// Tick only advances each enabled state's time and turns finished states off. No clip data
		/// is sampled onto the object, so animated properties never change here, unlike Unity,
		/// which applies the clip's curves each frame.
		/// </summary>
		void Tick(float dt) {
			if (!m_Enabled || !m_GO.m_InScene || !m_GO.activeInHierarchy) return;
			if (playAutomatically && !m_AutoPlayed) { m_AutoPlayed = true; if (clip != null) Play(); }
			foreach (var s in m_States) {
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
				if (mode == WrapMode.ClampForever) s.time = Math.Min(s.time, s.length);
				else if ((mode == WrapMode.Once || mode == WrapMode.Default) && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) { s.enabled = false; s.time = 0f; }
			}
		}
		internal static void TickAll(float dt) {
			Animation[] all;
			lock (s_All) { s_All.RemoveAll(a => a.m_Destroyed); all = s_All.ToArray(); }
			foreach (var a in all) if (a.m_GO != null) a.Tick(dt);
		}
	}
}
