/// <summary>
/// Direction of a PointCamera ZoomInOut step.
/// </summary>
public enum EventPointCameraZoomType
{
	ZoomIn = 0,
	ZoomOut
}
