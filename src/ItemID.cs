/// <summary>
/// Item ids the code names (rows of the Items data). Callers cast to int for PlayerInfo.
/// </summary>
public enum ItemID
{
	SavedMarker = 40020	// spent by each save from the options save panel
}
