/*
 * Awards a chase achievement when the player enters this trigger after chaseStarted is set.
 * PlayerDamage events set the damage and death flags, which choose perfect or survive. Handlers
 * are added in Start and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EndChaseTrigger : MonoBehaviour {
	
	public bool chaseStarted;
	
	public bool playerWasDamaged;
	public bool playerDied;

	void Start() {
		PlayerDamage.AchievementPlayerDamaged += AchievementPlayerDamaged;
		PlayerDamage.AchievementPlayerDied += AchievementPlayerDie;
	}
	
	public void AchievementPlayerDamaged() {
		playerWasDamaged = true;
	}
	
	public void AchievementPlayerDie() {
		playerDied = true;
	}
	
	void OnDestroy() {
		PlayerDamage.AchievementPlayerDamaged -= AchievementPlayerDamaged;
		PlayerDamage.AchievementPlayerDied -= AchievementPlayerDie;
	}


	void OnTriggerEnter(Collider other) {
		Debug.LogWarning("!!! END CHASE !!!!!!!! " + other.gameObject.tag);
		// These flags are never cleared in this class, so a hit taken earlier in this object's
		// life rules out the perfect award.
		if (other.gameObject.tag == "Player" && chaseStarted && !playerDied ) {

			
			if (!playerDied && !playerWasDamaged) {
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.CHASE_COMPLETE_PERFECT);
			}else if(!playerDied) {
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.CHASE_COMPLETE_SURVIVE);
			}else {
				Debug.LogWarning("CHASE ACHIEVEMENTES FAILED");
			}
		}
	}
}
