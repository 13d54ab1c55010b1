/// <summary>
/// Animation step of a CharacterControl node. Play must be 0: the node plays at once on 0 and
/// cross-fades otherwise.
/// </summary>
public enum EventAnimationType
{
	Play = 0,
	CrossFade,
	Stop
}
