using UnityEngine;
using System.Collections.Generic;

// provides a plug and play implementation of core iOS and, Android Google Play and Amazon Store In-App Purchasing
public abstract class InAppBase : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// The first instance survives scene loads. Any later one destroys its whole GameObject,
	/// including its other components.
	/// </summary>
	private static InAppBase instance;
	
	public static InAppBase GetInstance(){
		return 	instance;
	}
	
	protected void Awake()
	{
		if (instance != null && instance != this)
			Destroy (gameObject);
		else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}
	
	#endregion
	
	/// <summary>
	/// price is store text that gets replaced when prices arrive. price_euros stays fixed and feeds
	/// analytics.
	/// </summary>
	public class InAppProduct{
		public InAppProduct(int _id, string _nameId, string _price, bool _permanent, int _level, float euros){
			id = _id;
			name_id = _nameId;
			price = _price;
			permanent = _permanent;
			purchase_level = _level;
			price_euros = euros;
		}
		
		
		public int id;
		public string name_id;
		public string name_literal;
		public string desc_literal;
		public string price;
		public float price_euros;
		
		public bool permanent;
		public int purchase_level;
	}
	
	/// <summary>
	/// Order follows the list given to Init. Lookups are linear and return the first match, so
	/// duplicates shadow later entries.
	/// </summary>
	protected List<InAppProduct> productsList = new List<InAppProduct>();
	
	// flag to easily ensure initialize is only called once per game launch (in case double initialized in scene)
	private bool initialized;

	protected abstract void eventPricesRetrieved();
	protected abstract void eventPurchaseCompleted(InAppProduct prod);
	protected abstract void eventPurchaseCancelled(InAppProduct prod);
	protected abstract void eventPurchaseError(InAppProduct prod);
	protected abstract void eventRestoreCompleted(InAppProduct prod);
	
	protected abstract void InitNative();
	protected abstract void RequestPurchaseNative(string name);
	protected abstract void RequestRestoreNative(bool auto = false);
	protected abstract void retrieveInAppPricesNative();
	
	protected abstract void purchaseCompleteCallbackNative(string productId);
	protected abstract void purchaseCancelledCallbackNative(string productId);
	protected abstract void purchaseErrorCallbackNative(string productId);	
	protected abstract void purchaseRestoreCallbackNative(string productList);
	
	public List<InAppProduct> getProductList(){
		return productsList;
	}
	
	public InAppProduct getProductByNameID(string name_id){
		for(int i = 0; i < productsList.Count; i ++){
			if(productsList[i].name_id == name_id){ return productsList[i]; }
		}
		return null;
	}
	
	public InAppProduct getProductByID(int id){
		for(int i = 0; i < productsList.Count; i ++){
			if(productsList[i].id == id){ return productsList[i]; }
		}
		return null;
	}

	/// <summary>
	/// Only the first call on a component has effect; later lists are ignored. InitNative must run
	/// before the price and restore requests, since Android caches the activity there.
	/// </summary>
	public void Init(List<InAppProduct> _products)
	{
	    // ensure there is no double initialization in scene
	    if (initialized)
	        return;
		
		productsList.Clear();
		productsList.AddRange(_products);
			
	    InitNative();
		retrieveInAppPrices();	    
		// With auto = true, restore runs automatically at every launch.
		RequestRestore(true); // inicializa solo buscando productos permanentes RESTAURA COMPRAS AUTOMATICAMENTE
	    initialized = true;
	}
	
	public void RequestPurchase(string name)
	{
		// solo si el valor de la compra no es 0 se inicia proceso de compra sino se llama directamente a callback de compra completada
		if(getProductByNameID(name).price != "0" ){ 
			RequestPurchaseNative(name);
		}else{
			purchaseCompleteCallback(name);
		}
	}
	
	public void RequestRestore(bool auto = false)
	{
		RequestRestoreNative(auto);			
	}

	void retrieveInAppPrices()
	{
		retrieveInAppPricesNative();
	}
	
	/// <summary>
	/// The native hook runs first (on Android it acknowledges the message), then the game event. An
	/// unknown ID reaches the event as null.
	/// </summary>
	protected void purchaseCompleteCallback(string productId)
	{
		purchaseCompleteCallbackNative(productId);		  
		eventPurchaseCompleted(getProductByNameID(productId));
	}
	
	protected void purchaseCancelledCallback(string productId)
	{
		purchaseCancelledCallbackNative(productId);
		eventPurchaseCancelled(getProductByNameID(productId));
	}
	
	protected void purchaseErrorCallback(string productId)
	{
		purchaseErrorCallbackNative(productId);
		eventPurchaseError(getProductByNameID(productId));
	}
	
	protected void purchaseRestoreCallback(string productId)
	{
		purchaseErrorCallbackNative(productId);
		eventRestoreCompleted(getProductByNameID(productId));
	}
}
