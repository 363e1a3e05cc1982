/*
 * Runs the store screen. While enabled it handles IAStore's purchase, restore and message events,
 * and opening or closing it raises a static event. A completed purchase adds the product's RC and
 * LM to the cached game vars, sets the doubler for the non-consumable ID, saves and updates the
 * currency display. Closing returns to returnScreen, else to the menu, else to the hidden origin.
 */
using System;
using UnityEngine;

public class StoreController : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty delegate, so raising it needs no null check when nobody listens.
	/// </summary>
	public static event Action OnStoreOpenedEvent = delegate {};
	public static event Action OnStoreClosedEvent = delegate {};

	public GameObject returnScreen;
	public GameObject nonConsumableItem;
	public GameObject notEnoughLM;
	public GameObject notEnoughRC;

	public GameObject purchasesTab;
	public GameObject upgradesTab;
	public GameObject uniformsTab;
	public Transform purchasesGrid;
	public GameObject purchaseView;
	public CurrencyDisplay currencyDisplay;
	public MessageWindow messageWindow;
	public AudioClip upgradeSFX;
	public MenuController menuController;

	private GameObject origin;
	private bool purchasesListed = false;

	/// <summary>
	/// Handlers added here are removed in OnDisable, so a hidden store ignores IAStore events and
	/// re-enabling doesn't subscribe twice.
	/// </summary>
	void OnEnable()
	{
		IAStore.TransactionCompleteEvent += HandleTransactionComplete;
		IAStore.UpdateStorePromptEvent += ShowMessage;
		IAStore.UpdateContinueDialogEvent += ShowMessage;
		IAStore.RestoreCompleteEvent += HandleRestoreComplete;
		OnStoreOpenedEvent();
	}

	void OnDisable()
	{
		IAStore.TransactionCompleteEvent -= HandleTransactionComplete;
		IAStore.UpdateStorePromptEvent -= ShowMessage;
		IAStore.UpdateContinueDialogEvent -= ShowMessage;
		IAStore.RestoreCompleteEvent -= HandleRestoreComplete;
	}

	/// <summary>
	/// Hides the screen that opened the store; OnButtonClose shows it again only when neither
	/// returnScreen nor menuController is set.
	/// </summary>
	void SetOrigin(GameObject creator)
	{
		origin = creator;
		origin.SetActive(false);
	}

	public void ShowIAPurchases()
	{
		ShowTab(purchasesTab);
		if(purchasesListed)
		{
			return;
		}
		purchasesListed = true;

		StorePurchases products = StoreFactory.Instance.products;
		for(int i = 0; i < products.purchases.Count; i++)
		{
			GameObject instance = Instantiate(purchaseView, Vector3.zero, Quaternion.identity) as GameObject;
			instance.transform.parent = purchasesGrid;
			// Rows stack downward by the view's collider height: with a height of 100, rows sit at
			// y = 0, -100, -200.
			float spacing = instance.collider.bounds.size.y;
			instance.transform.localPosition = new Vector3(0f, spacing*i*-1f, 0f);
			instance.transform.localScale = Vector3.one;
			instance.name = products.purchases[i].itemIndex;

			StoreViewPurchase view = instance.GetComponent<StoreViewPurchase>();
			view.Initialize(products.purchases[i]);
			view.SetMesh(MonoSingleton<ItemMeshes>.Instance.IndexToMesh(products.purchases[i].itemIndex));
		}
		purchasesGrid.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	void OnButtonStoreUpgrades()
	{
		ShowTab(upgradesTab);
	}

	void OnButtonStoreUniforms()
	{
		ShowTab(uniformsTab);
	}

	void ShowTab(GameObject tab)
	{
		purchasesTab.SetActive(tab == purchasesTab);
		upgradesTab.SetActive(tab == upgradesTab);
		uniformsTab.SetActive(tab == uniformsTab);
	}

	void UpdateCurrencyLM(int amount)
	{
		currencyDisplay.addLM(amount);
	}

	void UpdateCurrencyRC(int amount)
	{
		currencyDisplay.addRC(amount);
	}

	public void PlayUpgradePurchasedSFX()
	{
		if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.sound)
		{
			NGUITools.PlaySound(upgradeSFX, 1f, 1f);
		}
	}

	/// <summary>
	/// IDs the store can't match are ignored. For example, itemRC 500 and itemLM 0 add 500
	/// RationCards and no LivingMetal, and the save runs before the display catches up.
	/// </summary>
	void HandleTransactionComplete(string itemID)
	{
		StorePurchase item = StoreFactory.Instance.store.LookUpPurchase(itemID);
		if(item == null)
		{
			return;
		}

		PersistentGameVars pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
		pVars.RationCards += item.itemRC;
		pVars.LivingMetal += item.itemLM;
		if(itemID == IAStore.nonConsumableItemID)
		{
			pVars.doubleRations = true;
			if(nonConsumableItem)
			{
				nonConsumableItem.GetComponent<StoreViewPurchase>().RationDoublerPurchased();
			}
		}
		pVars.Save();

		currencyDisplay.addDifferencRC();
		currencyDisplay.addDifferencLM();
	}

	/// <summary>
	/// Acts only if doubleRations is already set: it saves and marks the doubler row bought;
	/// otherwise a restore changes nothing here.
	/// </summary>
	void HandleRestoreComplete()
	{
		PersistentGameVars pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
		if(pVars.doubleRations)
		{
			pVars.Save();
			if(nonConsumableItem)
			{
				nonConsumableItem.GetComponent<StoreViewPurchase>().RationDoublerPurchased();
			}
		}
	}

	void ShowMessage(string title, string msg)
	{
		messageWindow.gameObject.SetActive(true);
		messageWindow.Set(title, msg);
	}

	void OnButtonRestore()
	{
		StoreFactory.Instance.store.RestorePurchases();
	}

	/// <summary>
	/// Hides the store and raises the close event first; if none of returnScreen, menuController or
	/// origin is set, no screen is shown.
	/// </summary>
	void OnButtonClose()
	{
		gameObject.SetActive(false);
		OnStoreClosedEvent();

		if(returnScreen != null)
		{
			returnScreen.SendMessage("ReturnFromStore");
		}
		else if(menuController != null)
		{
			menuController.OnButtonMenu();
		}
		else if(origin != null)
		{
			origin.SetActive(true);
		}
	}
}
