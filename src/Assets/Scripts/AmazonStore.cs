/*
 * Sells through the Amazon in-app purchase service using the Prime31 wrappers. Connecting asks for
 * item data, and when that data arrives the list is cached, the store is opened and a check for
 * earlier purchases is set up. A purchase subscribes to both the success and the fail event, and
 * whichever handler runs removes both, so one purchase gets one outcome. Restored receipts for the
 * non-consumable item turn on doubleRations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class AmazonStore : IAStore
{
	public StorePurchase transactionItem;
	List<AmazonItem> amazonItems;
	
	public override void ConnectToStore(string[] expectedProducts)
	{
		Debug.LogWarning("=================== ConnectToStore Amazon Store =================== ");
        
		productIDs = expectedProducts;
		AmazonIAP.initiateItemDataRequest(productIDs);
		// Each item-data handler removes itself when it runs, so one request gets at most one
		// result handled.
		AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
		AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedAmazon;
	}
	
	public override void Purchase(StorePurchase storeItem)
	{
        // storeOpen is static and shared by every store, so an open flag set by any store lets
        // this purchase go ahead; while it is false the call is silently ignored.
        if(storeOpen)
        {
	    	transactionItem = storeItem;
		
			AmazonIAP.initiatePurchaseRequest(transactionItem.itemIndex);
	    	AmazonIAPManager.purchaseSuccessfulEvent += ProductPurchasedAmazon;
	    	AmazonIAPManager.purchaseFailedEvent += ProductPurchaseFailAmazon;
	    	Debug.LogWarning("Purchasing: Checking to see if item is already in your inventory."); 
        }
	}
	
	void itemDataRequestFailedAmazon()
	{
		AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedAmazon;
		SendUpdateStorePromptEvent("Store Error", "Could not receive list of items from Amazon servers. Try again later.");
	}
	
	void itemDataRequestFinishedEvent(List<string> unavailableSku, List<AmazonItem> amazonItems)
	{
		// This cached list is the one GetItemWithSku searches to find the price when a purchase is
		// reported.
		this.amazonItems = amazonItems;
		AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
		storeOpen = true;
        CheckForPurchases();
	}
	
	
	void ProductPurchasedAmazon(AmazonReceipt receipt)
	{
        AmazonIAPManager.purchaseSuccessfulEvent -= ProductPurchasedAmazon;
	    AmazonIAPManager.purchaseFailedEvent -= ProductPurchaseFailAmazon;

        AmazonItem item = GetItemWithSku(receipt.sku);

        // An unknown sku still completes the transaction, but it is reported with the fixed price
        // "0.99" rather than a looked-up one.
        if(item != null)
		{
			CompleteTransaction(item.sku, item.price, "USD", "Amazon");
		}
		else
		{
			Debug.LogError("NULL Amazon item. Tell Sam to FIX ME");
			CompleteTransaction(receipt.sku, "0.99", "USD", "Amazon");
		}
	}
	
	
	void  ProductPurchaseFailAmazon(string reason)
	{
        AmazonIAPManager.purchaseSuccessfulEvent -= ProductPurchasedAmazon;
		AmazonIAPManager.purchaseFailedEvent -= ProductPurchaseFailAmazon;
        
        Debug.Log("Transaction Failed");	
        Debug.Log("Reason for failure: " + reason);
    }
	
	public void CheckForPurchases()
	{
		// The restore handler is attached only while checkForPurchases is false, and
		// RestorePurchases sets it to true, so restored receipts are processed once for as long as
		// that transient flag lives.
		if(!ResourceLoader.Instance.TransientData.checkForPurchases)
		{
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += RestorePurchases;	
		}
		
		OpenStore();
	}
	
	public void RestorePurchases(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= RestorePurchases;
		
		bool itemFound = false;
		
		// Every receipt is checked, so two matching receipts show the prompt twice, while the
		// restore-complete event below fires at most once.
		for(int i = 0; i < receipts.Count; i++)
		{
			if(receipts[i].sku == nonConsumableItemID)
			{
                ResourceLoader.Instance.CachedGameplayVars.doubleRations = true;
				SendUpdateStorePromptEvent("Purchase Completed", "You purchased the Binoculars.");
				
				itemFound = true;
			}
		}
		
		if(itemFound)
		{
			SendRestoreCompleteEvent();		
		}
		
		ResourceLoader.Instance.TransientData.checkForPurchases = true;
	}
	
	
	/// <summary>
	/// Linear search that returns the first item whose sku is an exact match, or null when none
	/// matches.
	/// </summary>
	AmazonItem GetItemWithSku(string sku)
	{
		foreach (AmazonItem item  in amazonItems)
		{
			if( item.sku.Equals(sku))
			{
				return item;
			}
		}
		return null;
	}
}
