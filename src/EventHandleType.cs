/// <summary>
/// Handle of a None node (its intParam1): the entry that starts a chain, or the control step.
/// OnCollision must be 2, as EventTrigger.Awake compares the number; OnTrigger comes just before it.
/// </summary>
public enum EventHandleType
{
	OnTrigger = 1,
	OnCollision = 2,
	OnAwake,
	End,
	Break,
	Async
}
