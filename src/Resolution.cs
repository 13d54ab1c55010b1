/// <summary>
/// Screen resolution option (Config.resolution). Global namespace, so it hides
/// UnityEngine.Resolution in the game's files.
/// </summary>
public enum Resolution
{
	Native = 0,	// device resolution
	SD,			// 480p
	HD,			// 720p
	FHD,		// 1080p
	QHD			// 1440p
}
