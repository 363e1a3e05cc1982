/// <summary>
/// Drives a powerup panel used either at the start of an endless run or on the continue screen.
/// OnEnable sets up each listed PowerupItem and counts the active ones. ShowPowerups uses that
/// count to size the background and lay the items out, or to back out through uiControl when none
/// are active. A selection goes through OnButtonSelect to OnButtonUse, which charges ration cards
/// at endless start or Living Metal on the continue screen. It then saves pVars, reloads the
/// currency display and records achievement IDs. A ResourceLoader event keeps items current.
/// </summary>
public class PowerupManager : UnityEngine.MonoBehaviour
{
	public enum PanelType
    {
        Boost,
        Continue
    }

    public PowerupManager.PanelType panelType;
	public UISprite s_background;
	public CurrencyDisplay currencyDisplay;
	public GameUIController uiControl;
	public UnityEngine.GameObject cantPowerup;
	public UnityEngine.GameObject cantContinue;
	
	public enum Usage { endlessStart, continueScreen }
    public PowerupManager.Usage usageType;
	
	
	public InGameUI inGameUI;
	private PersistentGameVars pVars;
	/// <summary>
	/// This count is set in OnEnable and read by ShowPowerups and PositionItems, so those only see
	/// the layout from the latest enable.
	/// </summary>
	private int enabledPowerups;
	
	public System.Collections.Generic.List<PowerupItem> powerupItems = new System.Collections.Generic.List<PowerupItem>();
	
	public GameItems items = new GameItems();
    public GameItem clickedPowerup = new GameItem();
	
	private void Awake ()
	{
        pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
	    items = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;
	    ResourceLoader.GameItemsUpdatedEvent += HandleGameItemsUpdatedEvent;
	}

	private void Start ()
	{
		UpdateCurrency();
	}

	private void UpdateCurrency ()
	{
		inGameUI.ReloadSavedCurrency();
    }
	
	private void OnEnable ()
	{
		//GET Enabled Powerups
		enabledPowerups = 0;
		
		for (int i = 0; i < powerupItems.Count; i++)
		{
    		// Setup is called on every item before its active state is read for the count.
    		powerupItems[i].Setup();
			
			if (powerupItems[i].gameObject.activeInHierarchy)
				enabledPowerups++;
		}
	
	}
	
	public void ShowPowerups ()
	{	
		if (enabledPowerups > 0)
		{
			UnityEngine.Vector3 scaleFactor = s_background.transform.localScale;
    		// One to three active items give a width of 724. Four or more give 924.3.
    		if (enabledPowerups <= 2)
    		{
	    		scaleFactor.x = 724.0f;
    		}
    		else if (enabledPowerups == 3)
    		{
			    scaleFactor.x = 724.0f;
    		}
    		else
    		{
			    scaleFactor.x = 924.3f;
    		}
    		s_background.transform.localScale = scaleFactor;
	
    		PositionItems();
	    }
	    else
	    {
		    // With no active items the panel closes: on the continue screen it quits the continue
		    // flow, otherwise it cancels the powerup choice.
		    if (usageType == PowerupManager.Usage.continueScreen)
    		{
    			uiControl.ContinueQuit();
    		}
    		else
    		{
    			uiControl.OnPowerupCancel();
    		}
        }
	}
	
	private void PositionItems ()
	{
	    // The array has four slots, so the layout assumes at most four active items. Unused slots
	    // stay at 0.
	    float[] posArray = new float[4];	    
		if (enabledPowerups == 1)
		{
		    posArray[0] = 0.0f;		    
		}
		else if (enabledPowerups == 2)
		{
		    posArray[0] = -152.2241f;
		    posArray[1] = 137.5519f;
		    
		}
		else if (enabledPowerups == 3)
		{	    
		    // Three items sit symmetrically around the centre at 0.
		    posArray[0] = -291.95941f;
		    posArray[1] = 0.0f;
		    posArray[2] = 291.95941f;
		    
		}
		else
		{		    
		    posArray[0] = -397.99432f;
		    posArray[1] = -133.63309f;
		    posArray[2] = 133.63309f;
		    posArray[3] = 397.99432f;		    
		}

		// iTemp counts only active items, so the k-th active item in list order takes slot k. For
		// example, if items 0 and 2 are active, they get x = -152.2241 and 137.5519.
		int iTemp = 0;
		for (int i = 0; i < powerupItems.Count; i++)
		{
    		if (powerupItems[i].gameObject.activeInHierarchy)
    		{
				UnityEngine.Vector3 position = powerupItems[i].gameObject.transform.localPosition;
	            position.x = posArray[iTemp];
	            powerupItems[i].gameObject.transform.localPosition = position;

	            iTemp++;
			}
		}
	}
	
    /// <summary>
    /// The search is linear on itemIndex. If nothing matches, it returns the element at list
    /// position 2 instead.
    /// </summary>
    public GameItem GetItem(int requestIndex)
	{
		for (int i = 0; i < items.powerups.Count; i++)
		{
    		if (items.powerups[i].itemIndex == requestIndex)
    		{
	    		return items.powerups[i];
    		}
		}
		
	    return items.powerups[2];
    }

    public void OnButtonSelect(GameItem gameItem)
    {
	    clickedPowerup = gameItem;
	    OnButtonUse();
    }
	
	public void OnButtonUse ()
	{	
	    UnityEngine.Debug.Log("[OnButtonUse] usageType " + usageType);

		// usageType has a single value, so at most one of the two purchase blocks runs. An
		// endless-start item with powerupCost 0 does nothing.
		if (usageType == PowerupManager.Usage.endlessStart && clickedPowerup.powerupCost > 0)
		{
			// Purchase of random item
			if (pVars.RationCards >= clickedPowerup.powerupCost)
			{
				// The item index is sent as four digits, so 3 becomes "0003".
				uiControl.UsePowerup(clickedPowerup.itemIndex.ToString("0000"));
				
				// Analytics
				UnityEngine.Debug.Log("clickedPowerup.powerupCost " + clickedPowerup.powerupCost);
				MonoSingleton<AnalyticsManager>.Instance.LogItemPurchaseEvent(clickedPowerup, CurrencyTypeEnum.ration_cards);
				
				// The ration cards are taken and saved only after UsePowerup and the analytics
				// call. UpdateCurrency then reloads the display from the saved values.
				pVars.RationCards = pVars.RationCards - clickedPowerup.powerupCost;
				pVars.Save();
				UpdateCurrency();
				TrackItemAchievementID(clickedPowerup.itemIndex, "PURCHASE");
				
			}
			else
			{
				// With too few ration cards, focus moves to the cantPowerup panel and nothing is
				// charged.
				uiControl.ChangeFocus(cantPowerup);
			}
		}
		else
		{
			//Not an option, not purchasable
		}

		if (usageType == PowerupManager.Usage.continueScreen && clickedPowerup.continueCost > 0)
		{
			// Purchase of medkit
			if (clickedPowerup.continueCost <= 0)
			{
				return;
			}
			if (pVars.LivingMetal >= clickedPowerup.continueCost)
			{
				
				// This uses the same four-digit index format as the powerup branch.
				uiControl.UseContinue(clickedPowerup.itemIndex.ToString("0000"));
				
				// Analytics
				MonoSingleton<AnalyticsManager>.Instance.LogMedkitBundleItemPurchaseEvent(clickedPowerup, CurrencyTypeEnum.living_metal);
				
				pVars.LivingMetal = pVars.LivingMetal - clickedPowerup.continueCost;
				pVars.Save();
				UpdateCurrency();
				

				//Track
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.CONTINUE_PURCHASE);
				TrackItemAchievementID(clickedPowerup.itemIndex, "PURCHASE");
			}
			else
			{
				uiControl.ChangeFocus(cantContinue);
			}
		}
		else
		{
			//Not an option, not purchasable
		}
		

	
	}
	
	/// <summary>
	/// Maps an item index to an achievement ID. Indices 5 to 7 only log, and other indices add no
	/// item ID. "PURCHASE" also adds POWERUP_ANY_PURCHASED, and any other action string does
	/// nothing. In this class it is only called with "PURCHASE".
	/// </summary>
	private void TrackItemAchievementID ( int itemIndex, string action)
	{
	
	    if (action == "PURCHASE")
	    {
		    switch (itemIndex)
			{
	    		case 0:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ARMOR_PURCHASED);//Track ARMOUR
		    		break;
		    		
		    	case 1:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_HELMET_PURCHASED);//Track HELMET
		    		break;
		    		
		    	case 2:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_COMPASS_PURCHASE);//Track COMPASS
		    		break;
		    		
		    	case 3:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.MEDKIT);//Track MEDKIT
		    		break;
		    		
		    	case 4:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_FIELDGUIDE_PURCHASED);//Track FIELDGUIDE
		    		break;

		    	case 5:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 5"); //Track CANTEEN
		    		break;
		    		
		    	case 6:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 6"); //Track VICTISITE
		    		break;
		    		
		    	case 7:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 7"); //Track MAP
		    		break;
			}
			
			//Track ANY
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_PURCHASED);
   		}
   		else if (action == "COLLECT")
   		{
		    // The COLLECT case adds the same item IDs as a purchase but does not add the
		    // any-purchase ID.
		    switch (itemIndex)
			{
	    		case 0:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ARMOR_PURCHASED);//Track ARMOUR
		    		break;
		    		
		    	case 1:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_HELMET_PURCHASED);//Track HELMET
		    		break;
		    		
		    	case 2:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_COMPASS_PURCHASE);//Track COMPASS
		    		break;
		    		
		    	case 3:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.MEDKIT);//Track MEDKIT
		    		break;
		    		
		    	case 4:
		    	    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_FIELDGUIDE_PURCHASED);//Track FIELDGUIDE
		    		break;

		    	case 5:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 5"); //Track CANTEEN
		    		break;
		    		
		    	case 6:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 6"); //Track VICTISITE
		    		break;
		    		
		    	case 7:
		    	    UnityEngine.Debug.Log("NO SUCH ITEM PURCHASE 7"); //Track MAP
		    		break;
			}
   		}
   	
	
	}
	
    private void HandleGameItemsUpdatedEvent(GameItems updatedGameItems)
    {
        // Swapping the reference makes later GetItem calls search the updated list.
        items = updatedGameItems;
    }
}
