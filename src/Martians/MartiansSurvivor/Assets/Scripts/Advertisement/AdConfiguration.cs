/*
 * Stores serialized ad settings, flags for which screens may show ads plus a counter and a delay,
 * and ShowAd decides whether an ad is due by counting calls.
 */
using System;
using UnityEngine;

[Serializable]
public class AdConfiguration
{
    [SerializeField] private AdEnvironment adEnvironment;
    [SerializeField] private bool mainMenu;
    [SerializeField] private bool gameEnd;
    [SerializeField] private bool gameEndRetry;
    [SerializeField] private bool gameEndOpenStore;
    /// <summary>
    /// This is the divisor in ShowAd, so it must be nonzero, and 1 makes every call return true.
    /// </summary>
    [SerializeField] private int adDelay = 1;
    [SerializeField] private int adCount = 1;

    public bool MainMenu
    {
        get { return mainMenu; }
        set { mainMenu = value; }
    }
    public bool GameEnd
    {
        get { return gameEnd; }
        set { gameEnd = value; }
    }
    public bool GameEndRetry
    {
        get { return gameEndRetry; }
        set { gameEndRetry = value; }
    }

    public bool GameEndOpenStore
    {
        get { return gameEndOpenStore; }
        set { gameEndOpenStore = value; }
    }

    public int AdDelay
    {
        get { return adDelay; }
        set { adDelay = value; }
    }

    public int AdCount
    {
        get { return adCount; }
        set { adCount = value; }
    }

    public bool ShowAd()
    {
        if (adEnvironment == AdEnvironment.noneDebug)
        {
            Debug.Log("Show ads");
        }
            
        adCount++;

        ResourceLoader.Instance.SaveAll();

        // With adDelay 3 and adCount 1, calls reach counts 2, 3 and 4, and only 3 returns true.
        if (adCount % adDelay == 0)
        {
            return true;
        }

        return false;
    }
}
