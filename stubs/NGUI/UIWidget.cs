// Stand-in for NGUI's UIWidget: a drawn rectangle's data (color and alpha, size, depth, aspect
// ratio). isVisible tells whether it would show: enabled, active, under enabled panels, and not
// faded out.
using UnityEngine;

public class UIWidget : UIRect {
	public Color color = Color.white;
	public int depth;
	public float aspectRatio = 1f;
	public int width = 100, height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public bool isVisible {
		get {
			if (!enabled || !gameObject.activeInHierarchy || finalAlpha <= 0.001f) return false;
			for (Transform t = transform; t != null; t = t.parent) { UIPanel p = t.GetComponent<UIPanel>(); if (p != null && !p.enabled) return false; }
			return true;
		}
	}
}
