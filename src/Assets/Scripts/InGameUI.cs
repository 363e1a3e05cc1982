/*
 * Runs the in-level HUD and pause menu: the distance counter, the currency display, pause and
 * resume, quit confirmation, and a daily reward popup when the app comes back from the background.
 * Pausing sets isRunning to false, sets time dilation to 0 and shows a pause screen, and resuming
 * ramps time back to 1 through StartTimeDialation. The static pause, resume and quit actions start
 * as empty lambdas, so they can be invoked with no subscribers. Quitting goes through the owning
 * GameUIController's FadeToMainMenu.
 */
using System;
using UnityEngine;
using System.Collections;

public class InGameUI : MonoBehaviour
{
	public static Action OnGamePausedEvent = () => {};
	public static Action OnGameResumedEvent = () => {};
	public static Action OnGameQuitEvent = () => {};
	
	//it contains a reference to the ingameUI panel (where the powerups and distance is shown)
	public GameUIController owner;
	public GameObject pauseButton;
	public GameObject pauseScreen;
	public GameObject confirmScreen;
	public GameObject rewardPanel;	
	public bool paused;
	public bool showingGCLogin;
	public TutorialHUD tutorialsHUD;
	public DistanceCounter distanceCounter;
	public CurrencyDisplay currencyDisplay;
	public GameObject blackBackground;
	public GameObject btnInvincibility;
	private PersistentGameVars pVars;
	private TransientGameVars tVars;
	public UIButton[] allButtons;
	
	void Awake () {
		// Handlers are added here and removed in OnDestroy.
		TutorialHUD.ShowDistanceCounter += HandleShowDistanceCounter;

		tVars = ResourceLoader.Instance.TransientData;

		pVars = ResourceLoader.Instance.CachedGameplayVars;

		GameState.OnRecordDistance += HandleOnRecordDistance;

		btnInvincibility.SetActive(false);

		paused = false;
	}

	void OnDestroy() {
		TutorialHUD.ShowDistanceCounter -= HandleShowDistanceCounter;
		GameState.OnRecordDistance -= HandleOnRecordDistance;
	}

	void HandleShowDistanceCounter() {
		// The recording flag is cleared before the counter is shown.
		tVars.recordDistanceTraveled = false;
		distanceCounter.Show();
	}

	void HandleOnRecordDistance() {
		distanceCounter.Show();
	}

	// Use this for initialization
	void OnEnable () {
		// Runs each time the panel is activated, for example when GameUIController enables
		// inGameUI.
		distanceCounter.ResetPosition();
		ReloadSavedCurrency();
	}

	void OnDisable () {
		distanceCounter.Hide();
	}

	public void ReloadSavedCurrency() {
		if(pVars != null) {
			currencyDisplay.updateLM();
			currencyDisplay.updateRC();
		}else{
		}
	}

    public void ShowHUD()
    {
        distanceCounter.Show();
    }

    public void HideHUD()
    {
        distanceCounter.Hide();
    }

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			//pause if not already paused and we are not running
			if (!paused && ResourceLoader.Instance.TransientData.isRunning) {
				OnButtonPause();
			}
		} else {
			// The first resume only sets this flag. The daily reward check runs from the second
			// resume onward.
			if (!showingGCLogin) {
				showingGCLogin = true;
			} else {
				//only fire off if we're on game resume and no other day1 reward....
				if (!MonoSingleton<DailyRewardPanel>.Instance.panel.activeSelf) {
					bool reward = ResourceLoader.Instance.CachedDailyRewards.dailyRewardAvailable();

					Debug.LogWarning("Reward available: " + reward);

					rewardPanel = MonoSingleton<DailyRewardPanel>.Instance.panel;
					rewardPanel.SetActive(reward);
					if (reward) {
						MonoSingleton<DailyRewardPanel>.Instance.unlockReward();
						DailyRewardPanel.CloseComplete += dailyRewardPanelClose;
						DisableButtons();
					}
				}
			}
		}
	}	
	
	void OnButtonPause() {
		// A dead player cannot pause.
		if (tVars.playerControllerScript.isDead) {
			return;
		}
		
		ResourceLoader.Instance.TransientData.isRunning = false;		
		PersistentMusic.EnableMenuAudio();
		// A running ramp is stopped so it cannot raise time again after the dilation below sets it
		// to 0.
		StopCoroutine("StartTimeDialation");

		OnGamePausedEvent();
		GameState.TimeDialation(0);
		paused = true;		
		confirmScreen.SetActive(false);       
		
		//once paused we hide the button
		if(pauseScreen == null) {			
			// The pause screen is created from the Resources prefab on first use only. It is
			// parented here at 0.775 scale and reused afterwards.
			GameObject pauseScreenPrefab = Resources.Load("PauseScreen") as GameObject;
			pauseScreen = Instantiate(pauseScreenPrefab,new Vector3(0f,0f,-1f),Quaternion.identity) as GameObject;
			pauseScreen.transform.parent = transform;
			pauseScreen.transform.localScale = new Vector3(.775f,.775f,.775f);
		}else{
			pauseScreen.SetActive(true);
		}
		pauseButton.SetActive(false);
		this.distanceCounter.gameObject.SetActive(false);
		this.currencyDisplay.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Ramps time from the current timeScale, which OnButtonResume set to 0. It applies 0, jumps to
	/// 0.1, adds Time.deltaTime each frame until reaching 0.95, then sets 1. This takes about 0.85
	/// seconds of accumulated frame time.
	/// </summary>
	IEnumerator StartTimeDialation() {
		float t = Time.timeScale;
		GameState.TimeDialation(t);

		t = t + .1f;

		while(t < 0.95f) {
			t += 1.0f * Time.deltaTime;
			GameState.TimeDialation(t);
			yield return new WaitForEndOfFrame();
		}

		GameState.TimeDialation(1f);
	}
	
    void OnButtonMainMenu() {
		// Quitting takes two steps: the main menu button only opens this confirmation screen.
		pauseScreen.SetActive(false);
		confirmScreen.SetActive(true);		
    }
	
	void OnQuitYes() {
		OnGameQuitEvent();
	    
		tVars.DistanceTraveled = 0;
		// The active mutator is detached only when both the spawner and its mutator exist.
		if (MutatorPowerupSpawner.Instance != null && MutatorPowerupSpawner.Instance.activeMutator != null) MutatorPowerupSpawner.Instance.activeMutator.Detach();
	    AchievementsManager.Instance.Clear();
		owner.FadeToMainMenu();	
	}

	void OnButtonResume() {
		ResourceLoader.Instance.TransientData.isRunning = true;
		OnGameResumedEvent();
		
		paused = false;
        pauseScreen.SetActive(false);		
		pauseButton.SetActive(true);		
		this.distanceCounter.gameObject.SetActive(true);
		this.currencyDisplay.gameObject.SetActive(true);
		PersistentMusic.EnableGameAudio();		
        // timeScale is zeroed so the ramp begins from a stop.
        Time.timeScale = 0.0f;
		StartCoroutine("StartTimeDialation");
		
	}
	
	void OnToggleInvincibility () {
		ResourceLoader.Instance.TransientData.INVINCIBLE = !ResourceLoader.Instance.TransientData.INVINCIBLE;
	}
	
    void ClosePickupInfo() {
        
    }

	void DisableButtons () {
		for(int i = 0; i < allButtons.Length; i++) {
			allButtons[i].isEnabled = false;		
		}
	}

	void EnableButtons () {
		for(int i = 0; i < allButtons.Length; i++) {
			allButtons[i].isEnabled = true;		
		}
	}

	void dailyRewardPanelClose () {
		// One-shot: it unsubscribes itself before re-enabling the buttons.
		DailyRewardPanel.CloseComplete -= dailyRewardPanelClose;
		EnableButtons();
	}
}
