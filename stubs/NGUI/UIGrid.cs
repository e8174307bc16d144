// NGUI replacement (stand-in for the NGUI library): UIGrid, lays its children out in cells of cellWidth x cellHeight,
// maxPerLine to a line, along its arrangement.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; ++i)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
			Transform t = children[i];
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cell * cellWidth, -line * cellHeight, t.localPosition.z)
				: new Vector3(line * cellWidth, -cell * cellHeight, t.localPosition.z);
		}
	}
}
