/// <summary>
/// Second name for the entry node type: EventTrigger compares nodeType (an EventNodeType) with
/// EventTriggerNodeType.None, which is EventNodeType.None.
/// </summary>
public static class EventTriggerNodeType
{
	public const EventNodeType None = EventNodeType.None;
}
