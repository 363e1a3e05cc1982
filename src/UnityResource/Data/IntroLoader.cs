/// <summary>
/// Each frame, loads the "Menu" scene once this object's x scale reaches 97% of maxSize; for
/// example, a maxSize of 10 triggers at 9.7.
/// </summary>
public class IntroLoader : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject startButton;
	
	public float maxSize;
	public UnityEngine.GameObject loadbarGroup;

	void Update ()
	{		
		if (transform.localScale.x >= (maxSize*0.97))
		{
		    UnityEngine.Application.LoadLevel("Menu");
		}
	}
}
