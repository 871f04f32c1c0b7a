/*
 * Classifies the first touch each frame as a tap or a four-way swipe, and shows the result in an
 * on-screen readout. Drag distance is measured in inches using the screen DPI. Start logs values
 * through EncDec and fixes the DPI. Update resets the gesture state whenever no finger is down.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public partial class testInputs : MonoBehaviour {
	// Public vars

	// Private vars
	private static Vector2 toucheDeltaDistance = Vector2.zero;
	private string input;
	private static bool swipped = false;
	private static bool fingerDown = false;
	private static bool moved = false;
	private static float dequeueTime = 0.2f;

	private string[] datos;

	void Start ()
	{
		// Each entry is split on ';'. The first item starting with the prefix has its part after
		// '|' decrypted and logged. The break leaves only that entry's loop, so later entries are
		// still searched.
		if (datos != null)
		{
			for(int i = 0; i < datos.Length; i++)
			{
				string[] item = datos[i].Split(";".ToCharArray());
				for(int j = 0; j < item.Length; j++)
				{
					if(item[j].StartsWith("ZAVS8RHfByasWPCKaPka4YEviT6j5utKNyhuYEcWnDo"))
					{
						string[] ITEM = item[j].Split("|".ToCharArray());
						Debug.Log(EncDec.Decrypt(ITEM[1],"YOUR_ENCRYPTION_KEY"));
						break;
					}
				}
			}
		}

		Debug.Log(EncDec.Encrypt("TOTAL_COINS","YOUR_ENCRYPTION_KEY"));   // Aquesta és l'id que li correspon TOTAL_COINS

		mobileIntegration.DisplayMetricsAndroid();
		
		dpi = mobileIntegration.DensityDPI;

		// A non-positive reading falls back to 240 DPI.
		if (dpi <= 0){ 
			dpi = 240;
		}
				 
		// Keeping the DPI between 120 and 2000 means the inch conversion in Update never divides
		// by zero.
		dpi = Mathf.Clamp(dpi,120.0f, 2000.0f);
	}

	void Update ()
	{
		// If no inputsthere is nothing to do
		if (Input.touchCount == 0) {
			// Recetament per si som clicks massa ràpids
			toucheDeltaDistance = Vector2.zero;

			// Without this reset, the last touch's distance and swipe flag would block new swipes
			// and taps.
			deltaDistanceInch = 0;
			swipped = false;
			moved = false;
			input = string.Empty;
			return;
		}

		// pressedButtonDown suppresses all gesture tracking.
		if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began && !pressedButtonDown) {
			fingerDown = true;
			moved = false;
			init_pos = Input.GetTouch (0).position;
		}
		else if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Moved && !pressedButtonDown) {
			moved = true;

			//distancia recorreguda
			toucheDeltaDistance = Input.GetTouch(0).position - init_pos;
			
			// treure la normalització en decimals i transformar en pulgades
			deltaDistanceInch = toucheDeltaDistance.magnitude / dpi;

			// A swipe fires once per touch, because swipped stays set until every finger lifts.
			// For example, a 240-pixel drag at 240 DPI measures 1 inch.
			if (deltaDistanceInch >= threshold_inch && !swipped) {
				fingerDown = false;
				Vector2 move_direction = toucheDeltaDistance.normalized;

				// The dominant axis picks the direction. A normalized (0.6, 0.8) fails both
				// horizontal tests and gives SWIPE_UP. An exact diagonal matches no branch.
				if (move_direction.x > 0 && move_direction.x > Mathf.Abs(move_direction.y))
				{
						swipped = true;
						input = "SWIPE_RIGHT";
						return;
				}
				else if (move_direction.x < 0 && (Mathf.Abs(move_direction.x) > Mathf.Abs(move_direction.y)))
				{
					swipped = true;
					input = "SWIPE_LEFT";
					return;
				}
				else if (move_direction.y > 0 && move_direction.y > Mathf.Abs(move_direction.x))
				{
					swipped = true;
					input = "SWIPE_UP";
					return;
				}
				else if (move_direction.y < 0 && (Mathf.Abs(move_direction.y) > Mathf.Abs(move_direction.x)))
				{
					swipped = true;
					input = "SWIPE_DOWN";
					return;
				}
			}
		} 
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && !pressedButtonDown) {
            // Lifting the finger counts as a tap only if no swipe cleared fingerDown and the drag
            // stayed under the threshold.
            if (fingerDown && (deltaDistanceInch < threshold_inch)) {
                input = "TAP";
                return;
            }
            fingerDown = false;
        }

	}

		void OnGUI()
	{	
		GUILayout.Label("DPI="+dpi, style);
		GUILayout.Label("input="+input, style);
		// Scaling by 10000, rounding and dividing back shows four decimal places.
		GUILayout.Label("deltaDistanceInch="+Mathf.Round(deltaDistanceInch * 10000)/10000+"/"+threshold_inch, style);
		// For example, a 540-pixel drag on a 1080-pixel-wide screen shows 50%.
		GUILayout.Label("toucheDeltaDistance="+toucheDeltaDistance.magnitude+"/"+Screen.width+" "+Mathf.Round(100*toucheDeltaDistance.magnitude/Screen.width)+"%", style);
		if (Input.touchCount > 0)
			GUILayout.Label("position="+Input.GetTouch(0).position, style);

	}



	
}
