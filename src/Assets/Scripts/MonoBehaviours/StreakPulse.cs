using UnityEngine;

/// <summary>
/// Pulses and spins the first two parts each frame after Update, around the scales cached in Start.
/// ShowPulse toggles every part. Needs at least two parts.
/// </summary>
public class StreakPulse : MonoBehaviour {
	
	public Transform[] parts;
	Vector3[] partsSize;
	
	public float pulseScale;
	public float pulseRate1;
	public float pulseRate2;
	public float rRate1;
	public float rRate2;

	// Use this for initialization
	void Start () {
		partsSize =  new Vector3[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			partsSize[i] = parts[i].localScale;
		}
	}
	
	public void ShowPulse(bool b)
	{
		for (int i = 0; i < parts.Length; i++) {
			parts[i].gameObject.SetActive(b);
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Scale swings by up to pulseScale on every axis: with pulseScale 0.2 and sine at 1, a
		// base of 1 becomes 1.2.
		parts[0].localScale = partsSize[0]+Vector3.one * pulseScale * Mathf.Sin(Time.time*pulseRate1);
	    
		parts[1].localScale = partsSize[1]+Vector3.one * pulseScale * Mathf.Cos(Time.time*pulseRate2);
		
		
		parts[0].localRotation = Quaternion.Euler(Vector3.back*(Time.time)*rRate1);
		parts[1].localRotation = Quaternion.Euler(Vector3.forward*(Time.time)*rRate2);
	}
}
