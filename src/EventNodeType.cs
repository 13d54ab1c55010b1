/// <summary>
/// Kind of an EventTrigger node. Each step runs the EventTrigger coroutine named "Coroutine" plus
/// the member name, so a name here must equal its method suffix. None (0) marks the entry and
/// control nodes.
/// </summary>
public enum EventNodeType
{
	None = 0,
	Activate,
	Destroy,
	Trigger,
	Transform,
	SendMessage,
	Sound,
	Query,
	Collider,
	CharacterControl,
	Random,
	Delay,
	Binder,
	Memo,
	Occlusion,
	PointCamera,
	Item,
	Effect,
	MonologueMessageBar,
	CutScene,
	ScreenFader,
	LightController,
	FriendlyPoint,
	InGameCaption
}
