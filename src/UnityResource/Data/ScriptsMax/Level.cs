/// <summary>
/// A serializable level record. The experience and rewardLM getters multiply the stored raw values
/// by static multipliers (default 1) and truncate toward zero. Setters store the raw value
/// unscaled.
/// </summary>
[System.Serializable]
public class Level
{	
    
    /// <summary>
    /// This value is shared by every Level instance, so changing it rescales every experience read
    /// at once.
    /// </summary>
    static private float xpStepModifier = 1;
    static public float XpStepModifier
    {
        get
        {
            return xpStepModifier;
        }
        set
        {
            xpStepModifier = value;
        }
    }
    
    static private float rewardLMStepModifier = 1;
    static public float RewardLMStepModifier
    {
        get
        {
            return rewardLMStepModifier;
        }
        set
        {
            rewardLMStepModifier = value;
        }
    }
    
    public int level;
    public int LevelProperty
    {
       get { return  level; }
       set { level=value; }
    }

    public int experiencePrivateField;
    public int experience
    {
        // Reads may not match what was written. For example, a raw value of 150 with modifier
        // 0.333 reads as 49, because 49.95 is truncated.
        get { return  (int)(experiencePrivateField * XpStepModifier); }
        set { experiencePrivateField = value; }
    }
    public int rewardLMPrivateField;
    public int rewardLM
    {
        get { return (int)(rewardLMPrivateField * RewardLMStepModifier); }
        set { rewardLMPrivateField=value; }
    }
}
