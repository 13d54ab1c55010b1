/// <summary>
/// Animation step of a CharacterControl node. Play plays at once, CrossFade cross-fades.
/// </summary>
public enum EventAnimationType
{
	Play = 0,
	CrossFade,
	Stop
}
