// Stand-in for the Unity engine (UnityEngine): math types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public partial class AnimationCurve
	{
		readonly List<Keyframe> mKeys = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return mKeys.ToArray(); }
			set { mKeys.Clear(); if (value != null) mKeys.AddRange(value); Sort(); }
		}
		public int length => mKeys.Count;
		public Keyframe this[int index] => mKeys[index];

		void Sort()
		{
			Keyframe[] a = mKeys.ToArray();
			float[] t = Array.ConvertAll(a, k => k.time);
			Array.Sort(t, a);
			mKeys.Clear(); mKeys.AddRange(a);
		}

		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < mKeys.Count && mKeys[i].time < key.time) i++;
			if (i < mKeys.Count && mKeys[i].time == key.time) return -1;
			mKeys.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			int n = mKeys.Count;
			if (n == 0) return 0f;
			// Times before the first key or after the last always give that end key's value here,
			// because this stub has no preWrapMode or postWrapMode; in Unity that clamping holds
			// only for the default wrap modes, and loop or ping-pong modes repeat the curve
			// instead.
			if (time <= mKeys[0].time) return mKeys[0].value;
			if (time >= mKeys[n - 1].time) return mKeys[n - 1].value;
			int i = 1;
			while (mKeys[i].time < time) i++;
			Keyframe k0 = mKeys[i - 1], k1 = mKeys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
				+ (t3 - t2) * k1.inTangent * dt + (-2f * t3 + 3f * t2) * k1.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeStart == timeEnd ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public partial struct Ray
	{
		Vector3 mDirection;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; mDirection = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public Vector3 GetPoint(float distance) => origin + mDirection * distance;
	}

	public partial struct Plane
	{
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normal), ndot = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
