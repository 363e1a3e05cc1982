/*
 * Shows a brief overlay for a picked-up crate item and pays out the reward for currency crates.
 * ShowPowerupOverlay fills in the icon and name, adds living metal or ration cards to both the HUD
 * display and the persistent vars, and raises the matching static event. Go then fades the panel
 * in. The fade's finish callback starts TweenOut, which waits delay seconds and plays the same
 * alpha tween in reverse. The tween is created in Start, so the overlay can be shown only after
 * Start has run.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class OverlayPowerup : MonoBehaviour 
{
	/// <summary>
	/// Initialised with empty handlers so raising them with no subscribers does not throw.
	/// </summary>
	public static event Action<int, CurrencySourceEnum> OnLMCurrencyAwardedEvent = (int a, CurrencySourceEnum b) =>{};
	public static event Action<int, CurrencySourceEnum> OnRCCurrencyAwardedEvent = (int a, CurrencySourceEnum b) =>{};

	//The PowerupOverlay contains components that shows the powerup the overlay on top of gameplay im working
	public float duration = 2f;
	public float upSpeed = 0.5f;
	public float outSpeed = 0.1f;
	public float delay = 0.5f;
	
	public UILabel label;
	public UISprite sprite;
    public UISprite frame;
    public UISprite buttonBG;
    public float allAlpha = 0f;

	public GameItemType debugSelection;
	public bool debug = false;
	
	private Vector3 originalPosition;	
	public UIPanel[] theseWidgets;	
	
	public AudioClip sndFX;
	public CurrencyDisplay currencyDisplay;
	private int lmPickup;
	private int rcPickup;
	private PersistentGameVars pVars;
	private TweenAlpha tweener;
	
	void Awake () {
		originalPosition = this.gameObject.transform.localPosition;
		
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.FORWARD) {
			originalPosition.y = -268;
		}else{
			originalPosition.y = 168;		
		}


		lmPickup = ResourceLoader.Instance.CachedGameplayModifiers.cratePickupRewardLM;
		rcPickup = ResourceLoader.Instance.CachedGameplayModifiers.cratePickupRewardRC;
		
		pVars = ResourceLoader.Instance.CachedGameplayVars;
	}
	
	public void ShowPowerupOverlay (GameItemType type) {	
		//set the icon sprite
		GameItem item = SpawnRateData.FindByID(type);
		
		sprite.spriteName = item.itemSprite;
		sprite.MakePixelPerfect();
		
		//set the label text		
		label.text = item.itemName.ToUpper();

		if(type == GameItemType.LIVINGMETAL){
			currencyDisplay.addLM(lmPickup);      
			pVars.LivingMetal = pVars.LivingMetal + lmPickup;
			OnLMCurrencyAwardedEvent(lmPickup, CurrencySourceEnum.LMCrate);
		}else if(type == GameItemType.RATIONS){
			currencyDisplay.addRC(rcPickup);
			pVars.RationCards = pVars.RationCards + rcPickup ;
			OnRCCurrencyAwardedEvent(rcPickup, CurrencySourceEnum.RCCrate);
		}
		
		Go();
		
		AudioSource.PlayClipAtPoint(sndFX, Vector3.zero);
	}

	void Start () {
		theseWidgets[0].alpha = 0;
		// Creates one alpha tween from 0 to 1 over half a second and disables it until Go plays it
		// forward and TweenOut plays it back.
		tweener = TweenAlpha.Begin (gameObject, .5f, 1f);
		tweener.enabled = false;
	}
	
	void Go(){
		gameObject.transform.localPosition = originalPosition;
		
		tweener.Play(true);
		tweener.eventReceiver = gameObject;
		tweener.callWhenFinished = "TweenUpFinished";		
	}
	
	private void TweenUpFinished(UITweener tween) {
		StartCoroutine("TweenOut");
	}
	
	IEnumerator TweenOut() {
		yield return new WaitForSeconds(delay);
		
		tweener.Play(false);
		// Swapping the callback to the empty TweenOutFinished keeps the end of the reverse fade
		// from starting TweenOut again.
		tweener.callWhenFinished = "TweenOutFinished";	
	}
	
	private void TweenOutFinished(UITweener tween) {}

	void LateUpdate () {
		// Setting debug in the inspector shows debugSelection once, and the flag then clears
		// itself.
		if (debug) {
			debug = false;
			ShowPowerupOverlay(debugSelection);
		}
	}
}
