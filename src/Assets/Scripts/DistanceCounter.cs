/*
 * Drives a six-digit HUD distance readout, giving each digit its own label and blanking leading
 * zeros. During play, Update samples the tracked distance every fifth frame, feeds the multiplier
 * HUD and checks distance achievements at multiples of 50. Outside play, calling
 * AnimationSegments, then AnimateTo with endSegment between segments, then endAnimation counts the
 * readout up to a final value. Show and Hide move the anchor between its two offsets, and only
 * Show slides it by coroutine.
 */
using UnityEngine;
using System.Collections;

public class DistanceCounter : MonoBehaviour
{
	public HudMultiplierInfo distanceMultiplierContainer;
	/// <summary>
	/// One label per digit, left to right; the formatted strings hold six characters, so more than
	/// six labels would read past their end.
	/// </summary>
	public UILabel[] numbers;
	private string numberDisplayed = "0";
	private string gameType;
	public UIAnchor anchor;
	public bool visible;
	public Vector2 showPos;
	public Vector2 hidePos;
	private Vector2 targetPos;
	public float showRate = 3.0f;
	/// <summary>
	/// Frame counter cycled 0 to 4 by Update; the readout refreshes only when it wraps to 0.
	/// </summary>
	private int updateInterval = 0;

	public float distanceShown;

	//animation shit
	private float animationBase = 0.0f;
	/// <summary>
	/// Distance added per animation segment; animationBase holds the sum of the segments already
	/// finished.
	/// </summary>
	private float segmentSize = 0.0f;
	public float _endDisplay;

	void Start(){
		ResetPosition();
	}

	/// <summary>
	/// Writes one character of metres per label and blanks zeros until the first non-zero
	/// character, so "00120" shows blank, blank, 1, 2, 0; metres must not be longer than numbers.
	/// </summary>
	public void SetCounter(string metres){
		Debug.Log("setCounter called: " + metres + " metres.");
		bool firstNumberSet = false;

		for(int i=0; i < metres.Length; i++)
		{
			if(metres.Substring(i, 1) == "0" && firstNumberSet == false)
			{
				numbers[i].text = string.Empty;
			}else{
				firstNumberSet = true;
				numbers[i].text = metres.Substring(i,1);
			}
		}
	}

	/// <summary>
	/// Runs from Start so the counter begins at hidePos; stopping the coroutine keeps a running
	/// slide from pulling it back toward showPos.
	/// </summary>
	public void ResetPosition(){
		anchor = this.gameObject.GetComponent<UIAnchor>();
		StopCoroutine("animateAnchor");
	
		if(anchor != null)
			anchor.relativeOffset = hidePos;
	}

	public void Hide () {
		visible = false;
		targetPos = hidePos;
		// Hide snaps straight to hidePos instead of animating, and expects anchor to be set
		// already.
		anchor.relativeOffset = targetPos;
		StopCoroutine("animateAnchor");
	}

	public void Show () {
		visible = true;
		updateInterval = 0;
		StopCoroutine("animateAnchor");
		StartCoroutine("animateAnchor");
	}

	IEnumerator animateAnchor() {
		targetPos = visible ? showPos : hidePos;

		anchor.relativeOffset = Vector2.Lerp(anchor.relativeOffset, targetPos, showRate * Time.deltaTime);

		//Anchor could stop at any point so ensure we always lerp to end.
		float t = 0;
		float dur = 3f;
		
		// t grows by 0.5 per second, so the loop runs for about six seconds, each frame closing
		// the fraction t/dur of the remaining gap; the assignment after the loop lands exactly on
		// the target.
		while(t < dur){
			t += 0.5f * Time.deltaTime;
			anchor.relativeOffset = Vector2.Lerp(anchor.relativeOffset, targetPos, t / dur);
			yield return null;
		}

		anchor.relativeOffset = targetPos;
	}

	public void Update() {
		updateInterval = ++updateInterval % 5;
		float prevDistance = distanceShown;

		if(anchor != null && updateInterval == 0) {

			bool firstNumberSet = false;

			distanceShown = ResourceLoader.Instance.TransientData.DistanceTraveled;

			// While distance is not being recorded, the readout shows zero and the multiplier HUD
			// index is set to -1.
			if(!ResourceLoader.Instance.TransientData.recordDistanceTraveled){
				distanceShown = 0;

				if(distanceMultiplierContainer != null){
					distanceMultiplierContainer.lastIndex = -1;
				}
			}

			// Achievements are checked only when the sampled distance has grown and is an exact
			// multiple of 50, for example 150 after a sample of 148.
			if((prevDistance < distanceShown) && (distanceShown % 50 == 0)) {
				Debug.Log ("Testing for completed distance achievements at " + distanceShown + " m...");
				AchievementsManager.Instance.distanceTraveled = this.distanceShown;
				AchievementsManager.Instance.EvaluateSystemAchievement(GameItemAchievementId.DISTANCE);
			}

			if(distanceMultiplierContainer != null && distanceShown > 0){
				distanceMultiplierContainer.Redraw((int)distanceShown);
			}

			if(distanceShown > 999999){
				distanceShown = 0;
			}
				
			// For example, 1234 formats to "001234" and the loop below blanks the first two
			// labels; at 0 every label is blank.
			numberDisplayed = distanceShown.ToString("000000");
			
			for(int i=0; i < numbers.Length; i++)
			{		
				numbers[i].text = numberDisplayed.Substring(i,1);

				//strip any leading zeros
				if(numbers[i].text != "0" && firstNumberSet == false){
					firstNumberSet = true;
				}else if(numbers[i].text == "0" && firstNumberSet == false){
					numbers[i].text = string.Empty;
				}
			}
		}
	}

	public void AnimateTo(float displayPercent) {
		displayPercent = Mathf.Clamp(displayPercent, 0.0f, 1.0f);
		// Worked example: AnimationSegments(3, 900) gives segments of 300; AnimateTo(0.5) shows
		// 150, and after endSegment the same call shows 450.
		distanceShown = (int)(animationBase + (segmentSize * displayPercent));
		bool firstNumberSet = false;

		if(distanceShown > 999999){
			distanceShown = 0;
		}
		
		numberDisplayed = distanceShown.ToString("000000");
		
		for(int i=0; i < numbers.Length; i++)
		{			
			numbers[i].text = numberDisplayed.Substring(i,1);

			//strip any leading zeros
			if(numbers[i].text != "0" && firstNumberSet == false){
				firstNumberSet = true;
			}else if(numbers[i].text == "0" && firstNumberSet == false){
				numbers[i].text = string.Empty;
			}
		}
	}

	public void endSegment(){
		animationBase += segmentSize;
	}

	public void endAnimation(){
		bool firstNumberSet = false;

		// Shows _endDisplay itself, so the readout finishes on the final value whatever the last
		// AnimateTo showed.
		distanceShown = _endDisplay;			
		numberDisplayed = _endDisplay.ToString("000000");
		
		for(int i=0; i < numbers.Length; i++)
		{			
			numbers[i].text = numberDisplayed.Substring(i,1);

			//strip any leading zeros
			if(numbers[i].text != "0" && firstNumberSet == false){
				firstNumberSet = true;
			}else if(numbers[i].text == "0" && firstNumberSet == false){
				numbers[i].text = string.Empty;
			}
		}
	}

	public void AnimationSegments(float segments, float endDisplay){
		_endDisplay = endDisplay;
		segmentSize = _endDisplay / segments;
		animationBase = 0;
	}
}
