// Stand-in for the Unity engine (UnityEngine): attributes, enums, assets (TextAsset, Shader, Material, Texture, Font, AudioClip), colliders, RaycastHit
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed partial class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed partial class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : Attribute
	{
		internal readonly Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	/// <summary>
	/// Only some of Unity's KeyCode members exist here; those listed keep Unity's numbers.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public partial class TextAsset : Object
	{
		internal byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { var s = Encoding.UTF8.GetString(m_Bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public override string ToString() { return text; }
	}

	public sealed partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name) {
			// Any name gives a shader here, made and cached on first request; Unity's Shader.Find
			// returns null when no shader has that name.
			lock (s_Shaders) { if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { m_Name = name }; return s; }
		}
	}

	public partial class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; m_Name = shader?.name; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue; m_Name = source.name; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = -1;
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed partial class AudioClip : Object { }

	public sealed partial class Font : Object
	{
		public Font() { }
		public Font(string name) { m_Name = name; }
		/// <summary>
		/// Always true in this stub; Unity reports false for fonts that are not dynamic.
		/// </summary>
		public bool dynamic { get { return true; } }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				var t = transform; Vector3 e = size * 0.5f;
				var b = new Bounds(t.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public partial struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Only the collider's transform is used here; Unity returns the attached Rigidbody's
		/// transform when there is one.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
