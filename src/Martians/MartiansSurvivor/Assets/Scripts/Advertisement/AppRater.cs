/*
 * Shows a review prompt when the given level number appears in a semicolon-separated list such as
 * "1;10".
 */
using UnityEngine;

[System.Serializable]
public class AppRater
{
    string rateTitle = "Do you like this game?";
    string rateMessage = "Please review the game if you do!";

    [SerializeField]
    private int sessionCount = 10;

    [SerializeField]
    private string showInLevels = "1;10";

    public int SessionCount
    {
        get
        {
            return sessionCount;
        }
        set { sessionCount = value; }
    }

    public string ShowInLevels
    {
        get
        {
            return showInLevels;
        }
        set { showInLevels = value; }
    }

    public void ShowForLevel(int level)
    {
        string[] levels = showInLevels.Split(new char[]{';'});

        foreach(string l in levels)
        {
            // This is an exact string match, so "1; 10" never matches level 10, and a duplicated
            // entry prompts twice.
            if (l == level.ToString())
            {
                Debug.LogWarning("show Rating prompt");

                // The last argument is true only when the analytics store is Amazon.
                EtceteraAndroid.askForReviewNow(rateTitle, rateMessage, AnalyticsManager.Instance.AppStore == AppStoresEnum.amazon);
            }
        }
    }
}
