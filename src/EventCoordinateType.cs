/// <summary>
/// Space of a node's vector3Param: an absolute value, or a delta from the target, the trigger,
/// the player or the current camera.
/// </summary>
public enum EventCoordinateType
{
	LocalDeltaCoordinate = 0,
	LocalCoordinate,
	WorldDeltaCoordinate,
	WorldCoordinate,
	TriggerDeltaCoordinate,
	PlayerCoordinate,
	CameraCoordinate,
	CameraCoordinateY
}
