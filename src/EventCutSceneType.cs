/// <summary>
/// Step of a CutScene node: enter cinema mode, play a take, leave cinema mode.
/// </summary>
public enum EventCutSceneType
{
	Start = 0,
	Play,
	End,
	DepthOfField
}
