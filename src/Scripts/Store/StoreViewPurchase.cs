/*
 * Shows one purchasable store product: name, description, formatted price, sprite and sale labels.
 * The buy button hands the product to the IAStore found in the scene. Start looks for the store
 * object, first as the great-grandparent and then as any StoreController. One product index also
 * registers the row with StoreController and switches it to a purchased state when doubleRations
 * is already set.
 */
using UnityEngine;

public class StoreViewPurchase : MonoBehaviour
{	
	public UILabel thisName, thisCost, thisDesc;
	public UILabel smallSaleLabel, bigSaleLabel;
	public StorePurchase thisInfo;

	private float adjustedCost;
	public GameObject store, buyButton, saleBanner;
	private int rationCards, livingMetal, level;
	public int timeOut = 5;
	public UISprite itemSprite;
	public string thisNameShouldBe;
	public Vector3 bounds;
	
	void Update()
	{
		// Copies the collider size every frame into a public field so it can be read from the
		// inspector.
		bounds = gameObject.collider.bounds.size;
	}	
	
	void Start()
	{
		// The lookup order is the great-grandparent first, then any StoreController in the scene,
		// and failing both it only logs.
		if(store == null && transform.parent.transform.parent.transform.parent.gameObject != null)
		{
			store = transform.parent.transform.parent.transform.parent.gameObject;
		}
		
		if(store == null && FindObjectOfType(typeof(StoreController))!=null)
		{
			store = ((StoreController)FindObjectOfType(typeof(StoreController))).gameObject;
		}
		
		if(store == null)
		{
			Debug.Log(gameObject.name + " couldn't locate Store menu!");
		}		
	}
	
	public void SetMesh(GameObject myMesh)
	{
		GameObject instance = Instantiate( myMesh, Vector3.zero, Quaternion.identity ) as GameObject;
		instance.transform.parent = itemSprite.gameObject.transform.parent;
		instance.transform.localPosition = new Vector3(150f,-81.6f,-200f);
		instance.transform.localScale = new Vector3(55f,55f,55f);
		itemSprite.gameObject.SetActive(false);
	}

	public void Initialize(StorePurchase info)
	{
		thisInfo = info;
		thisName.text = info.itemName; 
		thisNameShouldBe = thisName.text;
		thisDesc.text = info.ItemDesc;
		thisCost.text = info.formattedPrice;
		itemSprite.spriteName = info.itemSprite;

		// For this product the row registers itself as StoreController's nonConsumableItem. If the
		// saved doubleRations flag is already set, it relabels itself and hides its buy button.
		if(thisInfo.itemIndex=="com.alsadex.mw.0013")
		{
			StoreController Store = FindObjectOfType(typeof(StoreController)) as StoreController;
			Store.nonConsumableItem = gameObject;
			if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.doubleRations)
			{
				RationDoublerPurchased();
			}
		}
		


		smallSaleLabel.text = info.smallSaleLabel;
		bigSaleLabel.text = info.bigSaleLabel;
		// The banner and both sale labels share the single onSale flag, so they show or hide
		// together.
		saleBanner.SetActive(info.onSale);
		smallSaleLabel.gameObject.SetActive(info.onSale);
		bigSaleLabel.gameObject.SetActive(info.onSale);
	}
	
	public void RationDoublerPurchased()
	{
		thisName.text = thisInfo.itemName + " (Purchased)";
		thisDesc.text = "All Ration gains are doubled on this account.";
		buyButton.SetActive(false);
	}

	private void OnButtonBuy()
	{
		IAStore Store = FindObjectOfType(typeof(IAStore)) as IAStore;
		Debug.Log("OnButtonBuy "+thisInfo.itemName);
		Store.Purchase(thisInfo);
	}
}
