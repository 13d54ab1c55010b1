/// <summary>
/// Named zones of the school. The values are stored in saves (PlayerInfo.visitZones); the
/// scene data sets the rest by number.
/// </summary>
public enum ZoneType
{
	None = 0,
	Court,
	ToiletMan,
	ToiletWoman
}
