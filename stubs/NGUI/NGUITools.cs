// NGUI replacement (stand-in for the NGUI library): NGUITools (creating and finding UI objects) and NGUIMath
// (widget bounds).
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)UnityEngine.Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go);
		// NGUI names the new child by its type without the UI prefix (Sprite for UISprite), while
		// this stub keeps the full type name.
		child.name = typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static Camera FindCameraForLayer(int layer)
	{
		UICamera ui = UICamera.FindCameraForLayer(layer);
		if (ui != null) return ui.cachedCamera;
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		foreach (Camera cam in Camera.allCameras)
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	// There is no audio device in this build: nothing is played.
	public static void PlaySound(AudioClip clip, float volume, float pitch) { }

	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f) { c.r *= c.a; c.g *= c.a; c.b *= c.a; }
		return c;
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		if (relativeTo != null && content != null && content.gameObject.activeInHierarchy)
		{
			foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
			{
				if (!w.enabled) continue;
				foreach (Vector3 corner in w.worldCorners)
				{
					Vector3 p = relativeTo.InverseTransformPoint(corner);
					min = any ? Vector3.Min(min, p) : p;
					max = any ? Vector3.Max(max, p) : p;
					any = true;
				}
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
