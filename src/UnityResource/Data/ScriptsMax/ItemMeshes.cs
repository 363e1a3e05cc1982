/// <summary>
/// A singleton that holds prefab references for item meshes and maps item identifiers to them. The
/// integer overload of IndexToMesh maps indices 0 to 5 to single-object fields. The string overload
/// maps exact product id strings to BINOCULARS or to slots of the RATIONS, VICTISITE and COMBOPACK
/// arrays. Any unmatched input in either overload falls back to NOITEM. Init, Awake and Test have
/// empty bodies.
/// </summary>
public class ItemMeshes : MonoSingleton<ItemMeshes>
{
	public UnityEngine.GameObject ARMOUR;
	public UnityEngine.GameObject HELMET;
	public UnityEngine.GameObject COMPASS;
	public UnityEngine.GameObject MEDKIT;
	public UnityEngine.GameObject FIELDGUIDE;
	public UnityEngine.GameObject CANTEEN;
	public UnityEngine.GameObject MAP;

	public UnityEngine.GameObject BINOCULARS;

	public UnityEngine.GameObject NOITEM;
	
	/// <summary>
	/// The string lookup indexes these arrays directly. VICTISITE needs at least 5 entries, RATIONS
	/// 6 and COMBOPACK 2, or a matching id throws IndexOutOfRangeException.
	/// </summary>
	public UnityEngine.GameObject[] VICTISITE;
	public UnityEngine.GameObject[] RATIONS;
	public UnityEngine.GameObject[] COMBOPACK;

	protected override void Init()
	{
	}

	public void Awake ()
	{		
	}
	
	public void Test ()
	{		
	}
	
	/// <summary>
	/// Matches only 0 through 5. Negative or larger values log a message and return NOITEM, so MAP
	/// and BINOCULARS are never returned here.
	/// </summary>
	public UnityEngine.GameObject IndexToMesh ( int index  )
	{
		if (index == 0)
		{
        	return ARMOUR;
        }

        if (index == 1)
		{
        	return HELMET;
        }

        if (index == 2)
		{
        	return COMPASS;
        }
        if (index == 3)
		{
        	return MEDKIT;
        }
        if (index == 4)
		{
        	return FIELDGUIDE;
        }
        if (index == 5)
		{
        	return CANTEEN;
        }
        UnityEngine.Debug.Log("returning noteim");
        return NOITEM;
	}
	
	/// <summary>
	/// Compares the whole string with ==, so any difference in case or spacing falls through to
	/// NOITEM, and so does null. Ids 0000–0005 map to RATIONS[0..5], 0006–0010 to VICTISITE[0..4],
	/// 0011–0012 to COMBOPACK[0..1] and 0013 to BINOCULARS.
	/// </summary>
	public UnityEngine.GameObject IndexToMesh ( string index  )
	{
		if (index == "com.alsadex.mw.0013")
		{
        	return BINOCULARS;
        }        
        
        if (index == "com.alsadex.mw.0000")
		{
        	return RATIONS[0];
        }
        
        if (index == "com.alsadex.mw.0001")
		{
        	return RATIONS[1];
        }
        
        if (index == "com.alsadex.mw.0002")
		{
        	return RATIONS[2];
        }
        if (index == "com.alsadex.mw.0003")
		{
        	return RATIONS[3];
        }
        if (index == "com.alsadex.mw.0004")
		{
        	return RATIONS[4];
        }
        if (index == "com.alsadex.mw.0005")
		{
        	return RATIONS[5];
        }
        
        if (index == "com.alsadex.mw.0006")
		{
        	return VICTISITE[0];
        }
        if (index == "com.alsadex.mw.0007")
		{
        	return VICTISITE[1];
        }
        if (index == "com.alsadex.mw.0008")
		{
        	return VICTISITE[2];
        }
        if (index == "com.alsadex.mw.0009")
		{
        	return VICTISITE[3];
        }
        if (index == "com.alsadex.mw.0010")
		{
        	return VICTISITE[4];
        }
        
        
        if (index == "com.alsadex.mw.0011")
		{
        	return COMBOPACK[0];
        }
        
        if (index == "com.alsadex.mw.0012")
		{
        	return COMBOPACK[1];
        }
        
        // Unlike the integer overload, this fallback logs nothing.
        return NOITEM;
	}
}
