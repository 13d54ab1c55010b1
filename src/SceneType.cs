/// <summary>
/// Kind of scene the player is in (PlayerInfo.currentScene).
/// </summary>
public enum SceneType
{
	None = 0,	// not in a game yet
	Game
}
