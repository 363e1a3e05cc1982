/*
 * Shows a pulsing full-screen overlay while stunDuration is above stunFalloff. A smoothed alpha
 * eases toward 1 or 0. Below 0.1 the texture is hidden; above it, the colour pulses and the inset
 * is sized to the screen every frame.
 */
using UnityEngine;

public class StunnedVignette : MonoBehaviour {
	
	public GUITexture texture;
	Color defaultColor;
	
	public float targetAlpha;
	float smoothedAlpha;
	public float stunDuration = 0;
	
	public float maxAlpha = 0.5f;
	public float rate = 1.2f;
	public float stunFalloff = .9f;
	
	void Awake( )
	{
		defaultColor = texture.color;
	}
	
	// Update is called once per frame
	void Update () {
	
		bool stunned = stunDuration > stunFalloff;
		
		targetAlpha = stunned ? 1 : 0;
		// A factor of 10 × deltaTime moves the alpha most of the way within a fraction of a
		// second.
		smoothedAlpha = Mathf.Lerp(smoothedAlpha, targetAlpha, 10 * Time.deltaTime);
		
		if(smoothedAlpha > 0.1f)
		{
			texture.enabled = true;
			Color newColor = defaultColor;
		
			// The alpha pulses between maxAlpha and twice maxAlpha, so the default 0.5 swings from
			// 0.5 to 1.0 before being scaled by the smoothed alpha.
			newColor.a = maxAlpha + maxAlpha * Mathf.Abs(Mathf.Sin(rate * Time.time));
			newColor.a *= smoothedAlpha;
			texture.color = newColor;
			
			Rect p = texture.pixelInset;
			p.width = Screen.width;
			p.height = Screen.height;
			texture.pixelInset = p;
		}
		else
		{
			texture.enabled = false;
		}

	}
}
