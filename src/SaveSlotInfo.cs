/// <summary>
/// What a save slot shows before it is loaded (SaveAndLoadManager.GetSaveDataInfo); null there
/// stands for an empty or unreadable slot.
/// </summary>
public class SaveSlotInfo
{
	public MapType mapID;
	public float playTime;	// seconds played
	public LevelofDifficulty levelDifficulty;
}
