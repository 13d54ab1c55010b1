/// <summary>
/// Which part of the target a Transform node changes.
/// </summary>
public enum EventTransformType
{
	Position = 0,
	Rotation,
	Scale
}
