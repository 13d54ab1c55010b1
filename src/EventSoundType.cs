/// <summary>
/// What a Sound node plays or stops.
/// </summary>
public enum EventSoundType
{
	TwoD = 0,
	ThreeD_TargetObj,
	ThreeD_Position,
	Music,
	Stop,
	StopMusic
}
