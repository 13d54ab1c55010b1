/// <summary>
/// What a Trigger node does with the EventTriggers on its target: run them (Toggle, TurnOn,
/// TurnOff) or set their object active (Active, Disabled, Reset). This is the project's own type;
/// it hides UnityEngine.EventSystems.EventTriggerType, which must be named in full.
/// </summary>
public enum EventTriggerType
{
	Toggle = 0,
	TurnOn,
	TurnOff,
	Active,
	Disabled,
	Reset
}
