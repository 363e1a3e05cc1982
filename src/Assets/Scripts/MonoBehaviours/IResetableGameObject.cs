/// <summary>
/// Contract of two members: ResetGameState, returning nothing, and ShowGameObject, returning a
/// ResetableGameObject.
/// </summary>
public interface IResetableGameObject
{
	void ResetGameState();
	ResetableGameObject ShowGameObject();
}
