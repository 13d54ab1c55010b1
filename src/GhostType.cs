/// <summary>
/// Ghosts met in the game. GameHelper.GetGhostIndex matches the names 0..20 against the event
/// string, so a name here must equal the one in the event data.
/// </summary>
public enum GhostType
{
	TreeMan = 0,
	HangedGirl,
	BabySpirit,
	BigBaby,
	MirroredMan,
	ChoiEunMi,
	FaceFish,
	LookbackGirl,
	KimSungA,
	SpiderGirl,
	WomanHead,
	// Not named in the code; placeholders until the event data names them.
	Ghost11,
	Ghost12,
	Ghost13,
	Ghost14,
	Ghost15,
	Ghost16,
	Ghost17,
	Ghost18,
	Ghost19,
	Ghost20,
	None
}
