using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class UpgradeLevel
{
	public GameItemType itemType;
	public int upgradeLevel;

	public UpgradeLevel(){}

	public UpgradeLevel(GameItemType gameItemType, int level)
	{
		itemType = gameItemType;
		upgradeLevel = level;
	}
}

[System.Serializable]
public class UpgradeLevels
{
	public List<UpgradeLevel> upgradeLevels = new List<UpgradeLevel>();

	public UpgradeLevels()
	{

	}

	public void Upgrade(GameItemType itemType)
	{
		bool alreadyAdded = false;
		foreach(UpgradeLevel upgradeLevel in upgradeLevels)
		{
			if(upgradeLevel.itemType == itemType)
			{
				alreadyAdded = true;
				upgradeLevel.upgradeLevel++;
			}
		}
		if(!alreadyAdded)
		{
			upgradeLevels.Add(new UpgradeLevel(itemType, 1));
		}
	}

	public int GetUpgradeLevel(GameItemType itemType)
	{
		foreach(UpgradeLevel upgradeLevel in upgradeLevels)
		{
			if(itemType == upgradeLevel.itemType)
			{
				return upgradeLevel.upgradeLevel;
			}
		}
		return 0;
	}
}

[System.Serializable]
public class PersistentGameVars
{
	// push notification state
	public bool hasSharedToSocialMedia		= false;			
	public bool askForPushNotifications		= false;	
	
	// The persistent unique datas
	public string GooglePlayKey 	= "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	public string clientVersion;

	// debugs
	private bool debugMenu		= false;
	public bool DebugMenu
	{
		get{return debugMenu;}
		set{debugMenu = value;}
	}

	// double the rations
	public bool doubleRations	= false;
	
	// store only the first load resources for a new install, other times is the same as transient
	public bool firstLoadRC 		= true;
	public bool firstLoadLM 		= true;
	
	private int livingMetal;
	public int LivingMetal
	{
		get
		{
			if(firstLoadLM)
			{
				firstLoadLM = false;
				livingMetal = ResourceLoader.Instance.CachedGameplayModifiers.startingLM;
			}
			return livingMetal; 
		}
		set{ livingMetal = value; }
	}


	private int rationCards;
	public int RationCards
	{
		get{
			if(firstLoadRC)
			{
				firstLoadRC = false;
				rationCards = ResourceLoader.Instance.CachedGameplayModifiers.startingRC;
			}
			return rationCards; 
		}
		set{ rationCards = value; }
	}

	// preferences for game
	public bool sound		= true;

	// intro levels not played yet
	public bool playIntroLevel1	= true;

	// intro level 2 dialog not played yet
	public bool playIntroLevel2	= true;

	// enable tutorial hints
	public bool tutorials	= true;				

	
	// simple character representation by int, could be a actually object
	public UniformType uniformType; 
	
	// experience stuff
	public int playerLevel	=	1;
	public int progress		=	0;
	public int experience	=	0;			
	
	// inputs
	public int inputConfig = 1;			// the controller--kybd/slide/tap/tilt
			
	public int[] personalBest = new int[]{0};


	public UpgradeLevels upgradeLevels = new UpgradeLevels();

	public PersistentGameVars()
	{
	}
	
	public void ResetToDefaults()
	{
	}
	
	public void Save()
	{
		ResourceLoader.Instance.SaveAll();
	}

}
