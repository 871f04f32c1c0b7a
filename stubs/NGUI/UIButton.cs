// Stand-in for NGUI's UIButton: OnClick (sent by UICamera, or by the host with SendMessage) runs
// the onClick delegates when the button is enabled, with UIButton.current set to it; OnPress
// raises the game's static eventButtonPressed. isEnabled follows the button's collider, as in NGUI
// (a button without a collider keeps the flag itself).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public delegate void ButtonPressed(bool isPressed);
	/// <summary>Raised on every press and release of any button.</summary>
	public static event ButtonPressed eventButtonPressed;
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mInteractable = true;

	public bool isEnabled {
		get {
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c != null ? c.enabled : mInteractable;
		}
		set {
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			mInteractable = value;
		}
	}

	void Awake() {
		// A clone must not share the original's list.
		if (onClick != null) onClick = new List<EventDelegate>(onClick);
	}

	void OnPress(bool isPressed) {
		if (isEnabled && eventButtonPressed != null) eventButtonPressed(isPressed);
	}

	void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
