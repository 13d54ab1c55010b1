namespace NS_Companion
{
	/// <summary>
	/// Which Companion subclass Companion.AddCompanion adds for a data asset.
	/// </summary>
	public enum CompanionType
	{
		CT_WAIT,	// CompanionWait: stays in place
		CT_MOVE,	// CompanionMove: walks the waypoints
		CT_CHASE,	// CompanionChase: follows the player inside the chaseable area
	}
}
