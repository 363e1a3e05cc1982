/*
 * Hides its game object when an animation event calls OnAnimDone.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviour {

	void OnAnimDone () {
		gameObject.SetActive(false);
	}
}
