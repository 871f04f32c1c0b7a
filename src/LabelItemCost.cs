/*
 * Sets the attached label to the chosen item's cost, locale-formatted, at start.
 */
using UnityEngine;

public class LabelItemCost : MonoBehaviour {

	public ItemCosts.ITEM item;
	
	// Use this for initialization
	void Start () {
		GetComponent<UILabel>().text = LocaleManager.formatNumber(ItemCosts.costs[item]);
	}
	
}
