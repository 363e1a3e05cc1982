using UnityEngine;
using System.Collections;

public class AbstractGameLevel : MonoBehaviour {
	
	public int level_index;
	public string level_load_name;
	public ClusterController clusterController;

	/// <summary>
	/// World units per unit of recorded distance. A personal best of 50 puts the indicator 150
	/// units ahead, and Update divides travelled units by 3 to get distance back.
	/// </summary>
	public static int DISTANCE_OFFSET = 3;

	protected Vector3 startPosition;
	protected GusPlayerController playerController;
	protected PersistentGameVars persistentVars;
	protected TransientGameVars transientVars;
	protected Vector3 levelPersonalBest;
	protected GameObject personalBestIndicator;

	public CameraMode camMode = CameraMode.FORWARD;

	void Awake()
	{
		persistentVars = ResourceLoader.Instance.CachedGameplayVars;
		transientVars = ResourceLoader.Instance.TransientData;
		ResourceLoader.Instance.TransientData.cameraMode = camMode;

		level_load_name = Application.loadedLevelName;

		// The level and Gus survive scene loads, so both must be destroyed explicitly
		// (LevelProxy.DestroyGame).
		DontDestroyOnLoad(gameObject);

        //create a new gus
        if (transientVars.playerControllerScript == null) {
            // Gus is created only when TransientData holds no controller yet; otherwise the
            // existing one is reused.
            GameObject gus = Instantiate(DynamicLevelPrefabs.Instance.gus) as GameObject;
			transientVars.playerControllerScript = gus.GetComponent<GusPlayerController>();
		}

		playerController = transientVars.playerControllerScript;
		// Stays disabled until StartGame or RevivePlayer enables it.
		playerController.enabled = false;

		DontDestroyOnLoad(playerController.gameObject);

	}
	
	 
	// Reset Gus, set his position to the cluster spawn point and enable his gameobject
	public void SetGusInitalPosition()
	{
		startPosition = clusterController.SpawnPosition();

		playerController.enabled = false;
		playerController.gameObject.SetActive(true);
		playerController.animController.enabled = true;
		playerController.MoveTo(startPosition);

		// Personal best is indexed by the current stage. A best of 20 places the indicator 60
		// units forward of the spawn.
		var distanceBaseline = persistentVars.personalBest[ResourceLoader.Instance.TransientData.CurrentStage];
		levelPersonalBest = startPosition + Vector3.forward * distanceBaseline * DISTANCE_OFFSET;

		if (personalBestIndicator == null) {
			personalBestIndicator = Instantiate(DynamicLevelPrefabs.Instance.personal_best_indicator) as GameObject;
			// The child flip runs only when the indicator is first created, so a later camera mode
			// change does not re-rotate it.
			if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED) {
				Debug.Log("REVERSE PB ====");
				personalBestIndicator.transform.GetChild(1).transform.Rotate(new Vector3(0f, 180f, 0f));
			}
		}
		
		// Kept hidden until the record-distance trigger decides whether to show it.
		personalBestIndicator.SetActive(false);

		GameCamera.Instance.ForceCameraFollowOffset();
	}
	
	// Set the player controller active, change game state to started, and set the level playing to true.
	public void WaitAndStartGame()
	{
		SetGusInitalPosition();
		
		ResourceLoader.Instance.TransientData.usedXPBonus = false;
		ResourceLoader.Instance.TransientData.recordDistanceTraveled = false;
		ResourceLoader.Instance.TransientData.DistanceTraveled = 0;
		
		GameState.NotifyStartGame();
	}
	

	// Clear all required events, disable the player controller game object
	public void SetupLevelRequirements() {
		// Unsubscribing first means repeated setups never attach the same handler twice.
		RemoveEvents();
		GameState.DoStartGame += StartGame;
		GameState.DoPlayerRevive += RevivePlayer;
		GameState.OnRecordDistance += HandleOnRecordDistance;
		GusPlayerController.OnPlayerDead += OnPlayerDead;

		playerController.gameObject.SetActive(false);
		
	}

	private IEnumerator waitAndStart()
	{
		yield return new WaitForEndOfFrame();
		SetGusInitalPosition();
		GameState.NotifyStartGame();
	}

	// Once the player has reached the distance cluster trigger, record the position so in death we can return if the users selects this option
	private void HandleOnRecordDistance()
	{
		transientVars.recordDistanceTraveled = true;
		startPosition = playerController.transform.position;
		// Removes itself so only the first record trigger resets the start position used for
		// distance.
		GameState.OnRecordDistance -= HandleOnRecordDistance;
		
		if(personalBestIndicator != null){
			var distanceBaseline = persistentVars.personalBest[ResourceLoader.Instance.TransientData.CurrentStage];
			levelPersonalBest = startPosition + Vector3.forward * (distanceBaseline * DISTANCE_OFFSET);
			
			// The indicator is shown only for a personal best above 10.
			if(distanceBaseline > 10){
				personalBestIndicator.SetActive(true);
			}else{
				personalBestIndicator.SetActive(false);
			}
		}
		
		
	}

	protected virtual void OnPlayerDead(DamageTypes killtype)
    {
		// Removed so one death is reported only once; RevivePlayer re-adds it.
		GusPlayerController.OnPlayerDead -= OnPlayerDead;
		GameState.NotifyPlayerDeath(killtype);
    }



	// Reset state vars so the level doesn't end or attempt to restart again
	// Reset players forward speed, input, and position. Re-add death listener as it was removed on death.
	public virtual void RevivePlayer(object obj)
	{
		ResourceLoader.Instance.TransientData.isRunning = true;

		Vector3 spawnPosition = playerController.gameObject.transform.position + Vector3.up;
		// Searches 30 units around a point one unit above Gus. If no node is closer, that point
		// itself is used.
		spawnPosition = FindClosestSpawnNode(spawnPosition, 30f) ;
		
		playerController.enabled = true;
		playerController.ResetPlayer();
		playerController.MoveTo(spawnPosition);
		playerController.allowInput = true;
		playerController.targetMoveSpeed  = playerController.forwardMoveRate;
		// Remove then add keeps exactly one subscription whether or not death already removed it.
		GusPlayerController.OnPlayerDead -= OnPlayerDead;
		GusPlayerController.OnPlayerDead += OnPlayerDead;
		MutatorPowerupSpawner.Instance.ApplyProtection();

	
	}



	/// <summary>
	/// dist starts as the search radius and shrinks to the best match. The result is the nearest
	/// node's position plus one unit up.
	/// </summary>
	private Vector3 FindClosestSpawnNode(Vector3 curPosition, float dist = 40f){
		         
        Vector3 spawnPoint = curPosition;

        //find the nearest spawn position to spawn at, it may have moved during the movement of clusters
        for (var i = 0; i < clusterController.visibleClusters.Count; i++)
        {
            var spawnNodes = clusterController.visibleClusters [i].spawnNodes;
            for (var j = 0; j < spawnNodes.Length; j++)
            {
                // Destroyed or unassigned nodes evaluate false and are skipped.
                if (spawnNodes [j])
                {
                    var d = Vector3.Distance(spawnNodes[j].position, curPosition);
                    if ( d < dist)
                    {
                        dist = d;
                        spawnPoint = spawnNodes [j].position + Vector3.up;
                    }
                }
            }
        }
		
		return spawnPoint;
	}

	// Remove required events
	public virtual void RemoveEvents() {
		GameState.DoStartGame -= StartGame;
		GameState.DoPlayerRevive -= RevivePlayer;
		GameState.OnRecordDistance -= HandleOnRecordDistance;
		GusPlayerController.OnPlayerDead -= OnPlayerDead;
		
	}

	// Start the game - either activate the player or wait to start 
	public virtual void StartGame()
	{
	}

	// Cleanup the level so it can rebuild and restart
	public virtual void DestroyGame()
	{
	
	}
}
