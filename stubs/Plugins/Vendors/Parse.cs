// Stand-in for the Parse SDK's namespace: the game names it in using directives only; Parse can't be had here.
namespace Parse
{
	internal class ParseStandIn { }
}
