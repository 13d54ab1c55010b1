/// <summary>
/// Object a node works on (EventTrigger.GetTargetObject). HeeMin, SungA and JiHyeon must stay
/// in this order: minus HeeMin they give the friendship slots 0-2.
/// </summary>
public enum EventTargetObjectType
{
	Parent = 0,
	Self,
	GameObject,
	GameManager,
	MainCamera,
	PointCamera,
	CollisionObject,
	Player,
	HeeMin,
	SungA,
	JiHyeon,
	SoYoung,
	BonGu,
	DalSu,
	CinemaAssets,
	WomanHead
}
