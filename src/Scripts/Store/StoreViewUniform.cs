/*
 * Shows one uniform row with its name, description, rank title, cost, material and rank icons, and
 * lets the player buy or equip it. Initialize sets the data and auto-unlocks it when the player's
 * level reaches the unlock level. UpdateLayout chooses the currency and which of buy, equip or
 * equipped is visible. Purchases debit the shared gameplay vars, mark the cached uniform unlocked
 * and save. Equip and unlock raise static events that the spawner listens to, and the spawner
 * refreshes every row on equip.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreViewUniform : MonoBehaviour
{	
	public UILabel thisName, thisCost, thisDesc;
	public GameObject store, buyButton,equipButton, equippedLabel;
	public GameObject torso;
	public Uniform thisInfo;
	private int rationCards, livingMetal, upgradeLevel, level,upgradeCost;
	
	public UILabel RankDesc1;
	public UILabel RankDesc2;
	public UILabel UnlockDesc;
	public	StoreSpawnerUniforms uniformsTab;
	
	public int timeOut = 5;
	
	List<float[]> rankIconConfig;
	public UISprite icon1;
	public UISprite icon2;
	public UISprite icon3;
	public UISprite icon11;
	public UISprite icon22;
	public UISprite icon33;
	private PersistentGameVars pVars;
	public Vector3 bounds;
	
	/// <summary>
	/// Static, so one subscription from the spawner hears every row. The empty delegate lets Invoke
	/// run with no subscribers.
	/// </summary>
	public static event System.Action UniformUnlockEvent = delegate {};
	public static event System.Action UniformEquipEvent = delegate {};
	
	
	
	void Update()
	{
		bounds = gameObject.collider.bounds.size;
	}	
	
	void Awake()
	{
		// pVars is cached in Awake so it is ready when the spawner calls Initialize just after
		// instantiating the row.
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

		// Rank icons are laid out in Start, after Initialize has set thisInfo.
		configureRankIcons();
	}
	public void UpdateLayout()
	{
		thisName.text = thisInfo.itemName;
		thisDesc.text = thisInfo.desription;
		
		// Convert Rank info to proper Title
		RankDesc2.text = RankDesc1.text = MonoSingleton<ResourceLoader>.Instance.CachedRanks.GetRank(thisInfo.unlockLevel).rankName;
		
		UnlockDesc.text = string.Format("Unlocks at level {0} OR unlock now for", thisInfo.unlockLevel);

		// A non-zero lmCost selects living metal; otherwise the rcCost in ration cards is shown.
		// For example, lmCost 0 and rcCost 500 give "500[RC]". OnButtonPurchase relies on the
		// currencyType stored here.
		if(thisInfo.lmCost!=0)
		{
			thisCost.text = thisInfo.lmCost+"[LM]";				
			thisInfo.currencyType = CurrencyTypeEnum.living_metal;
		}else
		{
			thisCost.text = thisInfo.rcCost+"[RC]";		
			thisInfo.currencyType = CurrencyTypeEnum.ration_cards;
		}


		// Uniform ids start at 1, so id 1 picks material 0; playerUniforms is indexed the same way
		// elsewhere.
		torso.renderer.material= MonoSingleton<UniformRefs>.Instance.uniformMaterials[thisInfo.id-1];

		//UnlockCheck:
		if(thisInfo.unlockLevel <= pVars.playerLevel)
		{
			// Reaching the unlock level marks both the cached entry and this copy unlocked and
			// saves, which repeats on every layout refresh.
			MonoSingleton<ResourceLoader>.Instance.CachedUniforms.playerUniforms[thisInfo.id-1].unlocked = thisInfo.unlocked = true;
			MonoSingleton<ResourceLoader>.Instance.SaveAll();
		}
		
		// Three states: locked shows only buy, unlocked shows equip, and unlocked with a matching
		// pVars.uniformType shows only the equipped label.
		if( thisInfo.unlocked == false)
		{
			buyButton.SetActive(true);
			equipButton.SetActive(false);
			equippedLabel.SetActive(false);
		}
		else
		{
			buyButton.SetActive(false);
			equipButton.SetActive(true);
			equippedLabel.SetActive(false);

			if( pVars.uniformType == thisInfo.uniformType)
			{
				buyButton.SetActive(false);
				equipButton.SetActive(false);
				equippedLabel.SetActive(true);
			}

		}
	
	}

	private void configureRankIcons()
	{
		// The unlock level's rank picks how many icon pairs show. MAJOR and above reuse the one-,
		// two- and three-icon layouts with a crown on the first pair, so COLONEL gets a crown plus
		// two more icons at x 0, 60 and 120.
		RankType myRankType = MonoSingleton<ResourceLoader>.Instance.CachedRanks.GetRank(thisInfo.unlockLevel).rankType;
		switch(myRankType)
		{	
		case RankType.PRIVATE:
			Config0();
			break; 
		case RankType.LIEUTENANT2:
			Config1();
			break; 
		case RankType.LIEUTENANT:
			Config2();
			break; 
		case RankType.CAPTAIN:
			Config3();
			break; 
		case RankType.MAJOR:
			icon1.spriteName = "rankCrown";
			icon11.spriteName = "rankCrown";
			Config1();
			break; 
		case RankType.LTCOLONEL:
			icon1.spriteName = "rankCrown";
			icon11.spriteName = "rankCrown";
			Config2();
			break; 
		case RankType.COLONEL:
			icon1.spriteName = "rankCrown";
			icon11.spriteName = "rankCrown";
			Config3();
			break; 
		default:
			Config0();			
			break; 
		}
		
	}

	/// <summary>
	/// Each icon moves with its twin (icon1 with icon11, and so on), keeping its current y and z.
	/// </summary>
	private void Config3()
	{
		Vector3 updatedPos = icon1.gameObject.transform.localPosition;
		updatedPos.x = 0;
		icon1.gameObject.transform.localPosition = updatedPos;
		icon11.gameObject.transform.localPosition = updatedPos;
		
		updatedPos = icon2.gameObject.transform.localPosition;
		updatedPos.x = 60f;
		icon2.gameObject.transform.localPosition = updatedPos;
		icon22.gameObject.transform.localPosition = updatedPos;
		
		updatedPos = icon3.gameObject.transform.localPosition;
		updatedPos.x = 120f;
		icon3.gameObject.transform.localPosition = updatedPos;
		icon33.gameObject.transform.localPosition = updatedPos;
		
	}

	/// <summary>
	/// Two pairs at x 30 and 90, with the third pair hidden.
	/// </summary>
	private void Config2()
	{
		Vector3 updatedPos = icon1.gameObject.transform.localPosition;
		updatedPos.x = 30;
		icon1.gameObject.transform.localPosition = updatedPos;
		icon11.gameObject.transform.localPosition = updatedPos;
		updatedPos = icon2.gameObject.transform.localPosition;
		updatedPos.x = 90;
		icon2.gameObject.transform.localPosition = updatedPos;
		icon22.gameObject.transform.localPosition = updatedPos;
		icon3.gameObject.SetActive(false);
		icon33.gameObject.SetActive(false);
	}

	/// <summary>
	/// A single pair at x 60, with the other two pairs hidden.
	/// </summary>
	private void Config1()
	{
		Vector3 updatedPos = icon1.gameObject.transform.localPosition;
		updatedPos.x = 60;
		icon1.gameObject.transform.localPosition = updatedPos;
		icon11.gameObject.transform.localPosition = updatedPos;
		icon2.gameObject.SetActive(false);
		icon22.gameObject.SetActive(false);
		icon3.gameObject.SetActive(false);
		icon33.gameObject.SetActive(false);
	}

	private void Config0()
	{
		icon1.gameObject.SetActive(false);
		icon11.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);
		icon22.gameObject.SetActive(false);
		icon3.gameObject.SetActive(false);
		icon33.gameObject.SetActive(false);
	}

	public void Initialize()
	{
		Initialize(thisInfo);		
	}

	public void Initialize(Uniform info)
	{
		thisInfo = info;
		//UnlockCheck:
		if(thisInfo.unlockLevel <= pVars.playerLevel)
		{
			MonoSingleton<ResourceLoader>.Instance.CachedUniforms.playerUniforms[thisInfo.id-1].unlocked = thisInfo.unlocked = true;
			MonoSingleton<ResourceLoader>.Instance.SaveAll();
		}
		
		UpdateLayout();

	}

	private void OnButtonPurchase()
	{
		// Check we have enough currency for this item
		bool enoughFunds = false;
		
		// The currency check uses the type set in UpdateLayout, so that method must run before a
		// purchase.
		if(thisInfo.currencyType==CurrencyTypeEnum.living_metal)
		{
			enoughFunds = (pVars.LivingMetal >= thisInfo.lmCost);
		}else
		{
			enoughFunds = (pVars.RationCards >= thisInfo.rcCost);
		}


		
		if(enoughFunds)
		{
			if(thisInfo.currencyType==CurrencyTypeEnum.living_metal)
			{
				pVars.LivingMetal -= thisInfo.lmCost;
				// The store is told the change as a negative delta, for example -300 for a 300 LM
				// uniform.
				store.SendMessage("UpdateCurrencyLM", (-1*thisInfo.lmCost) );
			}else
			{
				pVars.RationCards -= thisInfo.rcCost;
				store.SendMessage("UpdateCurrencyRC", (-1*thisInfo.rcCost) );
			}
			
			
			MonoSingleton<ResourceLoader>.Instance.CachedUniforms.playerUniforms[thisInfo.id-1].unlocked = thisInfo.unlocked = true;
			MonoSingleton<ResourceLoader>.Instance.SaveAll();
			
			//Analytics:
			MonoSingleton<AnalyticsManager>.Instance.LogUniformPurchaseEvent(thisInfo, thisInfo.currencyType);
			
			store.GetComponent<StoreController>().PlayUpgradePurchasedSFX();
			
			// The spawner's handler for this event only logs; this row refreshes itself on the
			// next line.
			UniformUnlockEvent.Invoke();

			UpdateLayout();
			
		}else if(thisInfo.currencyType==CurrencyTypeEnum.living_metal)
		{
			store.GetComponent<StoreController>().notEnoughLM.SetActive(true);
		}else
		{
			store.GetComponent<StoreController>().notEnoughRC.SetActive(true);
		}
	}
	
	private void OnButtonEquip()
	{
		pVars.uniformType = thisInfo.uniformType;
		// Only the equipped type changes here. The spawner, on this event, calls UpdateLayout on
		// every row so each re-evaluates the equipped state.
		UniformEquipEvent.Invoke();
	}
}
