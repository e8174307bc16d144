// NGUI replacement (stand-in for the NGUI library): UIRoot, the top of a UI hierarchy; scales it so that manualHeight
// virtual pixels fill the 2 world units of an orthographic camera of size 1.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static readonly List<UIRoot> list = new List<UIRoot>();

	public static UIRoot instance { get { return list.Count > 0 ? list[0] : null; } }

	public int manualWidth = 1280;
	public int manualHeight = 720;

	void OnEnable()
	{
		list.Add(this);
		Update();
	}

	void OnDisable() { list.Remove(this); }

	void Update()
	{
		if (manualHeight <= 0) return;
		float s = 2f / manualHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}
