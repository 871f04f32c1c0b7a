using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction to play the tween animation in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so a direction can be used as a sign: -1, 0 or 1.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with the game object after a tween has finished.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These values line up with Direction, so the disable check can match on the same sign.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do if the game object is disabled when the tween task is executed.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Zero leaves a disabled object as it is.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// What needs to happen for the animation to trigger.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants fire only on that state of the event.
		/// </summary>
		OnClick,		// Special case -- generates a collider and listens for OnHover/OnPress/OnClick
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
