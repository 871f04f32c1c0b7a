using UnityEngine;

public class LabelLocalization : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		UILabel label = GetComponent<UILabel>();
		// The label's text as set in the editor serves as the lookup key; missing keys leave it
		// unchanged.
		label.text = LocaleManager.getLiteral(label.text);
	}
}
