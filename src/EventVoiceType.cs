/// <summary>
/// Voice step of a CharacterControl node.
/// </summary>
public enum EventVoiceType
{
	Play = 0,
	Stop
}
