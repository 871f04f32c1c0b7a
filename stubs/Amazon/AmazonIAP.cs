// Stand-in for the Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager's events,
// AmazonItem, AmazonReceipt): the store answers unpaid. Nothing is ever bought: a purchase
// request stays pending and only a test's own call (AmazonIAP.CompletePurchase) finishes one.
// The store has no catalogue here, so an item data request reports every sku as unavailable.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonItem {
	public string sku, price, title, description, type;
}

public class AmazonReceipt {
	public string sku, token, type;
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
	internal static void PurchaseSuccessful(AmazonReceipt receipt) {
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt);
	}
}

public static class AmazonIAP {
	/// <summary>The skus asked for, in order; the last one is the purchase still pending.</summary>
	public static readonly List<string> PurchaseRequests = new List<string>();
	public static string PendingSku;

	public static void initiatePurchaseRequest(string sku) {
		PurchaseRequests.Add(sku);
		PendingSku = sku;
		Debug.Log("[Amazon] purchase " + sku + " pending (unpaid)");
	}

	public static void initiateItemDataRequest(string[] skus) {
		Debug.Log("[Amazon] item data " + string.Join(",", skus) + ": none available");
		AmazonIAPManager.ItemDataFinished(new List<string>(skus), new List<AmazonItem>());
	}

	/// <summary>Test hook: the store reports the pending purchase (or the given sku) as paid.</summary>
	public static void CompletePurchase(string sku = null) {
		sku = sku ?? PendingSku;
		if (sku == null) return;
		PendingSku = null;
		Debug.Log("[Amazon] purchase " + sku + " completed by the test");
		AmazonIAPManager.PurchaseSuccessful(new AmazonReceipt { sku = sku, token = "test", type = "CONSUMABLE" });
	}
}
