/*
 * Holds only a private label reference and adds no behavior.
 */
using UnityEngine;

public class UIFontsizeFix : MonoBehaviour {
	private UILabel label;
}
