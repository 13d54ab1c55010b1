/// <summary>
/// What a LightController node does with the target's light.
/// </summary>
public enum EventLightControllerType
{
	Toggle = 0,
	TurnOn,
	TurnOff
}
