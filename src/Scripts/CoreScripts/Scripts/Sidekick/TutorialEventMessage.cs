/*
 * When a collider tagged Player enters this trigger, asks the TutorialHUD singleton to show the
 * configured tutorial type.
 */
using UnityEngine;

public class TutorialEventMessage : MonoBehaviour
{
	public TutorialType		tutorialType;
	
	private void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Player")
		{
			MonoSingleton<TutorialHUD>.Instance.ShowTutorial(tutorialType);
		}
	}
}
