// Stand-in for the namespace UnityEngine.SocialPlatforms, which only has to exist. Unity can't run here.
namespace UnityEngine.SocialPlatforms
{
	internal static class Placeholder { }
}
