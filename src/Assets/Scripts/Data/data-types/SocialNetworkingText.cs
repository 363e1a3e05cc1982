/*
 * Fills text templates for Twitter and Facebook posts by swapping the "%d" marker for a distance,
 * and holds the fixed caption, icon, link and reward values alongside them. The fields are
 * serialized, so values set in the Unity inspector take the place of the defaults written here.
 */
using UnityEngine;

[System.Serializable]
public class SocialNetworkingText
{
    /// <summary>
    /// Not serialized, so the marker is always "%d" whatever the inspector holds; every occurrence
    /// in a template is replaced.
    /// </summary>
    private string specialCode = "%d";

    [SerializeField]
    private string tweetText = "I survived %dm. I have done my part to save the Earth from the Martian invaders, have you? http://bit.ly/17MxRxR";
    [SerializeField]
    private string facebookText = "I survived %dm miles. I have done my part to save the Earth from extinction, have you? The Martians will soon know our pain.";
    [SerializeField]
    private string facebookMessageIcon = "http://dev.studio.example/game/images/appIcon.png";
    [SerializeField]
    private string facebookMessageCaption = "The Great Martian War";
    [SerializeField]
    private string facebookMessageLink = "http://bit.ly/17MxRxR";
    [SerializeField]
    private int livingMetalRewardQuantity = 6;

    // template stings
    public string TweetText                     { get { return tweetText; }         set { tweetText = value; } }
    public string FacebookText                  { get { return facebookText; }      set { facebookText = value; } }
    public string FacebookMessageIcon           { get { return facebookMessageIcon; } set { facebookMessageIcon = value; } }
    public string FacebookMessageCaption        { get { return facebookMessageCaption; } set { facebookMessageCaption = value; } }
    public string FacebookMessageLink           { get { return facebookMessageLink; } set { facebookMessageLink = value; } }
    public int LivingMetalRewardQuantity        { get { return livingMetalRewardQuantity; } set { livingMetalRewardQuantity = value; } }

    public string GetTwitterMessage( int distance )
    {
        return TweetText.Replace( specialCode, distance.ToString() );
    }

    public string GetFacebookMessage( int distance )
    {
        return FacebookText.Replace( specialCode, distance.ToString() );
    }
}
