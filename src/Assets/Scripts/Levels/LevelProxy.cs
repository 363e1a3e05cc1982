using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelProxy : MonoBehaviour {
	
	AsyncOperation levelLoadAsync;
	public GameUIController gameUIController;
	public static event Action GameLevelReady = delegate { };
	
	ClusterController cc;
	AbstractGameLevel gl;
	
	private void CheckRequiredItems(){
		if(cc == null) cc = FindObjectOfType(typeof(ClusterController)) as ClusterController;
		if(gl == null) gl = FindObjectOfType(typeof(AbstractGameLevel)) as AbstractGameLevel;
	}
	
	void Start() {

		ClusterController.OnInitalPackagesLoaded += OnInitalPackagesLoaded;
		ClusterController.StartingSequencesBuilt += HandleStartingSequencesBuilt;

		// Started by name so OnDestroy can stop it by the same name.
		StartCoroutine("CacheLevel");
	}

	void HandleStartingSequencesBuilt ()
	{
		GameLevelReady();
		
		gl.SetGusInitalPosition();

	}
	
	// Load the selected level async while we display a loading screen
	private IEnumerator CacheLevel()
	{
		
	
		// The scene name is "Level_" plus the lowercased level. The additive load keeps this scene
		// loaded alongside it.
		levelLoadAsync = Application.LoadLevelAdditiveAsync("Level_" + ResourceLoader.Instance.TransientData.GameLevel.ToLower());
		
		// Polls every 0.01 seconds until the load reports completion.
		while(levelLoadAsync.progress < 1.0f)
		{
			SetProgressBar(levelLoadAsync.progress);
			yield return new WaitForSeconds(0.01f);
		}
		SetProgressBar(1.0f);
		
		// The controller and level only exist once the additive load finishes, so they are looked
		// up here.
		CheckRequiredItems();
		//start level by initializing the cluster controller
		cc.InitRequired();
	}

	void OnInitalPackagesLoaded()
	{

		// After the first few clusters we now setup the level
		cc.SetupLevel();
	}
	
	
	//restart the level, keep cached asset load data
	public void ResetLevel ()
	{
		cc.RestartLevel();
	}

		//start the gameplay
	public void StartGamePlay() {
		// Unsubscribing itself keeps a later StartingSequencesBuilt from starting play again.
		ClusterController.StartingSequencesBuilt -= StartGamePlay;
		ResourceLoader.Instance.TransientData.ClearCollected();
		
		
		CheckRequiredItems();
		gl.SetupLevelRequirements();
		gl.WaitAndStartGame();
	}
	
	// Clean and remove old level & clusters
	// Called before showing the share screen
	public void ClearLevel() {
		cc.RemoveAllVisible();
		
		if(ResourceLoader.Instance.TransientData.playerControllerScript)
		{
			ResourceLoader.Instance.TransientData.playerControllerScript.gameObject.SetActive(false);
			ResourceLoader.Instance.TransientData.playerControllerScript.transform.position = Vector3.zero;
		}
		Resources.UnloadUnusedAssets();
	}
	
	void OnDestroy()
	{
		StopCoroutine("CacheLevel");
		ClusterController.OnInitalPackagesLoaded -= OnInitalPackagesLoaded;
		ClusterController.StartingSequencesBuilt -= HandleStartingSequencesBuilt;
		
	}
	
	public void DestroyGame()
	{
		ClusterController.OnInitalPackagesLoaded -= OnInitalPackagesLoaded;
		
		gl.DestroyGame();
		// The level object outlives scene loads, so it must be destroyed here.
		Destroy(gl.gameObject);

		ResourceLoader.Instance.TransientData.recordDistanceTraveled = false;
		
		if(ResourceLoader.Instance.TransientData.playerControllerScript != null)
		{
			Destroy(ResourceLoader.Instance.TransientData.playerControllerScript.gameObject);
		}
	}
	
	// Update the progress bar while level caches
	void SetProgressBar(float loadProgress) {
		// Width is 143 times progress, clamped to 0.1–143. Progress 0.5 gives 71.5, and zero gives
		// 0.1 so the scale never collapses to zero.
		MonoSingleton<LoadingOverlay>.Instance.loadingBar.transform.localScale = new Vector3(Mathf.Clamp(143f*loadProgress, 0.1f, 143f), 18f, 1f);
		
	}
	
	// We are caching an actively loading item
	void Update() {
		if(levelLoadAsync != null)
			SetProgressBar(levelLoadAsync.progress);
	}
	
}
