/*
 * Shows a popup announcing an unlock (a level, a sharing reward, an item model or a uniform torso)
 * by filling its labels and icon, then fading in the background and sliding the content in. One of
 * the Set methods fills the popup, and enabling the object starts AnimateIn. CloseWindow undoes
 * the atlas swap made by SetLM, then runs AnimateOut. When the out tween ends, control goes back
 * to stageEnd, the spawned model is destroyed and the popup is hidden, with its content parked off
 * to the right.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUnlock : MonoBehaviour {
	
	public UILabel header;
	public UILabel unlockName;
	public UILabel description;
	public GameObject itemContainer;
	public GameObject itemModel;
	public GameObject container;
	public StageCompleteController stageEnd;
	public ItemMeshes meshes;
	public GameObject newIcon;
	public UISprite background;
	public UISprite levelIcon;
	public UIAtlas tutorialAtlas;
	/// <summary>
	/// Holds the icon's atlas from before SetLM swapped in tutorialAtlas, so that CloseWindow can
	/// restore it.
	/// </summary>
	private UIAtlas oldAtlas;
	public GameObject torso;
	public GameObject contentContainer;
	
	/// <summary>
	/// Read from Screen.width when the component is created. Content waits here on the right, and
	/// the negated value is the exit point on the left.
	/// </summary>
	private Vector3 offScreen = new Vector3(Screen.width, 0f, -10f);
	private float ANIM_SPEED = 0.2f;

	// Use this for initialization
	void Awake () 
	{	
		
	}

	public void SetLevel(int level)
	{
		torso.SetActive(false);
		header.text = "NEW LEVEL UNLOCKED!";
		unlockName.text = "FOREST CHASE";
		description.text = "Prepare to test your mettle as you are mercilessly pursued by Martian Spiders through a treacherous forest at twilight.";
		levelIcon.spriteName = "level02-select";
		levelIcon.gameObject.SetActive(true);
	}

	public void SetLM(int amount)
	{
		torso.SetActive(false);
		header.text = "THANKS FOR SHARING!";
		unlockName.text = string.Empty;
		description.text = "You've earned "+amount+" victisite for sharing Martian War.";
		levelIcon.gameObject.SetActive(true);
		oldAtlas = levelIcon.atlas;
		levelIcon.atlas = tutorialAtlas;
		levelIcon.spriteName = "crateVicticite";
		levelIcon.MakePixelPerfect();
		// Brings the icon forward to z -10; CloseWindow puts it back at z 0.
		levelIcon.transform.position = new Vector3(levelIcon.transform.position.x, levelIcon.transform.position.y, -10f);
	}
	
	public void SetItem(GameItem item)
	{
		torso.SetActive(false);
		levelIcon.gameObject.SetActive(false);
		header.text = "NEW ITEM UNLOCKED!";
		unlockName.text = item.itemName;
		description.text = item.unlockDescription;
		// The copy is kept in itemModel so that TweenOutComplete can destroy it.
		itemModel = Instantiate(meshes.IndexToMesh(item.itemIndex), Vector3.zero, Quaternion.identity) as GameObject;
		itemModel.transform.parent = itemContainer.transform;
		itemModel.transform.localPosition = Vector3.zero;
		
		// Each item type gets its own yaw so the model faces the camera.
		if(item.gameItemType == GameItemType.MEDKIT){
			itemModel.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
		
		if(item.gameItemType == GameItemType.RIFLE){
			itemModel.transform.localEulerAngles = new Vector3(0f, 330f, 0f);
		}
		
		if(item.gameItemType == GameItemType.HELMET){
			itemModel.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
		}
		
		if(item.gameItemType == GameItemType.CANTEEN){
			itemModel.transform.localEulerAngles = new Vector3(0f, 147f, 0f);
		}
		
		if(item.gameItemType == GameItemType.FIELDGUIDE){
			itemModel.transform.localEulerAngles = new Vector3(0f, 188f, 0f);
		}
		
		// Only the compass is enlarged, to 1.5. The else branch resets every other type to unit
		// scale.
		if(item.gameItemType == GameItemType.COMPASS){
			itemModel.transform.localEulerAngles = new Vector3(0f, 332f, 0f);
			itemModel.transform.localScale = Vector3.one * 1.5f;
		}
		else
		{
			itemModel.transform.localScale = Vector3.one;
		}
		
		// The new badge shows for every type except the medkit.
		if(item.gameItemType != GameItemType.MEDKIT)
		{
			newIcon.SetActive(true);
		}
		else
		{
			newIcon.SetActive(false);
		}
		
		Animation itemAnim = itemModel.GetComponentInChildren<Animation>();
		
		// Stops any animation on the model so it stays still inside the popup.
		if(itemAnim)
			itemAnim.enabled = false;
		
		// Puts the content at the right edge so that the AnimateIn slide starts off screen.
		contentContainer.transform.localPosition = new Vector3(Screen.width, 0f, -10f);
		
		var dict = new Dictionary<string,string>();
		dict.Add("playerLevel",MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playerLevel.ToString());
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("Items.ItemUnlock."+item.itemName,dict,true);
	}
	
	public void SetItem(Uniform item)
	{
		levelIcon.gameObject.SetActive(false);
		header.text = "UNIFORM UNLOCKED!";
		unlockName.text = item.itemName;
		description.text = item.unlockDescription;
		levelIcon.gameObject.SetActive(false);
		torso.SetActive(true);
		// Uniform ids start at 1, so id 1 picks material 0.
		torso.renderer.material = MonoSingleton<UniformRefs>.Instance.uniformMaterials[(item.id - 1)];
		
		var dict = new Dictionary<string,string>();
		dict.Add("playerLevel",MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playerLevel.ToString());
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("Items.ItemUnlock."+item.itemName,dict,true);
	}
	
	void OnEnable()
	{
		AnimateIn();
	}
	
	public void AnimateIn()
	{
		// The callback is found by name on this object, so renaming TweeInComplete would stop it
		// from being called.
		TweenAlpha t = TweenAlpha.Begin(background.gameObject, ANIM_SPEED, 0.58f);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "TweeInComplete";
		TweenPosition.Begin(contentContainer, ANIM_SPEED, new Vector3(0f, 0f, -10f));
	}
	
	public void TweeInComplete(UITweener tween)
	{
		
	}
	
	public void AnimateOut()
	{
		TweenAlpha t = TweenAlpha.Begin(background.gameObject, ANIM_SPEED, 0f);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "TweenOutComplete";
		// With Screen.width 1024, the target is (-1024, 0, 10), so the content leaves to the left.
		TweenPosition.Begin(contentContainer, ANIM_SPEED, offScreen * -1);
	}
	
	public void TweenOutComplete(UITweener tween)
	{
		// The popup hands control back before it hides itself.
		stageEnd.ContinueFromUnlock();
		Destroy(itemModel);
		gameObject.SetActive(false);
		contentContainer.transform.localPosition = offScreen;
	}
	
	void CloseWindow()
	{
		// Only a popup filled by SetLM uses tutorialAtlas, so the icon's level sprite and depth
		// are restored only in that case.
		if(levelIcon.atlas == tutorialAtlas)
		{
			levelIcon.atlas = oldAtlas;
			levelIcon.spriteName = "level02-select";
			levelIcon.MakePixelPerfect();
			levelIcon.transform.position = new Vector3(levelIcon.transform.position.x, levelIcon.transform.position.y, 0f);
		}
		AnimateOut();
	}
}
