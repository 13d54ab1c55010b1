/// <summary>
/// PointCamera Transform step: reserve a position or a rotation, or apply the reserved ones.
/// </summary>
public enum EventPointCameraTransformType
{
	Position = 0,
	Rotation,
	ApplyTransform
}
