/// <summary>
/// One powerup entry. Setup gets the GameItem for itemIndex from the parent's PowerupManager,
/// renames the object, styles and fills the cost label for either continue or powerup pricing, and
/// hides the entry below its unlock level. Select passes the item to the manager.
/// </summary>
public class PowerupItem : UnityEngine.MonoBehaviour
{
    public int itemIndex;
    public PowerupManager powerupManager;
    public GameItem thisItem;
    public UILabel itemCost;
    public UIWidget myContainer;
    public bool continueItem;
    public void Setup()
    {		    
	    // A PowerupManager must be on the direct parent. Otherwise powerupManager is null and the
	    // next line throws.
	    powerupManager  = transform.parent.GetComponent<PowerupManager>();		
	   	thisItem = powerupManager.GetItem(itemIndex);		
	   	// The D4 format zero-pads the index to four digits; for example, index 7 gives "0007".
	   	gameObject.name = itemIndex.ToString("D4");
        
        if (continueItem)
        {
	        itemCost.color = 		ColorConvert(new UnityEngine.Vector3(224,244,250));
			itemCost.effectColor = 	ColorConvert(new UnityEngine.Vector3(73,97,128));
	        itemCost.text = thisItem.continueCost.ToString()+"[LM]";	        
        }
        else
        {
	        itemCost.color = 		ColorConvert(new UnityEngine.Vector3(255,227,197));
			itemCost.effectColor = 	ColorConvert(new UnityEngine.Vector3(253,59,35));
	        itemCost.text = thisItem.powerupCost.ToString()+"[RC]";   
		}

        //Set visibility
        if (thisItem.unlockLevel > MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playerLevel)
        {
	        // The entry is hidden only while unlockLevel is greater than playerLevel, so equal
	        // levels show it.
	        gameObject.SetActive(false);
        }
        else
        {
	        gameObject.SetActive(true);
        }
    
    }
    
    private void Select()
    {
	    powerupManager.OnButtonSelect(thisItem);
    }
    
    /// <summary>
    /// Takes 0–255 components, divides each by 255 and fixes alpha at 1. For example, (255,227,197)
    /// becomes about (1, 0.89, 0.77).
    /// </summary>
    public UnityEngine.Color ColorConvert ( UnityEngine.Vector3 inColor )
    {
	    return new UnityEngine.Color(ColNumConvert(inColor.x), ColNumConvert(inColor.y), ColNumConvert(inColor.z), 1f);
    }
    
    public float ColNumConvert ( float rgb )
    {
	    return rgb / 255.0f;
    }
}
