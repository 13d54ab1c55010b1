/// <summary>
/// What an Activate node does with its target.
/// </summary>
public enum EventActiveType
{
	Toggle = 0,
	Active,
	Disabled
}
