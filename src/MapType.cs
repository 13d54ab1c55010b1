/// <summary>
/// Game areas. MainBuilding1..Hall are 1..4 (the inventory map uses mapID - 1); the last three
/// are the cutscene maps.
/// </summary>
public enum MapType
{
	None = 0,
	MainBuilding1 = 1,
	MainBuilding2,
	NewBuilding,
	Hall,
	Maze,
	Openning,
	Intro,
	Ending
}
