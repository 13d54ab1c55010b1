/// <summary>
/// What an Effect node does with the target's particle system.
/// </summary>
public enum EventEffectType
{
	Play = 0,
	Stop,
	Pause
}
