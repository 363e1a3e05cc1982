/// <summary>
/// On start, marks this GameObject with DontDestroyOnLoad so it survives later scene loads.
/// </summary>
public class DontDestroy : UnityEngine.MonoBehaviour
{
	void Start ()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}
