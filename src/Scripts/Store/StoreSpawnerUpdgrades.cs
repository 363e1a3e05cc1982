/*
 * Builds a vertical list of upgrade rows from the cached game items that GetUpgradableItemsSorted
 * returns. Each row gets its data and a mesh looked up by item index. Start builds the list once.
 * On later enables the stored StoreViewUpgrade array is refreshed, and the loader's update event
 * only replaces the items reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreSpawnerUpdgrades : MonoBehaviour
{
	
	public GameObject itemView;
	public GameObject itemSpacer;
	private int counter = 0;
	private string type;
	private StoreViewUpgrade[] UpgradeItems;
	private GameObject topSpacer;

	public GameItems items = new GameItems();
	/// <summary>
	/// The 185 start value is overwritten by each row's collider height in CreateItemView.
	/// </summary>
	private float spacing = 185;
	private float nudgeOffset = 10;
	private bool viewItialised = false;

	void Update()
	{
	}
	
	
	/**
	 * 	Handles initialising the shop UI
	 */ 
	void Start()
	{
		items = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;
		InitItemView ();
	}
	
	void OnEnable()
	{
		ResourceLoader.GameItemsUpdatedEvent += HandleGameItemsUpdatedEvent;
		
		// OnEnable precedes Start on first activation, when UpgradeItems is still null; the flag
		// limits the refresh to re-enables after the list was built.
		if(viewItialised)
		{
			for (int i =0; i < UpgradeItems.Length; i++)
			{
				UpgradeItems[i].UpdateLayout();
			}
		}

	}
	void OnDisable()
	{
		ResourceLoader.GameItemsUpdatedEvent -= HandleGameItemsUpdatedEvent;
	}
	
	private void InitItemView()
	{
		if(itemSpacer){
			topSpacer = Instantiate(itemSpacer, Vector3.zero, Quaternion.identity) as GameObject;
			topSpacer.transform.parent =  transform;
			topSpacer.transform.localPosition = new Vector3(0f-0f,0f);
			topSpacer.transform.localScale = Vector3.one;
			topSpacer.gameObject.name= "BOTTOM SPACER";
		}

		List<GameItem> gameItemsList = items.GetUpgradableItemsSorted();
		UpgradeItems = new StoreViewUpgrade[gameItemsList.Count];
		
		for( int i = 0; i < gameItemsList.Count; i ++)
		{
			type = "Upgrade";
			// counter, not i, sets the position; CreateItemView increments it, so both stay equal
			// while the loop runs.
			CreateItemView( gameItemsList[i], counter);
		}
		
		UIDraggablePanel draggablePanel = gameObject.GetComponent<UIDraggablePanel>();
		draggablePanel.repositionClipping = true;
		draggablePanel.ResetPosition();
		
		counter = 0;
		viewItialised = true;
	}

	private void HandleGameItemsUpdatedEvent(GameItems updatedGameItems)
	{
		items = updatedGameItems;
	}
	private void CreateItemView(GameItem details, int order)
	{
		GameObject instance = Instantiate( itemView, Vector3.zero, Quaternion.identity ) as GameObject;
		instance.transform.parent = transform;
		spacing = instance.gameObject.collider.bounds.size.y;
		instance.transform.localPosition = new Vector3(0f, spacing*order*-1f, 0f );
		instance.transform.localScale = Vector3.one;
		// Names rows by type and a zero-padded index, so item index 7 becomes "Upgrade0007".
		instance.gameObject.name = type+""+details.itemIndex.ToString("D4");

		//Add the Mesh
		GameObject mesh = MonoSingleton<ItemMeshes>.Instance.IndexToMesh(details.itemIndex);

		StoreViewUpgrade storeItem = instance.GetComponent<StoreViewUpgrade>();
		storeItem.Initialize(details);
		storeItem.SetMesh(mesh);
		UpgradeItems[counter] = storeItem;
		counter ++;
		// dragPanel
		UIDraggablePanel draggablePanel = gameObject.GetComponent<UIDraggablePanel>();
		draggablePanel.ResetPosition();
	}
}
