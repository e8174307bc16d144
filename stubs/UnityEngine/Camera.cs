// Stand-in for the Unity engine (UnityEngine): Camera (main camera lookup, orthographic/perspective projection from its transform)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		float m_Aspect = -1f;

		static List<Camera> Enabled() {
			var l = new List<Camera>();
			foreach (var go in Engine.SceneObjects())
				foreach (var c in go.m_Comps) if (c is Camera cam && cam.m_Enabled && !cam.m_Destroyed) l.Add(cam);
			return l;
		}
		/// <summary>
		/// When no enabled camera is tagged MainCamera, this falls back to the first enabled camera
		/// in scene order. Unity instead returns null in that case.
		/// </summary>
		public static Camera main { get { var l = Enabled(); return l.Find(c => c.m_GO.tag == "MainCamera") ?? (l.Count > 0 ? l[0] : null); } }
		public static Camera[] allCameras { get { return Enabled().ToArray(); } }
		public static int allCamerasCount { get { return Enabled().Count; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { m_Aspect = value; } }
		public void ResetAspect() { m_Aspect = -1f; }

		Vector2 HalfExtents(float z) {
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0) * z;
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			var t = transform;
			var v = Quaternion.Inverse(t.rotation) * (p - t.position);
			var e = HalfExtents(v.z);
			return new Vector3(v.x / e.x * 0.5f + 0.5f, v.y / e.y * 0.5f + 0.5f, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) {
			var e = HalfExtents(p.z);
			var t = transform;
			return t.position + t.rotation * new Vector3((p.x - 0.5f) * 2f * e.x, (p.y - 0.5f) * 2f * e.y, p.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) {
			var r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (p.x - r.x) / r.width, r.height == 0f ? 0f : (p.y - r.y) / r.height, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
	}
}
