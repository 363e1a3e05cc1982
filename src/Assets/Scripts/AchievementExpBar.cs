/*
 * Animates an achievement progress bar by growing its X scale toward a target fraction of a full
 * width, then reports the result to its StageEndAchievement. Reset sets the start width and queues
 * one end target, and Go starts the tween. Update ends the tween by calling AchivementComplete
 * when the target reaches full width, or UpdateNextAchievement otherwise.
 */
using UnityEngine;

public class AchievementExpBar : MonoBehaviour 
{
	public enum XPBarSize
    {
		Small,
		Large
    };

	public Transform expBar;
	Vector3 completeSize;
	Vector3 completeSizeLarge = new Vector3(382, 44, 1);
	Vector3 completeSizeSmall = new Vector3(262, 44, 1);

	public float targetWidth;
	float speed = 200;

	public bool tweening;

	public StageEndAchievement stageEndAchievement;
	
	public ParticleSystem particles;

	float fullWidth;

	public XPBarSize barSize;

    public AudioSource XPBarLoopSFX;
    public AudioSource AchievementCompleteSFX;

	void Awake()
	{
		if(barSize == XPBarSize.Small) completeSize = completeSizeSmall;
		else completeSize = completeSizeLarge;
	}


	void Start () 
	{
	}

	public void Reset(float startingPercent, float endingPercent)
	{
		// Full width is 262 for Small and 380 for Large, so a Large bar tweened to 1.0 ends at
		// 380.
		fullWidth = barSize == XPBarSize.Small ? completeSizeSmall.x : 380f;
		completeSize = new Vector3(fullWidth, 44f, 1f);
		SetWidth(startingPercent);

		tweenTargets.Clear();
		tweenTargets.Add(endingPercent);
	}

	public System.Collections.Generic.List<float> tweenTargets = new System.Collections.Generic.List<float>();

	// go to next xp target
	public void Go()
	{
		if(tweenTargets.Count > 0)
		{
			// A target of zero or less has no progress to show, so the slot moves straight on.
			if(tweenTargets[0] > 0)
			{
				float percent = Mathf.Clamp(tweenTargets[0], 0.001f, 1f);
				TweenToWidth(percent);
			}
			else
			{
				tweenTargets.RemoveAt(0);
				stageEndAchievement.UpdateNextAchievement();
				return;
			}
			tweenTargets.RemoveAt(0);
		}
	}

	void Update()
	{
		if(tweening)
		{
			// The tween stops within half a frame's step of the target. At deltaTime 0.02 the bar
			// grows 4 per frame and stops once it reaches target minus 2. The bar only grows here
			// and never shrinks.
			if(expBar.localScale.x >= targetWidth - (Time.deltaTime * (speed*0.5f)))
			{
				tweening = false;
				
				if(targetWidth >= completeSize.x)
				{
					stageEndAchievement.AchivementComplete();
                    AchievementCompleteSFX.Play();
                    XPBarLoopSFX.Stop();
				}
				else
				{
					stageEndAchievement.UpdateNextAchievement();
                    XPBarLoopSFX.Stop();
				}
			}
			else
			{
				expBar.localScale += new Vector3 (Time.deltaTime * speed, 0, 0);
			}
		}
	}

	public void SetWidth(float newWidth)
	{
		// This covers calls made before Awake has set completeSize.
		if(completeSize.x == 0)
        {
			if(barSize == XPBarSize.Small) completeSize = completeSizeSmall;
			else completeSize = completeSizeLarge;
		}
        
		
		// A zero fraction becomes 0.001 so the scale never reaches zero.
		if(newWidth == 0)
		{
			newWidth = 0.001f;
		}

		expBar.localScale = new Vector3 (newWidth*completeSize.x, completeSize.y, completeSize.z);
	}

	public void TweenToWidth(float newWidth)
	{

        XPBarLoopSFX.Play();
		targetWidth = newWidth*completeSize.x;
		tweening = true;
	}
}
