/*
 * Singleton that sends analytics events to Flurry on Android. Init picks the Flurry key from the
 * environment and app store, starts the session and raises OnSessionStartedEvent. Every public Log
 * method builds a string payload and funnels into the dictionary overload of LogNamedEvent. That
 * overload prints the event when debug echo is on and forwards it to LogFlurryEvent when
 * shouldLogFlurry is true. Onboarding events are sent at most once per id known to the user
 * properties tracker.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
	[SerializeField]
	EnvironmentEnum environment = EnvironmentEnum.SandboxNEW;
	[SerializeField]
	AppStoresEnum appStore;
	[SerializeField]
	string flurryKey = @"Set Programmatically";
	string flurryApiKeyAndroid =  @"YOUR_FLURRY_API_KEY_ANDROID";
	string flurryApiKeyAmazon =  @"YOUR_FLURRY_API_KEY_AMAZON";
	string flurryApiKeySandboxAndroid = @"YOUR_FLURRY_API_KEY_SANDBOX_ANDROID";
	
	/// <summary>
	/// ShouldLogFlurryEventWithLevel checks this list: levels 1 to 12, even levels to 30, then
	/// every fifth level to 80, so level 13 returns false.
	/// </summary>
	ArrayList levelsToIncludeForFlurry = new ArrayList { 1,2,3,4,5,6,7,8,9,10,11,12,14,16,18,20,22,24,26,28,30,35,40,45,50,55,60,65,70,75,80 };

	public AppStoresEnum AppStore {
		get {
			return this.appStore;
		}
	}

	public bool AdOpenned { get; set; }

	public static event Action OnSessionStartedEvent = delegate {};

	bool shouldSendEventsToDebug;
	public bool ShouldSendEventsToDebug {
		get {
			return this.shouldSendEventsToDebug;
		}
	}

	public void ToggleEventsToDebug ()
	{
		this.shouldSendEventsToDebug = !this.shouldSendEventsToDebug;
	}

	// one id per install, kept in the prefs
	public string UserSwrveId {
		get {
			// The first read creates a GUID and stores it, and later reads return the saved value;
			// an empty stored value is replaced.
			string id = PlayerPrefs.GetString("mw_userId");
			if(string.IsNullOrEmpty(id)) {
				id = Guid.NewGuid().ToString();
				PlayerPrefs.SetString("mw_userId", id);
			}
			return id;
		}
	}

	protected override void Init ()
	{
		this.InitFlurry ();
	}
	
	void InitFlurry ()
	{
		// Production uses the Amazon key for the amazon store and the Android key otherwise; every
		// other environment uses the sandbox key.
		if (this.environment == EnvironmentEnum.Production) {
			if( this.AppStore == AppStoresEnum.amazon)
				this.flurryKey = flurryApiKeyAmazon;
			else
				this.flurryKey = flurryApiKeyAndroid;
		} else {
			this.flurryKey = flurryApiKeySandboxAndroid;
		}
		this.StartFlurrySession ();
	}

	void StartFlurrySession ()
	{
		FlurryAndroid.onStartSession (this.flurryKey, true, true, true);
		FlurryAndroid.setLogEnabled (!false);
		OnSessionStartedEvent ();
	}
	
	public void LogIapEvent(StorePurchase transactionItem, string localCost, string localCurrency, string paymentProvider, string itemID) {
		double localAmount;
		double.TryParse(localCost, out localAmount);
		Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("localCost", localCost);
        payload.Add("localCurrency", localCurrency);
        payload.Add("paymentProvider", paymentProvider); 
        payload.Add("currencyType", "real_money");
        payload.Add("item", transactionItem.itemIndex);
        payload.Add("itemName", transactionItem.itemName);
        payload.Add("itemID", itemID);
        payload.Add("playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
		LogNamedEvent("IAP.Buy_In", payload, true);
	}

	public void LogItemPurchaseEvent(GameItem gameItem, CurrencyTypeEnum currencyType) {
		int cost = gameItem.powerupCost;
		// Falls back to continueCost when the item has no powerup price.
		if(cost == 0) cost = gameItem.continueCost;
		
		Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("itemName", gameItem.itemName);
        payload.Add("cost", cost.ToString());
        payload.Add("playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
		// Logged twice: first under the currency type with itemName, then under the item's own
		// name with itemName removed.
		LogNamedEvent("Items.ItemPurchase." + currencyType.ToString(), payload);
        payload.Remove("itemName");
		LogNamedEvent("Items.ItemPurchase." + gameItem.itemName, payload);
	}
	
	public void LogUniformPurchaseEvent(Uniform Uniform, CurrencyTypeEnum currencyType) {
		int cost = Uniform.lmCost;
		// rcCost wins when positive, else lmCost: lm 30 and rc 0 logs 30, lm 0 and rc 50 logs 50,
		// and both positive logs rcCost.
		if(Uniform.lmCost > 0) cost = Uniform.lmCost;
		if(Uniform.rcCost > 0) cost = Uniform.rcCost;
		
		Dictionary<string, string> payload = new Dictionary<string, string>();
        // Only the first event's itemName gets the " uniform" suffix; the second event name uses
        // the bare itemName.
        payload.Add("itemName", Uniform.itemName + " uniform");
        payload.Add("cost", cost.ToString());
        payload.Add("playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
		Debug.Log("itemName" + Uniform.itemName + " uniform");
		Debug.Log("cost" + cost);
		Debug.Log("playerLevel" + ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
		LogNamedEvent("Items.ItemPurchase." + currencyType.ToString(), payload);
        payload.Remove("itemName");
		LogNamedEvent("Items.ItemPurchase." + Uniform.itemName, payload);
	}
	
	public void LogMedkitBundleItemPurchaseEvent(GameItem gameItem, CurrencyTypeEnum currencyType) {
		int cost = gameItem.powerupCost;
		if(cost == 0) cost = gameItem.continueCost;

				
		string itemName = gameItem.itemName;

		// Non-medkit items are logged as a bundle: "Shield" becomes "MedkitWithShield", and cost
		// is always continueCost.
		if(gameItem.gameItemType!=GameItemType.MEDKIT)
		{
			itemName = "MedkitWith" + gameItem.itemName;
			cost =gameItem.continueCost;
		}
		
		Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("itemName", itemName);
        payload.Add("cost", cost.ToString());
        payload.Add("playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
		LogNamedEvent("Items.ItemPurchase." + currencyType.ToString(), payload);
        payload.Remove("itemName");
		LogNamedEvent("Items.ItemPurchase." + itemName, payload);
	}

	public void LogNamedEvent(string eventName, string payloadKey, string payloadValue, bool shouldLogFlurry = true) {
		Dictionary<string, string> payload = new Dictionary<string, string>();
        // payloadKey must be non-null for Dictionary.Add; LogOnboardingEvent routes empty keys to
        // LogEvent instead.
        payload.Add(payloadKey, payloadValue);
		LogNamedEvent(eventName, payload, shouldLogFlurry);
	}

	public void LogNamedEvent(string eventName, Dictionary<string, string> payload, bool shouldLogFlurry = true) {
		if(shouldSendEventsToDebug) {
			Debug.Log("Event: " + eventName + (payload == null ? "" : " " + string.Join(" ", payload)));
		}
		if(shouldLogFlurry) {
		  LogFlurryEvent(eventName, payload);
	    }
	}

	public void LogOnboardingEvent(string eventName, string key = null, string payloadValue = null) {
		UserPropertiesTracker tracker = ResourceLoader.Instance.CachedUserPropertiesTracker;
		int eventId = tracker.OnboardEventIdForName(eventName);
		// The id is added before logging, so repeats of the same onboarding name are dropped for
		// as long as the tracker keeps the list.
		if(tracker.OnboardingEvents.Contains(eventId) == false) {
			tracker.OnboardingEvents.Add(eventId);
			if(string.IsNullOrEmpty(key)) {
			    LogEvent("Onboarding." + eventName, true);
			} else {
			    LogNamedEvent("Onboarding." + eventName, key, payloadValue, true);
			}
		}
	}

	void LogFlurryEvent(string eventName, Dictionary<string, string> payload) {
		// A null payload uses the name-only Flurry call.
		if(payload != null) {
		    FlurryAndroid.logEvent(eventName, payload);
        } 
		else
			FlurryAndroid.logEvent(eventName);
	}

	public void LogEvent(string eventName, bool shouldLogFlurry = true) {
		// The cast makes the null payload pick the dictionary overload.
		LogNamedEvent(eventName, (Dictionary<string, string>)null, shouldLogFlurry);
	}
	
	public bool ShouldLogFlurryEventWithLevel(int level)
	{
		return levelsToIncludeForFlurry.Contains(level);
	}
}
