/// <summary>
/// Snaps a dragged panel to multiples of snapSize when the mouse button is released.
/// </summary>
public class DragPanelSnap : UnityEngine.MonoBehaviour
{
    public enum snapDir
    {
        horizontal,
        vertical
    }

	public float snapSize;
	private float currentPosition;
    public float desiredPosition;
	public DragPanelSnap.snapDir direction = DragPanelSnap.snapDir.horizontal;
	public float offset;
	public float zeroPosition;	//since we don't want to always pass /the gameobject itself, we can set our zero positiion ere
	
	void Start () 
	{		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (UnityEngine.Input.GetMouseButtonUp(0))
		{
			SnapTo(0.0f);
		}
	}
	
	/// <summary>
	/// snapSize must be nonzero, because float % 0 gives NaN and the target position would be NaN.
	/// </summary>
	public void SnapTo ( float specificPosition )
	{
		//use direction to choose which coord
		if (direction == DragPanelSnap.snapDir.horizontal)
		{
			currentPosition = gameObject.transform.localPosition.x;
			desiredPosition = GetNearest(currentPosition, snapSize);
			//clamp
			desiredPosition = UnityEngine.Mathf.Clamp(desiredPosition, ((transform.childCount -1) * snapSize*-1), zeroPosition);
			SpringPanel.Begin(this.gameObject, new UnityEngine.Vector3(desiredPosition + offset, transform.localPosition.y, transform.localPosition.z), 10.0f);
		}
		
		if (direction == DragPanelSnap.snapDir.vertical)
		{
			currentPosition = gameObject.transform.localPosition.y;
			desiredPosition = GetNearest(currentPosition, snapSize);
			desiredPosition = GetNearest(currentPosition, snapSize);
			
			// With 4 children and snapSize 200, the range is zeroPosition - offset to 600.
			desiredPosition = UnityEngine.Mathf.Clamp(desiredPosition, zeroPosition - offset, (transform.childCount * snapSize) - snapSize);
			
			SpringPanel.Begin(this.gameObject, new UnityEngine.Vector3(transform.localPosition.x, desiredPosition + offset, transform.localPosition.z), 20.0f);
		}

	}
	
	private float GetNearest ( float num, float nearest )
	{
	
	    //bias so they have to drag to the next instead of just that little bit
	    if (direction == DragPanelSnap.snapDir.horizontal)
	    {
			bool left;
		    //Determin if the mouse is on the left or right side of the screen
		    if (UnityEngine.Input.mousePosition.x < (UnityEngine.Screen.width * 0.5f))
		    {
			    left = true;
		    }
		    else
		    {
			    left = false;
		    }
		
		    if (left)
		    {
			    // C# % keeps the sign of num, so this rounds toward zero and then steps once more.
			    // For example, with num -250 and step 200 the left result is -400 and the right
			    // result is -200.
			    return num - (num % nearest) - nearest;
		    }
		    else
		    {
			
			    return num - (num % nearest);
		    }
		}
		
		return num - (num % nearest);
   	
	}

}
