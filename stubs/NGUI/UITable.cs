// Stand-in for NGUI's UITable: Reposition lays the children out in rows of `columns` (0: one
// row), left to right and downwards from the table's origin, each taking the size of the widgets
// it holds (cellWidth/cellHeight when it holds none) plus padding. Inactive children are skipped
// when hideInactive is set; sorting Alphabetic orders them by name. repositionNow asks for a
// Reposition at the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour {
	public enum Sorting { None, Alphabetic }

	public int columns;
	public Vector2 padding = Vector2.zero;
	public float cellWidth = 100f, cellHeight = 100f;
	public bool hideInactive = true;
	public Sorting sorting = Sorting.None;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public List<Transform> GetChildList() { return UIGrid.ChildList(transform, hideInactive, sorting == Sorting.Alphabetic); }

	Vector2 SizeOf(Transform t) {
		float w = 0f, h = 0f;
		foreach (UIWidget wd in t.GetComponentsInChildren<UIWidget>(true)) { w = Mathf.Max(w, wd.width); h = Mathf.Max(h, wd.height); }
		return w > 0f ? new Vector2(w, h) : new Vector2(cellWidth, cellHeight);
	}

	public void Reposition() {
		List<Transform> list = GetChildList();
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in list) {
			Vector2 size = SizeOf(t);
			t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
			x += size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
			if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y -= rowHeight; rowHeight = 0f; }
		}
	}
}
