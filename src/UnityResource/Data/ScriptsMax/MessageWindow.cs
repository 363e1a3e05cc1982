/// <summary>
/// A popup whose title, description and action button are set by callers. Reset empties both texts
/// and hides the button; Close only deactivates the GameObject.
/// </summary>
public class MessageWindow : UnityEngine.MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	
	public UnityEngine.GameObject button;
	
	public void Set ( string popupTitle, string popupDescription )
	{
	    title.text = popupTitle;
	    description.text = popupDescription;
	}

	public void SetButton ( bool visibility )
	{
		button.SetActive(visibility);
	}
	
	public void SetTitle ( string popupTitle )
	{
	    title.text = popupTitle;
	}
	
	public void SetDesc ( string popupDescription )
	{
	    description.text = popupDescription;
	}
	
	public void Reset ()
	{
		button.SetActive(false);
		title.text = System.String.Empty;
	    description.text = System.String.Empty;
	}

	public void Close () 
	{
		UnityEngine.Debug.Log("Close MessageWindow");
		// Deactivating keeps the current texts and button state, so call Reset before reusing the
		// window with new content.
		gameObject.SetActive(false);
	}
}
