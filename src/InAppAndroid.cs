/*
 * Drives Android in-app purchases through calls on the current Unity activity object, reached by
 * JNI. Prices are requested by passing JSON arrays of product ids to setProductsIAB and reading
 * back a JSON map of prices. Results are not pushed to this class. Instead, Update polls the
 * activity for a state code and sku about once per second of real time and passes them to the base
 * callbacks, each of which tells the activity the message was read.
 */
using UnityEngine;
using System.Collections;

public abstract class InAppAndroid : InAppBase{
	/// <summary>
	/// Shared by every instance and by the static helpers. All helpers except initInapps do nothing
	/// while it is null.
	/// </summary>
	public static AndroidJavaObject currentActivity;
	
	protected override void InitNative ()
	{
		if(currentActivity == null){
			AndroidJNI.AttachCurrentThread();
	 		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	 		currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		}	
	}
	
	protected override void RequestPurchaseNative (string name)
	{
		startPurchaseInApp(name);
	}
	
	protected override void RequestRestoreNative (bool auto = false)
	{
		restorePurchases();
	}
	
	protected override void retrieveInAppPricesNative ()
	{
		// Builds JSON array text by hand. A comma is added only once an entry is present, because
		// the length passes 2 only after "[" plus one quoted id. For ids a and b with only b
		// permanent, ent becomes ["a","b"] and permanent becomes ["b"].
		string ent = "[";
		string permanent = "[";
		string[] inap_ids = new string[productsList.Count];
		for(int i = 0; i < productsList.Count; i++){
			inap_ids[i] = productsList[i].name_id;
			if(ent.Length > 2){ ent += ','; }
			ent += "\"" + productsList[i].name_id + "\"";
			if(productsList[i].permanent){
				if(permanent.Length > 2){ permanent += ','; }
				permanent += "\""+productsList[i].name_id+"\"";
			}
		}
		ent += ']';
		permanent += ']';
		string res = initInapps(ent, permanent, inap_ids);
		// A reply that does not parse as JSON leaves prices unchanged, but eventPricesRetrieved is
		// still raised.
		if(res != string.Empty){
			bool ok = false;	
			var compare = fastJSON.JsonParser.JsonDecode (res, out ok);
			if (ok){
				var Lenguajes = (System.Collections.Generic.Dictionary<string,object>) compare;
				for(int i = 0; i < productsList.Count; i++){					
					if(Lenguajes.ContainsKey(productsList[i].name_id)){ 
						productsList[i].price = Lenguajes[productsList[i].name_id].ToString(); 
					}
				}
			}
		}
		eventPricesRetrieved();
	}
	
	protected override void purchaseCompleteCallbackNative (string productId)
	{
		unityMessageRead();
	}
	
	protected override void purchaseCancelledCallbackNative (string productId)
	{
		unityMessageRead();
		responseCode = STATE_PENDING;
	}
	
	protected override void purchaseErrorCallbackNative (string productId)
	{
		unityMessageRead();
		responseCode = STATE_PENDING;
	}
	
	protected override void purchaseRestoreCallbackNative (string productId)
	{
		unityMessageRead();
		responseCode = STATE_PENDING;
	}
	
	public const int STATE_COMPLETE_OK = 0;
	public const int STATE_PENDING = 1;
	public const int STATE_COMPLETE_CANCEL = 2;
	public const int STATE_COMPLETE_FAIL = 3;
	public const int STATE_COMPLETE_RESTORE = 4;
	
	/// <summary>
	/// The cancel, error and restore callbacks reset this to STATE_PENDING. Update overwrites it
	/// with the polled value. Codes outside the listed states, such as -1 when there is no
	/// activity, match no case.
	/// </summary>
	private int responseCode = STATE_PENDING;
	private string skuCode = string.Empty;
	
	private int previousTime = 0;
	
	void Update(){
		// Compares whole seconds, so polling happens at most once per second. At 3.2 s
		// previousTime becomes 3, and the next poll waits until 4.0 s.
		if(Mathf.Floor(Time.realtimeSinceStartup) > previousTime)
		{
			previousTime = Mathf.FloorToInt(Time.realtimeSinceStartup);
			responseCode = getResponseState();
			skuCode =  getSKU();
			switch (responseCode){
				case STATE_PENDING:
					break;
				case STATE_COMPLETE_OK:
					purchaseCompleteCallback(skuCode);
					break;
				case STATE_COMPLETE_CANCEL:
					purchaseCancelledCallback(skuCode);
					break;
				case STATE_COMPLETE_FAIL:
					purchaseErrorCallback(skuCode);
					break;
				case STATE_COMPLETE_RESTORE:
					// For a restore, the sku text is a JSON array of product ids, and each id is
					// restored in turn.
					ArrayList ss = (ArrayList)fastJSON.JsonParser.JsonDecode (skuCode);
					for(int i = 0; i < ss.Count; i++){
						purchaseRestoreCallback(ss[i].ToString());				
					}
					break;
			}
		}
	}

	
	public static string initInapps(string ent, string permanent, string[] iphoneIds){
		if(currentActivity == null){
			AndroidJNI.AttachCurrentThread();
	 		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	 		currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		string response = string.Empty;
 		response = currentActivity.Call<string>("setProductsIAB", ent, permanent);		
 		return response;
	}

	public static void startPurchaseInApp(string name){
		if(currentActivity != null){
	 		currentActivity.Call("purchaseIAB", name); 
		}
	}
	
	public static int getResponseState(){
		int valor = -1;
		if(currentActivity != null){
	 		valor = currentActivity.Call<int>("getResponseStateIAB");
		}		
		return valor;
	}
	
	public static string getSKU(){
		string valor = string.Empty;
		if(currentActivity != null){
	 		valor = currentActivity.Call<string>("getSKU");		
		}
		
		return valor;
	}
	
	public static void restorePurchases(){
		if(currentActivity != null){
	 		currentActivity.Call("restorePurchasesIAB", string.Empty); 
		}
	}
	
	public static void unityMessageRead(){
		if(currentActivity != null){
	 		currentActivity.Call("unityMessageReadIAB"); 
		}
	}	
}
