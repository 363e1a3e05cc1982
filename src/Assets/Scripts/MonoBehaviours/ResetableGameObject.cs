using UnityEngine;


/// <summary>
/// Overridable show and reset hooks; by default show returns itself and reset does nothing.
/// </summary>
public class ResetableGameObject : MartiansGameObject
{
	public virtual ResetableGameObject ShowGameObject()
	{
		return this;
	}
	
	public virtual void ResetGameState()
	{
		
	}
}
