// Stand-in for NGUI's NGUITools: the helper the game calls (activating an object's children).
using UnityEngine;

public static class NGUITools {
	/// <summary>Activates or deactivates each direct child of go.</summary>
	public static void SetActiveChildren(GameObject go, bool state) {
		foreach (Transform child in go.transform) child.gameObject.SetActive(state);
	}
}
