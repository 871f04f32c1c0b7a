using UnityEngine;

/// <summary>
/// The costume tab of the store.
/// </summary>
public class UIMeController : MonoBehaviour {

	public int selectedStyle = 0;

	public void Reset() {
	}

	public void Release() {
	}

	/// <summary>
	/// Clears the highlight of every style swatch.
	/// </summary>
	public void DeselectAllStyles() {
		UIStyleControl[] styles = GetComponentsInChildren<UIStyleControl>(true);
		for (int i = 0; i < styles.Length; i++) {
			if (styles[i].selectedSprite != null)
				styles[i].selectedSprite.enabled = false;
		}
	}

	public void ChangeStyle(int style) {
		selectedStyle = style;
	}
}
