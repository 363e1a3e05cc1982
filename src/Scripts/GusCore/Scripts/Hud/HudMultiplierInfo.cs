/*
 * Shows the distance multiplier. On each Redraw it looks up the multiplier for the distance. When
 * the index changes, it shows x followed by index+1, replays the child scale tweens and plays a
 * sound. The label is forced to x1 while distance isn't recorded, and the ring fills as
 * nextLevelDelta approaches 1.
 */
using UnityEngine;

public class HudMultiplierInfo : MonoBehaviour
{
	public UIPanel container;

	public UILabel label;
	
	public UVScaler ring;
	
	public int cur_distance = 0;
	
	public float dd = 0.0f;
	
	public int lastIndex = -1;
	
	[SerializeField]
	private AudioSource audioSourceDistanceMultiplier ;
	
	private void Start()
	{
		label.text = "x1";
	}
		
	public void Redraw(int distance)
	{
		MultiplierInfo m = 
			ResourceLoader.Instance.CachedGameplayModifiers.GetDistanceMultiplierWithDistance(distance);
		cur_distance = distance;
		
		if(lastIndex != m.index)
		{		
			TweenScale[] ts = container.GetComponentsInChildren<TweenScale>();
			label.text = "x" + (m.index+1).ToString();
			
			for(int i=0; i < ts.Length; i++)
			{
				ts[i].Reset();
				ts[i].Play(true);
			}
			
			audioSourceDistanceMultiplier.Play();
		}
	
		if(!ResourceLoader.Instance.TransientData.recordDistanceTraveled)
		{
			label.text = "x1";
		}
		
		dd = m.nextLevelDelta;
		// Example: a nextLevelDelta of 0.25 gives uv_x 0.75.
		ring.uv_x = 1.0f-(Mathf.Clamp(m.nextLevelDelta, 0.0f, 1.0f));
		lastIndex = m.index;
	}	
}
