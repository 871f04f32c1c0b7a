/*
 * Holds state for a Unity component: an inch-based threshold, shared dpi, press flag, GUI style
 * and start position.
 */
using UnityEngine;

public partial class testInputs : MonoBehaviour {

	private const float threshold_inch = 0.05f;
	private static float deltaDistanceInch;

	public static float dpi;

	private bool pressedButtonDown;

	public GUIStyle style = new GUIStyle();

	Vector2 init_pos = new Vector2();
}
