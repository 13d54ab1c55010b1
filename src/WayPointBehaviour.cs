using UnityEngine;

/// <summary>
/// Waypoints chain through nextWayPoint. A null value marks the end of the chain.
/// </summary>
public class WayPointBehaviour : MonoBehaviour
{
	/// <summary>
	/// 次のWayPoint、Nullの場合はネクストなし。GCを出さないためにインスタンスごとに持つ。.
	/// </summary>
	public WayPointBehaviour nextWayPoint;

	/// <summary>
	/// このWayPointにてカメラ演出が必要である場合に指定する。.
	/// </summary>
	public ZoneTriggerBehaviour zoneTrigger;

	/// <summary>
	/// 分岐地点である場合には、trueにしておくことで、.
	/// Arrived時にインターフェースへ通知可能となる。.
	/// </summary>
	public bool isBranch;

	/// <summary>
	/// Waypointへの到着後、どれだけ経過した後に次のWaypointへ進むか。.
	/// </summary>
	public float delayTimeAfterArrived;
}
