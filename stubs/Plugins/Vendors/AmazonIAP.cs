// Stand-in for the Prime31 Amazon IAP plugin: billing can't be had here; purchases answer unpaid.
using System.Collections.Generic;

#pragma warning disable 67
public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
}

public static class AmazonIAP
{
	public static readonly List<string> Calls = new List<string>();

	public static void initiateItemDataRequest(string[] items)
	{
		VendorSDK.Record(Calls, "AmazonIAP", "initiateItemDataRequest " + string.Join(",", items));
		// A frame later the purchase updates, as the SDK sends them once connected: nothing can be paid for here, so nothing is owned.
		VendorSDK.Later(() => {
			// Every requested SKU comes back unavailable with no item data, whereas the real
			// plugin lists the items Amazon knows, with their prices.
			AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(items), new List<AmazonItem>());
			VendorSDK.Later(() => AmazonIAPManager.RaisePurchaseUpdatesRequestSuccessful(new List<string>(), new List<AmazonReceipt>()));
		});
	}

	public static void initiatePurchaseRequest(string sku)
	{
		VendorSDK.Record(Calls, "AmazonIAP", "initiatePurchaseRequest " + sku);
		VendorSDK.Later(() => AmazonIAPManager.RaisePurchaseFailed("unpaid: purchase not available"));
	}
}

public static class AmazonIAPManager
{
	public static event System.Action itemDataRequestFailedEvent;
	public static event System.Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event System.Action<string> purchaseFailedEvent;
	public static event System.Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event System.Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> items)
	{
		if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailableSkus, items);
	}

	internal static void RaisePurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(reason);
	}

	public static void RaisePurchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt);
	}

	public static void RaisePurchaseUpdatesRequestSuccessful(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		if (purchaseUpdatesRequestSuccessfulEvent != null) purchaseUpdatesRequestSuccessfulEvent(revokedSkus, receipts);
	}
}
