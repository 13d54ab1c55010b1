namespace NS_Companion
{
	/// <summary>
	/// When a companion reaction plays. The order matches the remaining counts that CompanyReserved
	/// keeps and Companion saves.
	/// </summary>
	public enum ReactionConditionType
	{
		RC_TOUCH,			// the player taps the companion while standing or hiding
		RC_CRAWLING_TOUCH,	// the player taps the companion while crawling
		RC_ARRIVAL,			// m_fElapseTime seconds after a walking companion reaches its last waypoint
		RC_CLOSE,			// the player comes close to the companion
		RC_TRIGGER,			// an event sends TRG_CompanionReaction to the companion
	}
}
