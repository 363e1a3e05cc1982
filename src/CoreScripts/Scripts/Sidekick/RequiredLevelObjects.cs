/*
 * On Awake, snaps this object and each of its direct children to their parent's local origin.
 */
using UnityEngine;

public class RequiredLevelObjects : MonoBehaviour 
{
	void Awake ()
	{
		transform.localPosition = Vector3.zero;
		for(int i=0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = Vector3.zero;
		}
	}
}
