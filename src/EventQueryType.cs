/// <summary>
/// Question a Query node asks. A yes follows link 0, a no link 1.
/// </summary>
public enum EventQueryType
{
	SendMessage = 0,
	IsObjectActived,
	IsObjectDisabled,
	IsLightTurnOn,
	HasItem,
	IsObjectInsideScreen,
	IsBindedObject,
	IsLighterTurnOn,
	Distance,
	Position,
	Rotation,
	IsMainCameraView,
	IsSaveEnable,
	TriggerState,
	IsFriendlyBiggerThen,
	HasDocument,
	HasItemQuantity,
	IsDifficultyOverThen,
	IsReplay,
	HasThisMagicPen
}
