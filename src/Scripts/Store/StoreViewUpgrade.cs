/*
 * Shows one upgradable game item with level blocks, next-level cost, effect description and buy
 * button, and handles the ration-card upgrade. Initialize reads the saved upgrade level into a
 * local field and builds the layout. OnButtonYes debits ration cards, raises the saved level,
 * grants achievements, fires OnItemUpgradedEvent and rebuilds via Initialize. OnButtonBuy and
 * OnButtonNo only hide or show the buy button around that confirmation. Canteen and field guide
 * rows get special description text.
 */
using UnityEngine;
using System;

public class StoreViewUpgrade : MonoBehaviour
{
	// UI Controls:
	public UILabel thisName, thisCost, thisDesc, thisLevel;
	public GameObject store, buyButton;
	public UISprite[] upgradeBlocks;
	public UISprite itemSprite;
	
	public GameItem thisInfo;
	
	/// <summary>
	/// Caps the levels and bounds the upgradeCosts index, which is read only while upgradeLevel is
	/// below 5.
	/// </summary>
	private int maxUpgrades = 5;
	/// <summary>
	/// upgradeLevel is a local copy of the saved level: Initialize sets it, OnButtonYes raises it,
	/// and UpdateLayout uses it without rereading.
	/// </summary>
	private int rationCards, livingMetal, upgradeLevel, level,upgradeCost;
	public int timeOut = 5;
	private PersistentGameVars pVars;
	public Vector3 bounds;
	public static event Action<GameItem> OnItemUpgradedEvent = delegate {};
	
	
	void Update()
	{
		bounds = gameObject.collider.bounds.size;
	}	
	
	void Awake()
	{
		pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
	}

	void Start()
	{
		if(store == null)
		{
			store = GameObject.Find("Store(Clone)");
		}
		
		if(store == null)
		{
			store = transform.parent.transform.parent.transform.parent.gameObject;
		}
	}
	public void UpdateLayout()
	{

		// Blocks reflect the cached upgradeLevel, which can lag pVars until Initialize runs again.
		UpdateBlocks();
		
		thisName.text = thisInfo.itemName;
		// Format the cost to local currency string
		if(upgradeLevel<maxUpgrades)
		{
			// The cost shown is for the next level: at level 2 it reads upgradeCosts[2], and N0
			// adds group separators, so 1500 becomes "1,500[RC]" in an English culture.
			upgradeCost = thisInfo.upgradeCosts[upgradeLevel];
			thisCost.text = upgradeCost.ToString("N0")+"[RC]";	
		}else
		{
			buyButton.SetActive(false);
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_FULLY_UPGRADED);
		}
		
		// The effect is looked up by the saved level in pVars, not by the local upgradeLevel.
		thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, thisInfo.effect[pVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)]);
		
		// Reached on every refresh, so a maxed item reports the fully-upgraded achievement each
		// time.
		if(upgradeLevel >= maxUpgrades)
		{
			buyButton.SetActive(false);
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_FULLY_UPGRADED);
		}
		else{
			buyButton.SetActive(true);
		}
		
		// SPECIAL CASES:
		// Canteen downgrades in lights intensity on every upgrade
		if(thisInfo.itemIndex == 5)
		{
			// The canteen text shows the reduction as a percentage: an effect of 0.75 gives 100 -
			// 75 = 25. At level 0 the value is cast to int to drop any decimals.
			float percentage = 100-(SpawnRateData.FindItemEffect(GameItemType.CANTEEN)*100);
			string special = " by "+percentage+"%.";
			if(upgradeLevel ==0)
			{
				special = " by "+(int)percentage+"%.";
			}
			
			thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, special);
		}
		// Field Guide Gold Multiplier
		if(thisInfo.itemIndex == 4)
		{
			thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, thisInfo.effect[pVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)]);
			
			if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)>0)
			{
				// Pluralises "level" in the field guide text once that item has any upgrade.
				thisDesc.text = thisDesc.text.Replace("level","levels");
			}
		}
		
		// A locked item hides its buy button, its level label and the block container, which is
		// the parent of the first block, and appends the unlock level to the description.
		if(thisInfo.unlockLevel > pVars.playerLevel)
		{
			buyButton.SetActive(false);
			thisDesc.text += "\nThis item unlocks at level: "+thisInfo.unlockLevel;
			thisLevel.gameObject.SetActive(false);
			upgradeBlocks[0].transform.parent.gameObject.SetActive(false);
		}else
		{
			thisLevel.gameObject.SetActive(true);
			upgradeBlocks[0].transform.parent.gameObject.SetActive(true);
		}
	}
	
	public void SetMesh(GameObject myMesh)
	{
		GameObject instance = Instantiate( myMesh, Vector3.zero, Quaternion.identity ) as GameObject;
		instance.transform.parent = itemSprite.gameObject.transform.parent;
		instance.transform.localPosition = new Vector3(150,-93.0f,-200.0f);
		instance.transform.localScale = new Vector3(55f,55f,55f);
		itemSprite.gameObject.SetActive(false);
	}

	public void Initialize(GameItem info)
	{
		thisInfo = info;
		// Rereads the saved level, so after OnButtonYes the local increment and pVars agree.
		upgradeLevel = pVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType);
		UpdateBlocks();
		
		thisName.text = thisInfo.itemName; 
		// Format the cost to local currency string
		if(upgradeLevel<maxUpgrades)
		{
			upgradeCost = thisInfo.upgradeCosts[upgradeLevel];
			thisCost.text = upgradeCost.ToString("N0")+"[RC]";	
		}else
		{
			buyButton.SetActive(false);
		}
		
		thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, thisInfo.effect[pVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)]);
		// Points the button's message at this row so its buy handler lands here.
		buyButton.GetComponent<UIButtonMessage>().target = gameObject;
		
		// Initialize only ever hides buyButton; showing it again happens in UpdateLayout or
		// OnButtonNo.
		if(upgradeLevel >= maxUpgrades)
		{
			buyButton.SetActive(false);
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_FULLY_UPGRADED);
		}
		
		// SPECIAL CASES:
		// Canteen downgrades in lights intensity on every upgrade
		if(thisInfo.itemIndex == 5)
		{
			float percentage = 100-(SpawnRateData.FindItemEffect(GameItemType.CANTEEN)*100);
			string special = " by "+percentage+"%.";
			if(upgradeLevel ==0)
			{
				special = " by "+(int)percentage+"%.";
			}
			
			thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, special);
		}
		// Field Guide Gold Multiplier
		if(thisInfo.itemIndex == 4)
		{
			thisDesc.text = string.Format(thisInfo.itemUpgradeDesc, thisInfo.effect[pVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)]);
			
			if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.upgradeLevels.GetUpgradeLevel(thisInfo.gameItemType)>0)
			{
				thisDesc.text = thisDesc.text.Replace("level","levels");
			}
		}
		
		if(thisInfo.unlockLevel > pVars.playerLevel)
		{
			buyButton.SetActive(false);
			thisDesc.text += "\nThis item unlocks at level: "+thisInfo.unlockLevel;
			thisLevel.gameObject.SetActive(false);
			upgradeBlocks[0].transform.parent.gameObject.SetActive(false);
		}
	}

	private void UpdateBlocks()
	{
		// The first upgradeLevel blocks use the filled sprite and the rest the empty one, so level
		// 3 of 5 fills blocks 0 to 2.
		for (int i = 0; i < upgradeBlocks.Length; i++)
		{
			if(i <= upgradeLevel-1)
			{
				upgradeBlocks[i].spriteName = "icon_upgradeblock2";
				upgradeBlocks[i].Update();
			}
			
			if(i > upgradeLevel-1)
			{
				upgradeBlocks[i].spriteName = "icon_upgradeblock";
				upgradeBlocks[i].Update();
			}
		}
		
	}
	
	private void OnButtonYes()
	{
		Debug.Log("OnButtonYes "+upgradeLevel+" < "+maxUpgrades+" : "+(upgradeLevel < maxUpgrades) );

		// upgradeCost was set by the last layout pass for the current level, and the check guards
		// upgradeCosts at max level.
		if(upgradeLevel < maxUpgrades)
		{
			if(pVars.RationCards >= upgradeCost)
			{
				pVars.RationCards -= upgradeCost;
				store.SendMessage("UpdateCurrencyRC", (-1*upgradeCost) );
				
				upgradeLevel ++;
				pVars.upgradeLevels.Upgrade(thisInfo.gameItemType);
				
				Initialize(thisInfo);
				// Checked after the increment, so the purchase that reaches level 5 counts as
				// maxing.
				bool maxed = upgradeLevel == maxUpgrades;
				if(maxed)
				{
					MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_FULLY_UPGRADED);
				}
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ANY_UPGRADED);
				// Each listed type gets its own upgraded achievement, and the fully-upgraded one
				// only on the maxing purchase.
				switch(thisInfo.gameItemType)
				{	
					case GameItemType.ARMOUR: 
						if(maxed)
						{
							MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ARMOR_FULLY_UPGRADED);			
						}
						MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ARMOR_UPGRADED);			
						break; 
					case GameItemType.HELMET:
						if(maxed)
						{
							MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_HELMET_FULLY_UPGRADED);			
						}
						MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_HELMET_UPGRADED);			
						break; 
					case GameItemType.CANTEEN: 
						if(maxed)
						{
							MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_CANTEEN_FULLY_UPGRADED);			
						}
						MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_CANTEEN_UPGRADED);			
						break;  
					case GameItemType.COMPASS: 
						if(maxed)
						{
							MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_COMPASS_FULLY_UPGRADED);			
						}
						MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_COMPASS_UPGRADED);			
						break; 
					case GameItemType.FIELDGUIDE: 
						if(maxed)
						{
							MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_FIELDGUIDE_FULLY_UPGRADED);			
						}
						MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_FIELDGUIDE_UPGRADED);			
						break; 
				}
				
				store.GetComponent<StoreController>().PlayUpgradePurchasedSFX();
				OnItemUpgradedEvent(thisInfo);
			}else
			{
				store.GetComponent<StoreController>().notEnoughRC.SetActive(true);
			}
			// Runs whether or not the purchase went through, so the row is rebuilt from pVars
			// either way.
			Initialize(thisInfo);
		}
	}
	
	private void OnButtonNo()
	{
		buyButton.SetActive(true);
	}
	
	private void OnButtonBuy(GameObject button)
	{
		// Hides the buy button while the confirmation is pending; OnButtonNo shows it again.
		buyButton.SetActive(false);
	}
}
