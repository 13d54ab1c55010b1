/// <summary>
/// Handle of a None node (its intParam1): the entry that starts a chain, or the control step.
/// The numbers are stored in the nodes' intParam1.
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
