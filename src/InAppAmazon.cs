/*
 * Connects the purchase flow of InAppBase to the AmazonIAPManager events. Handlers are subscribed
 * while the component is enabled and removed when it is disabled. Purchases go out through
 * AmazonIAP.initiatePurchaseRequest, and their results come back through the success and failure
 * events into the base callbacks. A restore request sends an item data request for every listed
 * product, and the reply sets product prices and raises eventPricesRetrieved.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InAppAmazon : InAppBase{
	
	void OnEnable()
	{
		AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;	
		AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
	}
	/// <summary>
	/// Mirrors OnEnable, so that a disabled component does not stay attached to the static events
	/// and keep receiving them.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;	
		AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
		AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
	}
	
	void itemDataRequestFailedEvent() {
	}
	
	/// <summary>
	/// Copies each returned item's price onto the product whose name_id equals its sku. Unavailable
	/// skus are ignored, and products missing from the reply keep their previous price.
	/// </summary>
	void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems ) {
		foreach(AmazonItem item in availableItems){
			InAppBase.InAppProduct prod = getProductByNameID(item.sku);
			prod.price = item.price;
		}
		eventPricesRetrieved();
	}
	
	void purchaseFailedEvent( string reason ) {
		purchaseErrorCallback(reason);
	}
	
	/// <summary>
	/// Only the receipt's sku is passed on. The base callback looks up the product by that name and
	/// reports it through eventPurchaseCompleted.
	/// </summary>
	void purchaseSuccessfulEvent( AmazonReceipt receipt ) {
		purchaseCompleteCallback(receipt.sku);
	}
	
	void purchaseUpdatesRequestFailedEvent() {
	}
	
	void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> receipts ) {
	}
	
	void onSdkAvailableEvent( bool isTestMode ) {
	}
	
	void onGetUserIdResponseEvent( string userId ) {
	}
	
	#region InAppBase implementation

	protected override void InitNative ()
	{
	}
	
	protected override void RequestPurchaseNative (string name)
	{
		AmazonIAP.initiatePurchaseRequest( name );
	}
	/// <summary>
	/// The auto flag is not used. This only asks for item data, so its effect is the price update
	/// in itemDataRequestFinishedEvent.
	/// </summary>
	protected override void RequestRestoreNative (bool auto = false)
	{
		string[] productIDs = new string[productsList.Count];
		for(int i = 0; i < productsList.Count; i++){
			productIDs[i] = productsList[i].name_id;
		}
		AmazonIAP.initiateItemDataRequest( productIDs );
	}
	
	protected override void purchaseRestoreCallbackNative (string productId)
	{
		
	}
	
	protected override void retrieveInAppPricesNative ()
	{
		
	}
	
	protected override void purchaseCompleteCallbackNative (string productId)
	{
		
	}
	
	protected override void purchaseCancelledCallbackNative (string productId)
	{
		
	}
	
	protected override void purchaseErrorCallbackNative (string productId)
	{
		
	}

	#endregion
}
