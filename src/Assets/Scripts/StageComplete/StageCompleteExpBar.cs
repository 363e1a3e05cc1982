/*
 * Animates an experience bar through a queue of fractional targets. Go takes the next target and
 * starts a tween, and Update grows the bar each frame until it reaches that target. At the target,
 * Update either plays the level-up sequence or calls Go again. Once the queue is empty, Go tells
 * the controller that XP is complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageCompleteExpBar : MonoBehaviour
{
    public Transform expBar;
    public Transform expFrame;
	public float
		targetWidth;
	
	public bool
		tweening;
    public StageCompleteController stageComplete;
    public ParticleSystem barParticles;
    public ParticleSystem levelParticles;
    public AudioSource XPBarLoopSFX;
    public AudioSource levelUpSFX;

    private Vector3 completeSize = new Vector3(332, 34, 1);
	private float 
		speed = 200;

    public List<float> tweenTargets = new List<float>();

    public void Reset()
    {
        SetWidth(0.001f);
        tweenTargets.Clear();
    }

	public void Awake()
    {
    	Reset();
        barParticles.enableEmission = false;
        levelParticles.enableEmission = false;
	}
	
	public void Go()
	{
		if(this.tweenTargets.Count > 0)
		{
            // Zero or negative targets are dropped, and the next one is tried at once by
            // recursion.
            if(this.tweenTargets[0] > 0)
            {
                // For example, 1.5 clamps to 1.0, which gives a target width of 332, so the
                // level-up branch in Update runs.
                float target = Mathf.Clamp(this.tweenTargets[0], 0.001f, 1.0f);
                this.TweenToWidth(target);
            }
            else
            {
                this.tweenTargets.RemoveAt(0);
                this.Go();
                return;
            }
			this.tweenTargets.RemoveAt(0);
		}
		else
		{
			this.stageComplete.XPComplete();
		}
	}
    void Update()
    {
        if(this.tweening)
        {
            if(this.expBar.localScale.x >= this.targetWidth)
            {
                this.tweening = false;

                // This is true only for a full-width target. The bar then resets to nearly empty,
                // and Go is not called here.
                if(this.targetWidth >= this.completeSize.x)
                {
                    ///gain level
                    this.XPBarLoopSFX.Stop();
                    this.levelUpSFX.Play();
                    this.SetWidth(0.01f);
                    this.stageComplete.CelebrateLevelup();
                    this.levelParticles.enableEmission = true;
                }
                else
                {
                    ///up expbar
                    this.XPBarLoopSFX.Stop();
                    this.Go();
                }
            }
            else
            {
                // At 200 units per second, a full 332-unit bar takes about 1.66 seconds. The bar
                // can overshoot the target by one frame's growth.
                this.expBar.localScale += new Vector3(Time.deltaTime * this.speed, 0, 0);
                this.stageComplete.SendMessage("UpdateDistanceDisplay", this.expBar.localScale.x / this.targetWidth, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

	public void SetWidth(float newWidth)
	{
        // Non-positive widths are ignored, and a fraction of 1 gives the full 332 x scale.
        if(newWidth > 0)
        {
            this.expBar.localScale = new Vector3(newWidth * this.completeSize.x, this.completeSize.y, this.completeSize.z);
        }
	}

	public void TweenToWidth(float newWidth)
	{
		this.targetWidth = newWidth * this.completeSize.x;
        this.tweening = true;
        this.XPBarLoopSFX.Play();
	}

    public void StopParticles()
    {
        this.levelParticles.enableEmission = false;
    }
}
