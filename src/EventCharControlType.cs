/// <summary>
/// What a CharacterControl node makes its character do.
/// </summary>
public enum EventCharControlType
{
	Spawn = 0,
	Move,
	Stop,
	AI,
	Animation,
	Voice,
	AddCompanion,
	RemoveCompanion,
	PauseCompanion
}
