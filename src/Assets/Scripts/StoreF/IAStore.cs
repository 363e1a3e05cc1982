/*
 * Base component for the platform stores. It holds static events that other code subscribes to, a
 * static open flag shared by all stores, and helper methods that subclasses call to raise those
 * events. CompleteTransaction first raises the transaction event, then looks the item up in the
 * store factory's product list and logs it to analytics only when it is found.
 */
using System;
using UnityEngine;

public abstract class IAStore : MonoBehaviour
{
    public static string nonConsumableItemID = "com.alsadex.mw.0013";//PRODUCTION

    /// <summary>
    /// Each event starts with an empty delegate, so raising it works even when nothing has
    /// subscribed.
    /// </summary>
    public static event System.Action RestoreCompleteEvent = delegate {};
	public static event System.Action RestoreFailEvent = delegate {};
	public static event System.Action<string> TransactionCompleteEvent = delegate {};
	public static event System.Action<string, string> UpdateStorePromptEvent = delegate {};
	public static event System.Action<string, string> UpdateContinueDialogEvent = delegate {};
	
	public static event System.Action OpenStoreEvent = delegate {};
	public static event System.Action CloseStoreEvent = delegate {};
	
    public static event System.Action ProgressEvent = delegate {};

    public string[] productIDs;
	
	/// <summary>
	/// Static, so one flag is shared by all stores and changed only by OpenStore, CloseStore or a
	/// subclass.
	/// </summary>
	public static bool storeOpen = false;
	
	public void Start ()
	{
	
	}
	
	
	public virtual void SendUpdateStorePromptEvent(string title, string msg)
	{
		UpdateStorePromptEvent(title, msg);
	}
	
	public virtual void SendUpdateContinueDialogEvent(string title, string msg)
	{
		UpdateContinueDialogEvent(title, msg);
	}
	
	public virtual void SendRestoreCompleteEvent()
	{
		RestoreCompleteEvent();
	}
	public virtual void SendRestoreFailEvent()
	{
		RestoreFailEvent();
	}

    public virtual void SendProgressEvent()
    {
        ProgressEvent();
    }
	
	public virtual void ConnectToStore(string[] expectedProducts)
	{
		Debug.Log("!!!! ConnectToStore IAStore");
	}
	
	public void OpenStore()
	{	
		storeOpen = true;
		OpenStoreEvent();
    }
	
	public void CloseStore()
	{
		storeOpen = false;
		CloseStoreEvent();	
    }
	
    public virtual void Purchase(StorePurchase storeItem)
	{
		
	}
    public virtual void RestorePurchases()
	{
		Debug.Log("IAStore RestorePurchases --------------- ");
	}
    public virtual void CheckForPurchases(StorePurchase storeItem)
	{
		
	}
	
	/// <summary>
	/// Lowercases the array in place and returns that same array, so the caller's array is changed
	/// as well.
	/// </summary>
	public string[] StringArrayToLower(string[] sArray)
	{
		for(int i = 0; i < sArray.Length; i++)
		{
			sArray[i] = sArray[i].ToLower();
		}
		
		return sArray;
	}
	
	
	/// <summary>
	/// Raises only the event; the public overload below adds the analytics step.
	/// </summary>
	void CompleteTransaction(string itemID)
	{
		TransactionCompleteEvent(itemID);
	}
	
	public void CompleteTransaction(string itemID, string localCost, string localCurrency, string paymentProvider)
	{
        CompleteTransaction(itemID);
        // ASSEMBLE AND FIRE OFF IAP DATA TO ANALYTICS SERVICE
        StorePurchase StoreItem = LookUpPurchase(itemID);
	
		// An id that is not in the product list skips analytics, but the transaction event has
		// already fired.
		if( StoreItem != null)
		{
			AnalyticsManager.Instance.LogIapEvent(StoreItem, localCost, localCurrency, paymentProvider, itemID);
		}
	}
	
	
	/// <summary>
	/// Compares each itemIndex to productID with case-sensitive string equality, logs every
	/// comparison, and returns the first match, or null when none matches.
	/// </summary>
	public StorePurchase LookUpPurchase(string productID)
	{
		StorePurchases StoreProducts;
		StoreProducts = StoreFactory.Instance.products;
		
		for( int i = 0; i < StoreProducts.purchases.Count; i++)
		{
			Debug.Log(StoreProducts.purchases[i].itemIndex + " : " + productID);
			if(StoreProducts.purchases[i].itemIndex == productID)
			{
				Debug.Log("Found " + productID + " in products.");
				return StoreProducts.purchases[i];
			}
		}
		
		Debug.Log("Could not find " + productID);
		return null;
	}
}
