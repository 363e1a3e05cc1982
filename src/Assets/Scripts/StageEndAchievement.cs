/*
 * Shows one achievement slot at stage end: title, description, icon and progress bar, filled from
 * AchievementsManager and from cached progress for the current game level. When
 * AchievementController calls init on an incomplete slot, the slot pulses its scale, has the
 * manager evaluate the achievement and animates the bar. The bar then calls AchivementComplete or
 * UpdateNextAchievement, and both end in the controller's UpdateNextAchievement. When switched
 * out, the slot fades and slides left, loads the manager's next achievement, slides back in from
 * the right and reports to NewAchievementUpdate.
 */
using UnityEngine;
using System.Collections;

public class StageEndAchievement : MonoBehaviour
{
	public UILabel labelTitle;
	public UILabel labelDescription;

	public GameObject bg;

	public UISprite icon;

	public AchievementExpBar xpBar;

	public int achievementID;

	public AchievementController achievementController;

	public Vector3 startingPos;
	public Vector3 startingScale;

	public Achievement data;

	TweenAlpha tweenOut;
	TweenAlpha tweenIn; 

	float ANIM_SPEED = 0.3f;

	/// <summary>
	/// Caches the rest position and scale that later tweens return to.
	/// </summary>
	void Awake()
	{
		startingPos = transform.localPosition;
		startingScale = transform.localScale;
	}

	public void SetInitialAchievementID(int ID, bool updateFromCollected = true)
	{
		achievementID = ID;

		data = MonoSingleton<AchievementsManager>.Instance.GetAchievement(achievementID);
		

		// An id of -1 parks the slot far off screen at x = 10000.
		if(achievementID == -1)
		{
			transform.localPosition = new Vector3 (10000, startingPos.y, startingPos.z);
		}
		else
		{
			// The cached collection count is copied in before the percentage is computed from it.
			UpdateToCacheData();

			// The fraction is clamped to 0–1, so a count beyond the target still shows a full bar.
			data.completionPerc = Mathf.Clamp(data.collectionCount/data.collectionTarget, 0, 1);

			labelTitle.text = data.achievementName;
			labelDescription.text = data.achievementDesc;

			if(data.completionPerc == 1f)
			{
				icon.spriteName = "achievementTick";
			}
			else
			{
				icon.spriteName = data.icon;
			}

			xpBar.SetWidth(data.completionPerc);

			if(updateFromCollected)
			{
				UpdateDisplayFromCollectedId();
			}

		}
		
		
	}








	public void init()
	{
		// Finished or empty slots skip the animation and hand control straight back to the
		// controller.
		if(data.IsComplete() || achievementID == -1)
		{
			achievementController.UpdateNextAchievement();
		}
		else
		{
			StartCoroutine("ScaleUp", 0.1f);

		}
	}

	IEnumerator ScaleUp(float waitTime)
	{
		// Pulses to 110% of the current scale over 0.1s. ScaleDown then returns to startingScale
		// and starts the bar.
		TweenScale.Begin(this.gameObject, waitTime, this.gameObject.transform.localScale * 1.1f);
		yield return new WaitForSeconds(waitTime);
		StartCoroutine("ScaleDown", 0.1f);
	}
	
	IEnumerator ScaleDown(float waitTime)
	{
		TweenScale.Begin(this.gameObject, waitTime, startingScale);
		yield return new WaitForSeconds(waitTime);
		AnimatioBar();
	}

	void AnimatioBar()
	{
		Debug.Log("AnimatioBar " + data.achievementId);

		// The manager evaluates first, and the bar then runs from previousCompletionPerc to
		// completionPerc.
		MonoSingleton<AchievementsManager>.Instance.EvaluateAchievement(data.achievementId);
		xpBar.Reset(data.previousCompletionPerc, data.completionPerc);
		xpBar.Go();
	}

	public void Reset()
	{
		// Completed achievements keep their full bar; only the rest drop to zero.
		if(!data.IsComplete())
		{
			xpBar.SetWidth(0f);
		}
	}

	public void AchivementComplete()
	{
		icon.spriteName = "achievementTick";
		StartCoroutine("ShowTick");

		// The reward goes through the controller to the stage-complete controller. The 0.5s wait
		// in ShowTick lets the tick show before moving on.
		achievementController.addReward(data.rewardLM);
	}

	

	IEnumerator ShowTick()
	{
		yield return new WaitForSeconds(0.5f);
		achievementController.UpdateNextAchievement();
	}

	public void SwitchOut(float delay)
	{
		StartCoroutine("AnimateOut", delay);
	}

	IEnumerator AnimateOut(float delay)
	{

		yield return new WaitForSeconds(delay);
		tweenOut = TweenAlpha.Begin(gameObject, ANIM_SPEED, 0);
		tweenOut.eventReceiver = this.gameObject;
		tweenOut.callWhenFinished = "TweenOutComplete";


		// Slides left to (startingPos.x − bg width × scale) × 1.5. For example, start 100, bg 400
		// and scale 1 give −450.
		TweenPosition.Begin(gameObject, ANIM_SPEED, new Vector3(((startingPos.x - (bg.transform.localScale.x*transform.localScale.x))*1.5f)  , transform.localPosition.y, transform.localPosition.z));
	}

	public void TweenOutComplete(UITweener tween)
	{
		data = MonoSingleton<AchievementsManager>.Instance.GetNextAchievement(data.achievementId);

		// With no further achievement, the slot reports at once and does not come back in.
		if(data.achievementId == -1)
		{
			achievementController.NewAchievementUpdate();
		}
		else
		{
			labelTitle.text = data.achievementName;
			labelDescription.text = data.achievementDesc;
			icon.spriteName = data.icon;

			xpBar.Reset(data.previousCompletionPerc, data.completionPerc);

		// The slot enters one bg width right of its start, for example 100 + 400 = 500, and tweens
		// back to startingPos.
		transform.localPosition = new Vector3( ((startingPos.x + ((bg.transform.localScale.x*transform.localScale.x)))  ) , startingPos.y, startingPos.z);
			tweenIn = TweenAlpha.Begin(gameObject, ANIM_SPEED, 1);
			tweenIn.eventReceiver = this.gameObject;
			tweenIn.callWhenFinished = "TweeInComplete";
			
			
			TweenPosition.Begin(gameObject, ANIM_SPEED, startingPos);
		}

	}
	public void TweeInComplete(UITweener tween)
	{
		StartCoroutine("NextAchievementDelay");
	}

	public void UpdateNextAchievement()
	{
		achievementController.UpdateNextAchievement();
	}

	IEnumerator NextAchievementDelay()
	{
		// A 0.2s pause after fading in, before reporting.
		yield return new WaitForSeconds(0.2f);
		achievementController.NewAchievementUpdate();
	}




	public void SetValue(string setInfo, string inValue)
	{
	}


	public Color ColorConvert(Vector3 inColor)
	{
		// Maps 0–255 components to 0–1, for example 255 → 1 and 51 → 0.2.
		return new Color(ColNumConvert(inColor.x), ColNumConvert(inColor.y), ColNumConvert(inColor.z));
	}
	
	public float ColNumConvert(float rgb)
	{
		return (rgb)/255;
	}

	public void UpdateDisplayFromCache(int ID)
	{
		achievementID = ID;

		CurrentAchievement currentAchievement = null;
		// Finds the cached entry with this ID for the current game level. Setting i to Count ends
		// the loop at the first match.
		for(int i = 0; i < MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel).Count; i++)
		{
			if(MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel)[i].Id == ID)
			{
				currentAchievement = MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel)[i];
				i = MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel).Count;
			}
		}

		data = MonoSingleton<AchievementsManager>.Instance.GetAchievement(achievementID);

		if(currentAchievement != null)
		{
			data.collectionCount = currentAchievement.CollectionCount;
		}

		
		labelTitle.text = data.achievementName;
		labelDescription.text = data.achievementDesc;
		icon.spriteName = data.icon;
		
		float percent = data.QuickCheck();
		// Complete achievements always show full, whatever QuickCheck returns.
		if(data.IsComplete()) percent = 1;

		xpBar.SetWidth(percent);
		
		if(percent == 1)
		{
			icon.spriteName = "achievementTick";
		}
	}

	public void UpdateDisplayFromCollectedId()
	{
		// Complete achievements keep their bar as it is.
		if(data.IsComplete()) return;

		xpBar.SetWidth(data.QuickCheck());
	}

	void UpdateToCacheData()
	{
		CurrentAchievement currentAchievement = null;
		for(int i = 0; i < MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel).Count; i++)
		{
			if(MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel)[i].Id == achievementID)
			{
				currentAchievement = MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel)[i];
				i = MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.CurrentAchievements(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel).Count;
			}
		}
		
		if(currentAchievement != null)
		{
			data.collectionCount = currentAchievement.CollectionCount;
		}
	}
}
