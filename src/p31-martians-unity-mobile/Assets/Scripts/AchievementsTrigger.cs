/*
 * Turns the player passing through a trigger volume into an achievement pickup, counted on entry
 * or, when CheckOnExit is set, on exit. Pickups are ignored while the player is dead or when the
 * collider is not tagged Player.
 */
using UnityEngine;

public class AchievementsTrigger : MonoBehaviour
{
    public GameItemAchievementId achieveID;
    public bool CheckOnExit;

    void OnTriggerEnter(Collider other)
    {
        if (!CheckOnExit)
            TestCollision(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (CheckOnExit)
            TestCollision(other);
    }

    void TestCollision(Collider other)
    {
        if (ResourceLoader.Instance.TransientData.playerControllerScript.isDead || other.gameObject.tag != "Player")
            return;

        // Jump ids count only while the jump animation flag is set, and slide ids only while
        // sliding. Any other id counts through the final check without conditions. A jump or slide
        // id that fails its animation test is excluded by that final check too, so TREE_JUMP while
        // not jumping records nothing.
        if (achieveID==GameItemAchievementId.JUMP || achieveID==GameItemAchievementId.BARBEDWIRE_JUMP || achieveID == GameItemAchievementId.OBSTACLE_JUMP || achieveID == GameItemAchievementId.TREE_JUMP)
        {
            if (ResourceLoader.Instance.TransientData.playerControllerScript.animController.isJumping)
            {
                AchievementsManager.Instance.AddId(achieveID);
                return;
            }
        }

        if (achieveID==GameItemAchievementId.SLIDE || achieveID==GameItemAchievementId.BARBEDWIRE_SLIDE || achieveID == GameItemAchievementId.SPIDER_SLIDE || achieveID == GameItemAchievementId.OBSTACLE_SLIDE || achieveID == GameItemAchievementId.TREE_SLIDE)
        {
            if (ResourceLoader.Instance.TransientData.playerControllerScript.animController.isSlidingAnimation)
            {
                AchievementsManager.Instance.AddId(achieveID);
                return;
            }
        }

        if (achieveID != GameItemAchievementId.JUMP && achieveID != GameItemAchievementId.BARBEDWIRE_JUMP && achieveID != GameItemAchievementId.TREE_JUMP &&
            achieveID != GameItemAchievementId.SLIDE && achieveID != GameItemAchievementId.BARBEDWIRE_SLIDE && achieveID != GameItemAchievementId.SPIDER_SLIDE && achieveID != GameItemAchievementId.TREE_SLIDE &&
            achieveID != GameItemAchievementId.OBSTACLE_JUMP && achieveID != GameItemAchievementId.OBSTACLE_SLIDE)
            AchievementsManager.Instance.AddId(achieveID);
    }
}
