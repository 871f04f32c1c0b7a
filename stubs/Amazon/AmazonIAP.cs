// Stand-in for the Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager's events,
// AmazonItem, AmazonReceipt): the store answers unpaid. Nothing is ever bought: a purchase
// request stays pending.
// The store has no catalogue here, so an item data request reports every sku as unavailable.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonItem {
	public string sku, price;
}

public class AmazonReceipt {
	public string sku;
}

public static class AmazonIAPManager {
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void ItemDataFinished(List<string> unavailable, List<AmazonItem> available) {
		if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailable, available);
	}
}

public static class AmazonIAP {
	public static void initiatePurchaseRequest(string sku) {
		Debug.Log("[Amazon] purchase " + sku + " pending (unpaid)");
	}

	public static void initiateItemDataRequest(string[] skus) {
		Debug.Log("[Amazon] item data " + string.Join(",", skus) + ": none available");
		AmazonIAPManager.ItemDataFinished(new List<string>(skus), new List<AmazonItem>());
	}
}
