using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(LevelCameraController))]
public class LevelInfo : AbstractGameLevel {


	public override void StartGame()
	{
		level_index = 1;

		Time.timeScale = 1f;

		playerController.enabled = true;
		playerController.gameObject.SetActive(true);

		playerController.ResetPlayer();
		playerController.allowInput = true;
		playerController.targetMoveSpeed  = playerController.forwardMoveRate;
		clusterController.playerTransform = playerController.transform;
		MutatorPowerupSpawner.Instance.ResetPickupRates();
		MutatorPowerupSpawner.Instance.ApplyProtection();

	}

	// Track the player and save the position distance so we can use it in necessary scenes.
	// Must only happen after the cluster marker has been triggered
	void Update()
	{
		// Only counts after the record-distance trigger. WaitAndStartGame clears the flag at each
		// start.
		if(transientVars.playerControllerScript != null 
		   && !transientVars.playerControllerScript.isDead 
		   && transientVars.recordDistanceTraveled)
		{
			// The length is rounded to an int, then integer-divided. Being 91 units from the start
			// gives 91 / 3 = 30.
			int traveled = System.Convert.ToInt32((startPosition - transientVars.playerControllerScript.transform.position).magnitude);
			traveled = traveled / DISTANCE_OFFSET;
			transientVars.DistanceTraveled = traveled;

			// Only z keeps the personal-best offset. x follows Gus and height is fixed at 0.5, so
			// the marker stays in his lane.
			levelPersonalBest.x = transientVars.playerControllerScript.transform.position.x;
			levelPersonalBest.y = 0.5f;
			
			personalBestIndicator.transform.position = levelPersonalBest;
		}	
	}

	// Shows end of level board after the given time
	IEnumerator waitandShowScreen()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(4.5f);

		GameState.NotifyLevelEnded(ResourceLoader.Instance.TransientData.playerControllerScript.isDead);
	}

	// Cleanup the level and destroy the game camera
	// We cant re-use this level so we must recreate it in levelProxy
	public override void DestroyGame()
	{
		RemoveEvents();
		clusterController.RemoveAllVisible();
		Destroy(GameCamera.Instance);


	}

}
