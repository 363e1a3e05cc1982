/*
 * Destroys the named component on this object at Start, skipping an empty name.
 */
using UnityEngine;

public class RemoveComponent : MonoBehaviour {
	
	public string componentToRemove;
	
	void Start () {
		if(componentToRemove != string.Empty)
		Destroy(gameObject.GetComponent(componentToRemove));
	}
}
