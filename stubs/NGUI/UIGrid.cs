// Stand-in for NGUI's UIGrid: Reposition puts the children on a grid of cellWidth x cellHeight
// cells, along a row (Horizontal) or a column (Vertical), wrapping after maxPerLine (0: never).
// Inactive children are skipped when hideInactive is set. repositionNow asks for a Reposition at
// the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public Sorting sorting = Sorting.None;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public List<Transform> GetChildList() { return ChildList(transform, hideInactive, sorting == Sorting.Alphabetic); }

	/// <summary>The children to lay out (UIGrid's and UITable's): active ones only when asked, by name when asked.</summary>
	internal static List<Transform> ChildList(Transform parent, bool hideInactive, bool byName) {
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public void Reposition() {
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) {
			int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 p = list[i].localPosition;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -across * cellHeight, p.z)
				: new Vector3(across * cellWidth, -along * cellHeight, p.z);
		}
	}
}
