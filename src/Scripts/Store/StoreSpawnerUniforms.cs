/*
 * Builds a vertical list of uniform rows under this object from the loader's cached uniforms,
 * keeping each row's StoreViewUniform in an array. Start builds the list once. OnEnable and
 * OnDisable add and remove the handlers for the loader's update event and the rows' static equip
 * and unlock events. An equip, or re-enabling the panel after the list exists, refreshes every
 * row. The loader's update handler only swaps the uniforms reference, so rows already built keep
 * the data they were given.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreSpawnerUniforms : MonoBehaviour
{
	
	public GameObject itemView;
	public GameObject itemSpacer;
	private float spacing;
	/// <summary>
	/// Serves as both the row's vertical slot and its index in UniformViews; CreateItemView
	/// advances it and InitItemView resets it to 0 afterwards.
	/// </summary>
	private int counter = 0;
	private string type;
	private StoreViewUniform[] UniformViews;
	private GameObject topSpacer;
	private bool viewItialised = false;
	public Uniforms uniforms = new Uniforms();
	
	
	
	
	
	void Update()
	{
	}
	
	
	/**
	 * 	Handles initialising the shop UI
	 */ 
	void Start()
	{
		uniforms = MonoSingleton<ResourceLoader>.Instance.CachedUniforms;
		InitItemView ();
	}
	
	void OnDisable()
	{
		Debug.LogWarning ("OnDisable :  REMOVE LISTENERS" );
		ResourceLoader.UniformUpdatedEvent -= HandleUniformsUpdatedEvent;
		StoreViewUniform.UniformEquipEvent -= UniformEquip;
		StoreViewUniform.UniformUnlockEvent -= UniformUnlock;
	}
	void OnEnable()
	{
		// On the first enable, OnEnable runs before Start, so UniformViews is still null; the flag
		// keeps the refresh loop for later re-enables only.
		if(viewItialised)
		{
			for (int i =0; i < UniformViews.Length; i++)
			{
				UniformViews[i].UpdateLayout();
			}

		}
                ResourceLoader.UniformUpdatedEvent += HandleUniformsUpdatedEvent;
                StoreViewUniform.UniformEquipEvent += UniformEquip;
                StoreViewUniform.UniformUnlockEvent += UniformUnlock;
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

		List<Uniform> uniformList = uniforms.GetUniformsSorted();
		UniformViews = new StoreViewUniform[uniformList.Count];
		
		for( int i = 0; i < uniformList.Count; i ++)
		{
			type = "Uniform";
			// The order argument is counter rather than i, but the two advance together because
			// CreateItemView increments counter once per row, so the third uniform gets order 2.
			CreateItemView( uniformList[i], counter);
		}
		
		UIDraggablePanel draggablePanel = gameObject.GetComponent<UIDraggablePanel>();
		draggablePanel.repositionClipping = true;
		draggablePanel.ResetPosition();
		
		counter = 0;
		viewItialised = true;
	}
	
	
	private void CreateItemView(Uniform details, int order)
	{
		GameObject instance = Instantiate( itemView, Vector3.zero, Quaternion.identity ) as GameObject;
		instance.transform.parent = transform;
		// Row pitch is taken from each row's own collider height, so rows of height 185 sit at y
		// 0, -185, -370 and so on.
		spacing = instance.gameObject.collider.bounds.size.y;
		instance.transform.localPosition = new Vector3(0f, spacing*order*-1f, 0f );
		instance.transform.localScale = Vector3.one;
		instance.gameObject.name = details.itemName;
		StoreViewUniform storeItem = instance.GetComponent<StoreViewUniform>();
		storeItem.Initialize(details);
		storeItem.uniformsTab = this;
		// Relies on counter matching the loop index; a row created outside InitItemView would
		// write past the array sized from the list.
		UniformViews[counter] = storeItem;
		counter ++;
		// dragPanel
		UIDraggablePanel draggablePanel = gameObject.GetComponent<UIDraggablePanel>();
		draggablePanel.ResetPosition();
	}
	
	private void UniformUnlock()
	{
		Debug.Log("UniformUnlock");
		
	}
	private void UniformEquip()
	{
		Debug.Log("UpdateUniforms");

		// Every row is refreshed, not just the equipped one, so the row equipped before shows its
		// equip button again.
		for (int i =0; i < UniformViews.Length; i++)
		{
			UniformViews[i].UpdateLayout();
		}
	}
	
	private void HandleUniformsUpdatedEvent(Uniforms updatedGameItems)
	{
		uniforms = updatedGameItems;

	}
}
