/*
 * Plays the soldier group blast when the trigger reports a hit and returns the group to idle on
 * game reset. The hit also completes the linked artillery shell animation.
 */
using UnityEngine;

public class ExplodingSoldierGroupTableau : ResetableGameObject, IResetableGameObject
{
    public ObstacleTrigger animTrigger;
    public Animation tableauAnim;
    public ArtilleryObstacle blast;

	// Use this for initialization
	void Awake () 
    {
        Debug.Log(Application.loadedLevelName);
        animTrigger.onGameObjectHit += HandleonGameObjectHit;
	}

    void HandleonGameObjectHit(GameObject obj)
    {
        // Rewinding first makes the clip start from its beginning each time.
        tableauAnim.Rewind();
        tableauAnim.Play("soldier_group_blast");
        blast.shellAnimation.OnShellAnimationComplete();
    }

    public override void ResetGameState()
    {
        tableauAnim.Rewind();
        tableauAnim.Play("soldier_group_idle");
    }

}
