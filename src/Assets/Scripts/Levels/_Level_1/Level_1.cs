/*
 * Runs level one: StartGame resets the player, time scale, speed and pickup rates and hands the
 * player to the cluster controller. Update turns distance from startPosition into the score and
 * moves the personal-best marker. DestroyGame removes events, visible clusters and the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent( typeof( LevelCameraController ) )]
public class Level_1 : AbstractGameLevel
{
	public override void StartGame()
	{
		this.level_index = 1;
		Time.timeScale = 1.0f;
		this.playerController.enabled = true;
		this.playerController.gameObject.SetActive(true);
		this.playerController.ResetPlayer();
		this.playerController.allowInput = true;
		
		this.playerController.targetMoveSpeed = this.playerController.forwardMoveRate;
		
		this.clusterController.playerTransform = this.playerController.transform;
		
		MutatorPowerupSpawner.Instance.ResetPickupRates();
		MutatorPowerupSpawner.Instance.ApplyProtection();
	}
	
	
	void Update()
	{
		if(this.transientVars.playerControllerScript != null && !this.transientVars.playerControllerScript.isDead && this.transientVars.recordDistanceTraveled)
		{
			int finalDistance = System.Convert.ToInt32((this.startPosition - this.transientVars.playerControllerScript.transform.position).magnitude);
			
			// Integer division drops any remainder, so the score only rises after each full
			// DISTANCE_OFFSET step.
			finalDistance /= DISTANCE_OFFSET;
			transientVars.DistanceTraveled = finalDistance;
			
			this.levelPersonalBest.x = this.transientVars.playerControllerScript.transform.position.x;
			this.levelPersonalBest.y = 0.5f;
			
			this.personalBestIndicator.transform.position = this.levelPersonalBest;
		}
	}
	
	IEnumerator waitandShowScreen()
	{
		// we wait end of frame so that all isDead flags are in their final state
		yield return new WaitForEndOfFrame();
		// WaitForSeconds counts scaled time, so this 4.5 s pause stretches if the time scale is
		// lowered.
		yield return new WaitForSeconds(4.5f);
		GameState.NotifyLevelEnded( ResourceLoader.Instance.TransientData.playerControllerScript.isDead );
	}
	
	public override void DestroyGame()
	{
		this.RemoveEvents();
		this.clusterController.RemoveAllVisible();
		Destroy(GameCamera.Instance);	
	}
}
