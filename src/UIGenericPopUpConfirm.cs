/*
 * Shows a message either with one OK button or with Yes and No buttons, keeps one callback, and on
 * any button click passes the choice to that callback and then hides the popup's object.
 */
using UnityEngine;

public class UIGenericPopUpConfirm : MonoBehaviour {

	public UILabel desc;
	public UILabel labelOk;
	public UILabel labelYes;
	public UILabel labelNo;

	public delegate void OnClick(bool yes);
	private OnClick theCallback;
	public enum POPUP_TYPE{
		CONFIRM,
		INFO
	};
	/// <summary>
	/// Each call replaces the stored callback. INFO turns on only the parent object of the OK
	/// label, and CONFIRM turns on only the parents of the Yes and No labels.
	/// </summary>
	public void ShowPopUp(POPUP_TYPE popupType, string description, string buttonok="", string buttonNo = "", string buttonYes = "", OnClick callback = null)
	{
		theCallback = callback;
		desc.text = description;

		if (popupType == POPUP_TYPE.INFO) {
			labelOk.transform.parent.gameObject.SetActive(true);
			labelOk.text = buttonok;

			labelNo.transform.parent.gameObject.SetActive(false);
			labelYes.transform.parent.gameObject.SetActive(false);
		} else if (popupType == POPUP_TYPE.CONFIRM) {

			labelOk.transform.parent.gameObject.SetActive(false);

			labelNo.transform.parent.gameObject.SetActive(true);
			labelNo.text = buttonNo;
			labelYes.transform.parent.gameObject.SetActive(true);
			labelYes.text = buttonYes;
		}

	}
	public void ButtonNoClicked(){
		if (theCallback != null)
			theCallback (false);

		gameObject.SetActive(false);

	}
	public void ButtonYesClicked(){
		if (theCallback != null)
			theCallback (true);

		gameObject.SetActive(false);

	}
	/// <summary>
	/// OK reports true, the same as Yes.
	/// </summary>
	public void ButtonOkClicked(){
		if (theCallback != null)
			theCallback (true);

		gameObject.SetActive(false);

	}
}
