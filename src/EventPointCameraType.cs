/// <summary>
/// What a PointCamera node does with the point camera.
/// </summary>
public enum EventPointCameraType
{
	Start = 0,
	End,
	ZoomInOut,
	Transform
}
