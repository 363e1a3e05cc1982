/*
 * Drives the in-level UI from level load to leaving the level. Once the level reports ready, it
 * shows a tutorial start or a boost panel, starts play when a powerup is used or cancelled, shows
 * a continue screen when the player dies, and moves to the stage-end screen or back to the menu.
 * Two parallel panel sets exist: ResourceLoader's ContinueVariant picks set 1 when it is 0 and set
 * 2 otherwise, and only set-2 panels get a ModalCountDown started. Handlers on the static
 * GameState and LevelProxy events are removed before being added, and OnDestroy detaches them.
 * Going to the menu fades in the loading overlay, destroys the level controller and then loads the
 * "Menu" scene.
 */
using System.Collections;
using UnityEngine;

public partial class GameUIController : MonoBehaviour
{	

	//this contains reference to all the UI panels that exist in the game
    public string nextLevel;

	public GameObject settings;	
	public GameObject offerWall;
	public GameObject firstScreen;
	/// <summary>
	/// The 1 and 2 variants of the continue screen and boost panel are chosen by ContinueVariant: 0
	/// selects the 1 objects, and any other value selects the 2 objects.
	/// </summary>
	public GameObject continueScreen1;
	public GameObject continueScreen2;
	public GameObject inGameUI;
	public GameObject levelInfo;
	public StoreController TheStore;
	public PowerupManager powerupManager;
	public GameObject boostPanel1;
	public GameObject boostPanel2;		
	public GameObject storyIntro;
	public GameObject stageEnd;
	public GameObject store;
	public GameObject blackBackground;
	public StoreSpawnerUpdgrades spawner;
    public bool bShowBoostPannel;
    public LevelProxy levelController;
	/// <summary>
	/// Set only by FixthisHack, one second after GameLevelReady. PreGameStart does nothing while
	/// this is false.
	/// </summary>
	private bool levelLoadComplete = false;
	public LoadingOverlay loadingOverlay; //not a children of this UIRoot do not delete reference.
	/// <summary>
	/// The panel that ReturnFromStore reactivates. It is null when the store was opened from any
	/// button other than a cantContinue or cantPowerup one.
	/// </summary>
	private GameObject storeOwner;
    public CinematicIntroController cinematicIntro;
	
	// Use this for initialization
	void Awake () {
		// Removing the handler before adding it keeps exactly one subscription on the static
		// event, even if this runs more than once.
		LevelProxy.GameLevelReady -= OnGameLevelLoadedAndReady;
		LevelProxy.GameLevelReady += OnGameLevelLoadedAndReady;
		loadingOverlay = LoadingOverlay.Instance;
		ListenForLevelEnd();
		
	}

	//Cache levels loaded ready flag and check for when gfx textures are done loading for creature.  Then continue
	//show accordingly if cinematic intro need to play.  No callback should proceed PreStart without this.
	void OnGameLevelLoadedAndReady() 
	{
		Debug.Log("== OnGameLevelLoadedAndReady ==");
		// This is a one-shot handler. It stays off until RestartLevel subscribes it again, so
		// later ready events cannot restart the pre-game flow.
		LevelProxy.GameLevelReady -= OnGameLevelLoadedAndReady;
		StartCoroutine(FixthisHack());
	}

	IEnumerator FixthisHack(){
       
		// The wait runs in scaled time. PreGameStart stays blocked until it ends.
		yield return new WaitForSeconds(1);
        levelLoadComplete = true;
       
        cinematicIntro = FindObjectOfType(typeof(CinematicIntroController)) as CinematicIntroController;
        
           
        // When a CinematicIntroController is in the scene, this coroutine ends without calling
        // PreGameStart.
        if (cinematicIntro != null) 
        {
		   //let the controller drive whats next
        } 
        else 
        {
            PreGameStart();   
        }
	}
	

	public void RestartLevel () {
		// Resubscribing before ResetLevel means the next GameLevelReady runs the one-second wait
		// and PreGameStart again.
		LevelProxy.GameLevelReady -= OnGameLevelLoadedAndReady;
		LevelProxy.GameLevelReady += OnGameLevelLoadedAndReady;
		levelController.ResetLevel();		
	}

	public void PreGameStart () {
		
        // The call is ignored unless boostPanel1 is assigned and the level has finished loading.
        if (boostPanel1 && levelLoadComplete) {
			
			PersistentMusic.Instance.FadeOut();

			// The overlay is faded out only when it is fully opaque.
			if (LoadingOverlay.Instance.pannel.alpha == 1) {
                LoadingOverlay.Instance.FadeOut();
            }
			
			LevelProxy.GameLevelReady -= OnGameLevelLoadedAndReady;
			ListenForLevelEnd();
			PersistentMusic.Instance.FadeInGameMusic();

			//if tutorials enabled and level one load tutorial
			if(ResourceLoader.Instance.CachedGameplayVars.tutorials == true && ResourceLoader.Instance.TransientData.GameLevel == "1") {
				AnalyticsManager.Instance.LogOnboardingEvent("TutorialStart");
				OnPowerupCancel();
				PersistentMusic.EnableGameAudio();
			}else{
				//standard no tutorial start.
	            inGameUI.SetActive(true);
	            PersistentMusic.EnableGameAudio();
					
				// With variant 0, boost panel 1 is shown with no countdown. Any other value shows
				// boost panel 2 and starts its countdown.
				if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
					this.boostPanel1.SetActive(true);
					this.boostPanel1.GetComponentInChildren<PowerupManager>().ShowPowerups();									
				} else {
					this.boostPanel2.SetActive(true);
					this.boostPanel2.GetComponentInChildren<PowerupManager>().ShowPowerups();
					if (boostPanel2.activeSelf){
						boostPanel2.GetComponentInChildren<ModalCountDown>().StartCountDown();		
					}
				}
			}
		}
	}

	/// <summary>
	/// These go through ChangeFocus, so every other child panel of this object is hidden first.
	/// </summary>
	public void SwitchToPowerup () {
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			ChangeFocus(boostPanel1);	
		} else {
			ChangeFocus(boostPanel2);	
		}		
	}
	
	public void SwitchToContinue () {
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			ChangeFocus(continueScreen1);	
		} else {
			ChangeFocus(continueScreen2);	
		}
	}

	public void UsePowerup (string powerupType) {
		// Subscribing to player death before play starts makes the first death open the continue
		// screen in OnLose.
		ListenForPlayerDeath();
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			boostPanel1.SetActive(false);
		} else {
			boostPanel2.SetActive(false);
		}

		inGameUI.SetActive(true);
		inGameUI.GetComponent<InGameUI>().ShowHUD();
		levelController.StartGamePlay();
		// The powerup is applied only after StartGamePlay has run.
		MutatorPowerupSpawner.Instance.ApplyPowerup(powerupType);
		
    }
	
	public void UseContinue (string powerupType) {
		ListenForPlayerDeath();
		// A new plain object is passed as the revive event payload.
		var revivePlayerEvent = new object();		
		GameState.NotifyRevivePlayer(revivePlayerEvent);
		MutatorPowerupSpawner.Instance.ApplyPowerup(powerupType);
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			continueScreen1.SetActive(false);
		} else {
			// The variant-2 countdown is stopped before its screen is hidden.
			continueScreen2.GetComponentInChildren<ModalCountDown>().StopCountDown();
			continueScreen2.SetActive(false);
		}		
	}

	void ListenForPlayerDeath () {
		GameState.OnPlayerDeath -= OnLose;
		GameState.OnPlayerDeath += OnLose;
	}

	void ListenForLevelEnd () {
		GameState.OnLevelEnded -= OnLevelEnd;
		GameState.OnLevelEnded += OnLevelEnd;
	}

	/// <summary>
	/// Starts play in the same way as UsePowerup, but does not show the HUD or apply a powerup. The
	/// tutorial path also uses it.
	/// </summary>
	public void OnPowerupCancel () {
		ListenForPlayerDeath();
		inGameUI.SetActive(true);
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			boostPanel1.SetActive(false);
		} else {
			boostPanel2.SetActive(false);
		}
		levelController.StartGamePlay();		
    }

	void OnButtonMainMenu() {
		// Dropping the death handler first means a death during the fade does not bring up a
		// continue screen.
		GameState.OnPlayerDeath -= OnLose;
		FadeToMainMenu();
	}

	public void FadeToMainMenu() {
		// A fade starts only when the overlay is nearly transparent. For example, at alpha 0.5 in
		// the middle of a fade the call is ignored, so it cannot be triggered twice.
		if (LoadingOverlay.Instance.pannel.alpha < 0.1f) {
			loadingOverlay.OnFadeInComplete -= OnLoadingOverlayFadeInComplete;
			loadingOverlay.OnFadeInComplete += OnLoadingOverlayFadeInComplete;
			loadingOverlay.FadeIn();
		}
	}

	void OnLoadingOverlayFadeInComplete() {
		// This handler is one-shot, so later overlay fade-ins do not load the menu again.
		loadingOverlay.OnFadeInComplete -= OnLoadingOverlayFadeInComplete;
		PersistentMusic.EnableMenuAudio();

		#region Cleanup level controller (move this to use a single 'OnLevelExiting'
		if(levelController != null) {
			// The level controller is torn down and its GameObject destroyed before the scene
			// change.
			levelController.DestroyGame();
			Destroy(levelController.gameObject);
		}
		#endregion

		Application.LoadLevel("Menu");
	}
	
	/// <summary>
	/// The name of the button's parent decides the flow. For "cantContinue" or "cantPowerup", it
	/// records the current variant's continue screen or boost panel as storeOwner, hides that
	/// parent, logs where the store was opened and shows in-app purchases. For any other parent it
	/// clears storeOwner and only shows the store.
	/// </summary>
	void OnButtonStore (GameObject sourceButton) {
		//if it comes from a "canUseRevive or canUse Powerup screen" we need to be able to come back from the store to that screen.
		if (sourceButton.transform.parent.name == "cantContinue") {
			if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
				storeOwner = continueScreen1;
			} else {
				storeOwner = continueScreen2;
			}
			AnalyticsManager.Instance.LogNamedEvent("IAP.StoreOpened","location","continueScreen");
			sourceButton.transform.parent.gameObject.SetActive(false);
			TheStore.returnScreen = gameObject;
			TheStore.gameObject.SetActive(true);
			TheStore.ShowIAPurchases();
		}else if(sourceButton.transform.parent.name == "cantPowerup"){
			if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
				storeOwner = boostPanel1;
			} else {
				storeOwner = boostPanel2;
			}
			AnalyticsManager.Instance.LogNamedEvent("IAP.StoreOpened","location","powerupScreen");
			sourceButton.transform.parent.gameObject.SetActive(false);
			TheStore.returnScreen = gameObject;
			TheStore.gameObject.SetActive(true);
			TheStore.ShowIAPurchases();
		}else{			
			storeOwner = null;
			TheStore.gameObject.SetActive(true);
		}
		
		blackBackground.SetActive(true);
	}

	public void ReturnFromStore () {
		// Currency is refreshed first, so purchases made in the store show on the HUD.
		inGameUI.GetComponent<InGameUI>().currencyDisplay.updateRC();
		inGameUI.GetComponent<InGameUI>().currencyDisplay.updateLM();
		// storeOwner is dereferenced here, so this expects the store to have been opened from a
		// cantContinue or cantPowerup button.
		storeOwner.SetActive(true);
		blackBackground.SetActive(false);
		
		// These checks compare against the scene object names "ContinueScreen2" and "BoostPanel2",
		// which restarts their countdown when the player comes back from the store.
		if(storeOwner.name == "ContinueScreen2"){		
			continueScreen2.GetComponentInChildren<ModalCountDown>().StartCountDown();
		}

		if(storeOwner.name == "BoostPanel2"){		
			boostPanel2.GetComponentInChildren<ModalCountDown>().StartCountDown();
		}
		storeOwner = null;
        TheStore.returnScreen = null;
	}

	void OnButtonStoreUL (GameObject sourceButton) {
		TheStore.gameObject.SetActive(true);
		stageEnd.SetActive(false);
		// This hides the button's grandparent, not its parent.
		sourceButton.transform.parent.transform.parent.gameObject.SetActive(false);
	}

	//in theory this function should immediately show the player losing ui window
    void OnLevelEnd(bool playerDead) {
        ChangeFocus(stageEnd);
    }

    /// <summary>
    /// Opens the continue screen directly instead of through ChangeFocus, so the HUD and other
    /// panels stay active under it.
    /// </summary>
    void OnLose(DamageTypes killtype) {	

		//changes for boost after death...
		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			continueScreen1.SetActive(true);
			continueScreen1.GetComponentInChildren<PowerupManager>().ShowPowerups();
		} else {
			continueScreen2.SetActive(true);
			continueScreen2.GetComponentInChildren<PowerupManager>().ShowPowerups();
			continueScreen2.GetComponentInChildren<ModalCountDown>().StartCountDown();
			
		}
		
    }

	void OnButtonQuit () {
		ChangeFocus(offerWall);
		// The offer wall shows for three seconds before the fade to the menu starts.
		StartCoroutine(LoadLev("Menu",3.0f));
	}

	void OnUnlockClose () {
		ChangeFocus(stageEnd);
	}

	public void ContinueQuit()
	{
		// The static hook runs first, before any panel changes. Its default is an empty action.
		OnDeathFlowContinueQuit.Invoke();

		inGameUI.SetActive(false);
		stageEnd.SetActive(true);
		// Sends "StageEndGo" to the components on the stage-end object after it has been
		// activated.
		stageEnd.SendMessage("StageEndGo");
		blackBackground.SetActive(true);

		if (ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 0) {
			continueScreen1.SetActive(false);
		} else {
			continueScreen2.SetActive(false);			
		}	
		levelController.ClearLevel();
	}

	void StoreClosed() {
		ChangeFocus(stageEnd);
	}

	void OnButtonOfferClose () {
		FadeToMainMenu();		
	}

	/// <summary>
	/// Works in three steps. For variant 1 only, it stops the countdown when focusing a
	/// "cantContinue" or "cantPowerup" panel. It then deactivates every direct child of this
	/// object. Finally it activates the feature, starting its countdown if it is named
	/// "ContinueScreen2" or "BoostPanel2".
	/// </summary>
	public void ChangeFocus(GameObject feature) {
		if (feature != null) {
			if (feature.name == "cantContinue" && ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 1) {
				continueScreen2.GetComponentInChildren<ModalCountDown>().StopCountDown();				
			}
			
			if (feature.name == "cantPowerup" && ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant == 1) {
				boostPanel2.GetComponentInChildren<ModalCountDown>().StopCountDown();				
			}			
		}		
		
		// A null feature leaves every child hidden. A feature that is not a child is activated
		// without anything else being hidden.
		for(int  i=0; i< transform.childCount; i++) {
            GameObject child = transform.GetChild(i).gameObject;
            child.SetActive(false);
        }
		
        if(feature != null) {
            feature.SetActive(true);
			
			if(feature.name == "ContinueScreen2"){		
				continueScreen2.GetComponentInChildren<ModalCountDown>().StartCountDown();
			}
	
			if(feature.name == "BoostPanel2"){		
				boostPanel2.GetComponentInChildren<ModalCountDown>().StartCountDown();
			}
        }
    }
	
	//just to wait a bit for any post animations
	IEnumerator LoadLev(string levToLoad, float waitFor) {
		// The wait runs in scaled time, giving post animations time to finish before the fade.
		yield return new WaitForSeconds(waitFor);
		FadeToMainMenu();
		
	}

	void OnDestroy () {
		// Static events would otherwise keep calling into this destroyed component.
		GameState.OnPlayerDeath -= OnLose;
		GameState.OnLevelEnded -= OnLevelEnd;
		LevelProxy.GameLevelReady -= OnGameLevelLoadedAndReady;
		loadingOverlay.OnFadeInComplete -= OnLoadingOverlayFadeInComplete;	
	}
}
