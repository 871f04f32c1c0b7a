/*
 * Defines the game's purchasable products and turns store results into rewards. Start builds the
 * product list and hands it to Init, which starts price retrieval and an automatic restore.
 * Completed or restored purchases go to AwardProduct, which adds the matching cup count, shows it,
 * saves state and refreshes the cup labels on the current screen. Every outcome is also sent to
 * analytics through mobileIntegration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InAppsRunner : InAppCore {
	
	// id de cada producto encargados de indexar los productos en la lista
	public const int cups_10 = 0;
	public const int cups_25 = 1;
	public const int cups_60 = 2;
	public const int cups_175 = 3;
	public const int cups_400 = 4;
	public const int cups_1000 = 5;
	
	/// <summary>
	/// Raised when the store reports prices, so listeners can reread the product list.
	/// </summary>
	public static event Action eventPricesShoulUpdate;
	
	public const int coins_tier1 = 6;
	public const int coins_tier2 = 7;
	public const int coins_tier3 = 8;
	public const int coins_tier4 = 9;
	public const int coins_tier5 = 10;
	
	// valor de las monedas asociadas a las anteriores compras
	public const int n_tier_1_coins = 5000;
	public const int n_tier_2_coins = 27500;
	public const int n_tier_3_coins = 120000;
	public const int n_tier_4_coins = 325000;
	public const int n_tier_5_coins = 750000;
	
	// Use this for initialization
	void Start ()
	{
		List<InAppBase.InAppProduct> prods = new List<InAppBase.InAppProduct>();
			
		// Each product starts with the price text "...", is not permanent and has purchase level
		// 1. Because the price is not "0", RequestPurchase sends it to the store. The last
		// argument is the euro price used for analytics.
		prods.Add(new InAppBase.InAppProduct( cups_10, "com.melrotia.strikersoccerbrasil.10_cups_","...", false, 1, 0.89f));
		prods.Add(new InAppBase.InAppProduct( cups_25, "com.melrotia.strikersoccerbrasil.25_cups_", "...", false, 1, 1.79f));
		prods.Add(new InAppBase.InAppProduct( cups_60, "com.melrotia.strikersoccerbrasil.60_cups", "...", false, 1, 3.59f));
		prods.Add(new InAppBase.InAppProduct( cups_175, "com.melrotia.strikersoccerbrasil.175_cups", "...", false, 1, 8.99f));
		prods.Add(new InAppBase.InAppProduct( cups_400, "com.melrotia.strikersoccerbrasil.400_cups", "...", false, 1, 17.99f));
		prods.Add(new InAppBase.InAppProduct( cups_1000, "com.melrotia.strikersoccerbrasil.1000_cups", "...", false, 1, 41.99f));

		if(prods.Count > 0){
			Init(prods);
		}
	}
	
	/// <summary>
	/// A null product, returned when a product id is not found, is ignored. An id outside the cups
	/// chain awards nothing, but cloud state is still saved and the labels are still refreshed.
	/// </summary>
	void AwardProduct(InAppBase.InAppProduct product){
		if(product == null){ return; }
		if(product.id == cups_25){
			GlobalData.AwardCups(25);
			GlobalData.ui.uiComon.ShowCupsAward(25);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-25",25);
			
	  	}
	  	else if(product.id == cups_10){
			GlobalData.AwardCups(10);
			GlobalData.ui.uiComon.ShowCupsAward(10);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-10",10);
		}
		else if(product.id == cups_60){
			GlobalData.AwardCups(60);
			GlobalData.ui.uiComon.ShowCupsAward(60);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-60",60);
		}
		else if(product.id == cups_175){
			GlobalData.AwardCups(175);
			GlobalData.ui.uiComon.ShowCupsAward(175);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-175",175);
		}
		else if(product.id == cups_400){
			GlobalData.AwardCups(400);
			GlobalData.ui.uiComon.ShowCupsAward(400);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-400",400);
		}
		else if(product.id == cups_1000){
			GlobalData.AwardCups(1000);
			GlobalData.ui.uiComon.ShowCupsAward(1000);
			mobileIntegration.trackEvent("Trofeos Recibidos", "Comprar Trofeos", "TrofeosRecibidos-Shop-Comprar-Trofeos-1000",1000);
		}
		
		Keys.SaveCloudState();
		
		// si es compra desde la tienda
		if(GlobalData.ui.uiStore != null && GlobalData.ui.uiStore.visible && GlobalData.status == PlayerController.STATE.READY){
			GlobalData.ui.uiStore.UpdateCoinsCupsLabels();
		}
		// si es compra de logro durante un partido | compra de copas durante partido
		else if(GlobalData.status == PlayerController.STATE.DIE && GlobalData.ui.uiGame != null){
			GlobalData.ui.uiGame.uiSaveMe.UpdateLabelCups();
		}
		
		// se llama a actualizar copas del border de GK en caso de que no tengamos copas suficientes
		if(GlobalData.ui.getState() == UI.STATE.GAME && GlobalData.ui.uiGame.goNotEnoughGK.activeSelf){
			GlobalData.ui.uiGame.checkPoint.UpdateCups();
		}
	}
	
	#region Implementations
	protected override void eventPricesRetrieved(){
		if(eventPricesShoulUpdate != null){ eventPricesShoulUpdate(); }
	}
	
	protected override void eventPurchaseCompleted(InAppProduct product){
		AwardProduct(product);
		// analytics
		mobileIntegration.trackEvent("IAPs","Complete", product.name_id, (long)(product.price_euros*100));
		mobileIntegration.trackECommerce(product.name_id, product.price_euros, mobileIntegration.PLATFORM,"EUR");
	}
	
	protected override void eventRestoreCompleted(InAppProduct product){
		if(product == null){ return;}
		AwardProduct(product); 
		
		// analytics
		mobileIntegration.trackEvent("IAPs","Restore", product.name_id, 1);
	}
	
	protected override void eventPurchaseCancelled(InAppProduct prod){
		// analytics
		if(prod != null) mobileIntegration.trackEvent("IAPs","Cancel", prod.name_id, 0);
	}
	
	protected override void eventPurchaseError(InAppProduct prod){
		// analytics
		if(prod != null) mobileIntegration.trackEvent("IAPs","Error", prod.name_id, 0);
	}
	
	#endregion
}
