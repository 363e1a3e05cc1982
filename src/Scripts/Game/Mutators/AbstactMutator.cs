using UnityEngine;

public class AbstactMutator : MonoBehaviour {

	protected TransientGameVars tvars;
	
	void Awake()
	{
		tvars = ResourceLoader.Instance.TransientData;
	}

	/// <summary>
	/// Applies the mutator to this scene
	/// </summary>
	public virtual void Apply(bool useUpgrades)
	{
		
	}
	
	public virtual void Detach()
	{
	}	
}
