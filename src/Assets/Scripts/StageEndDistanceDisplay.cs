using UnityEngine;

/// <summary>
/// Stage end distance display.
/// </summary>
public class StageEndDistanceDisplay : MonoBehaviour
{
	/// <summary>
	/// The personal best.
	/// </summary>
	public GameObject	personalBest;
	
	/// <summary>
	/// The counter.
	/// </summary>
	public DistanceCounter counter;
	
	/// <summary>
	/// The p vars.
	/// </summary>
	PersistentGameVars pVars;

	/// <summary>
	/// The t vars.
	/// </summary>
	TransientGameVars tVars;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		tVars = ResourceLoader.Instance.TransientData;
		pVars = ResourceLoader.Instance.CachedGameplayVars;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Zero-padded to six digits, e.g. 1234 is shown as 001234.
		counter.SetCounter(tVars.DistanceTraveled.ToString("000000"));
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
	}

	/// <summary>
	/// Hides the personal best.
	/// </summary>
	public void HidePersonalBest()
	{
		personalBest.SetActive(false);
	}

	/// <summary>
	/// Updates the personal best.
	/// </summary>
	public void UpdatePersonalBest()
	{
		// A new best needs the rounded distance to be strictly greater, so an equal run does not
		// count. Indexed by CurrentStage, so personalBest needs an entry for every stage.
		if(pVars.personalBest[ResourceLoader.Instance.TransientData.CurrentStage] < Mathf.RoundToInt(tVars.DistanceTraveled))
		{
			personalBest.SetActive(true);
			pVars.personalBest[ResourceLoader.Instance.TransientData.CurrentStage] = Mathf.RoundToInt(tVars.DistanceTraveled);
			// Saves only when a new best has been set.
			pVars.Save();
		}
		else
		{
			personalBest.SetActive(false);
		}
	}
}
