/*
 * Runs a security guard's AI as a state machine in which the name of the current state is started
 * as a coroutine of the same name. CoroutineFSM waits for that state coroutine to finish, and each
 * state loops until something calls TransitionState. Patrol, Searching and Attack each start
 * helper coroutines for sight, movement and sounds, and stop them when they exit. The sight
 * helpers write targetVisibility and searchingPoint, and the state loops read those values to
 * decide the next state. Outside callers push the guard into Searching or Patrol
 * (SetSearchingPoint, CheckPlayerAudiblePoint, EnableAI, Load), and Save and Load persist a single
 * enabled flag.
 */
using UnityEngine;
using System.Collections;
using System.Text;

// 보안원
public class SecurityGuardBehaviour : AICharacterBehaviour
{
	/// <summary>
	/// Each value's name must match a coroutine method exactly, because CoroutineFSM starts the
	/// coroutine from currState.ToString(). The numeric order also matters: comparisons of the form
	/// "currState &lt; State.Searching" treat None and Patrol as calmer than Searching and Attack.
	/// </summary>
	public enum State : int
	{
		None = 0,
		Patrol,
		Searching,
		Attack
	}

	/// <summary>
	/// Ordered from calmest to most alarming, and returned by GetSafety to describe how close the
	/// player is to trouble with this guard.
	/// </summary>
	public enum SAFETY : int
	{
		SAFE = 0,
		CAUTION,
		WARNING,
		DANGER
	}


	/// <summary>
	/// Each state coroutine keeps looping while IsMaintainState is true and ends after
	/// TransitionState picks a new state. CoroutineFSM then calls ChangedState before it starts the
	/// coroutine for the new state.
	/// </summary>
	protected FiniteStateMachine<State> fsm = new FiniteStateMachine<State>();
	/// <summary>
	/// Set on the first full sighting in Searching and on entering Attack. Cleared on entering
	/// Patrol, on enable and disable, and when the search diverts to a zone. While it is true and
	/// the guard is moving, noises are ignored.
	/// </summary>
	public bool isChasing
	{
		get;
		private set;
	}

	/// <summary>
	/// Both angles are full cone widths, and the checks compare against half of them: 160 allows 80
	/// degrees either side of the facing direction, and 35 allows 17.5 degrees.
	/// </summary>
	private float nearSightAngle = 160f;				// 가까이 있을 때의 시야 각도
	private float farSightAngle = 35f;					// 멀리 있을 때의 시야 각도
	public float attackableDistance = 1f;
	/// <summary>
	/// On a sighting it is set to exactly 1. Otherwise it falls by deltaTime times the difficulty's
	/// drop factor, down to a floor of 0. With a drop factor of 0.5, for example, it falls from 1
	/// to 0 in two seconds.
	/// </summary>
	protected float targetVisibility = 0f;				// 현재 타겟이 보이는 정도 1f = 찾은 상태
	protected Vector3 searchingPoint = Vector3.zero;	// 찾아야 할 플레이어의 위치 (볼 수 있을 때 갱신됨)
	private WayPointBehaviour wayPoint = null;			// 순찰 대상
	public string attackStateName = string.Empty;		// 공격 animation 이름
	protected Transform headTransform = null;			// 시야계산 하기 위해서 필요함
	public string whistleSoundName = string.Empty;		// 순찰 경계중 휘파람 소리

	/// <summary>
	/// These scratch fields are shared by every guard. Each sight loop fills and reads them within
	/// one iteration without yielding, so values from one guard are never carried into another
	/// guard's iteration.
	/// </summary>
	private static bool visible;
	private static bool isClose;
	private static bool isNear;
	private static float distance;
	private static RaycastHit hitInfo;
	private static Vector3 lookPos = Vector3.zero;
	private static Vector3 lookDir = Vector3.zero;
	private static Vector3 targetDir = Vector3.zero;


	private LayerMask layerMask = -1;					// 레이캐스트 계산 시 사용
	public override void OnStart ()
	{
		base.OnStart ();
		// In two's complement, -1 minus a mask equals the mask's complement. Raycasts therefore
		// hit every layer except the three that are named.
		this.layerMask = (-1 - LayerMask.GetMask("Ignore Raycast", "TouchCollision", "TransparentCollision"));
	}
	
	/// <summary>
	/// The guard restarts in None with visibility cleared. It stays idle until EnableAI(true) or
	/// Load moves it to Patrol.
	/// </summary>
	public override void OnEnabled ()
	{
		base.OnEnabled ();

		this.targetVisibility = 0f;
		this.isChasing = false;
		this.fsm.InitFSM (State.None);
		StartCoroutine (this.CoroutineFSM ());
	}
	
	public override void OnDisabled ()
	{
		base.OnDisabled ();

		this.targetVisibility = 0f;
		this.isChasing = false;
		// Both looping sounds this class plays are named from this.name plus a suffix ("_Whistle",
		// "_Chase"), so the prefix pattern covers them.
		Global.sound.Stop (this.name + "*", false);
	}
	
	public override void OnReloadedMesh ()
	{
		base.OnReloadedMesh ();
		
		// If the head bone is not found, the sight code falls back to a point one unit above the
		// root and the root's forward direction.
		GameObject head = GameHelper.HardFindGameObject (this.mesh, "Bip001 Head", true);
		if (head != null)
		{
			this.headTransform = head.transform;
		}
	}

	/// <summary>
	/// Does nothing while the object is inactive. It transitions only when the requested setting
	/// differs from the current one, so repeated calls do not restart Patrol.
	/// </summary>
	public void EnableAI (bool enable)
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		if (enable && this.fsm.currState == State.None)
		{
			this.fsm.TransitionState (State.Patrol);
		}
		else
		if (!enable && this.fsm.currState != State.None)
		{
			this.fsm.TransitionState (State.None);
		}
	}

	public bool IsEnabledAI ()
	{
		if (!this.gameObject.activeInHierarchy || this.fsm.currState == State.None)
		{
			return false;
		}

		return true;
	}

	public void ReceiveEventMessage (string message)
	{
		// This is an animation-event hook. The hit reach is attackableDistance plus 0.5, so with
		// attackableDistance set to 1 the player is hit anywhere within 1.5 units, even though
		// Attack starts only inside 1 unit. The damage direction is passed in the player's local
		// space.
		if (message == "CheckAttackHit")
		{
			Vector3 dir = GameManager.instance.player.transform.position - this.transform.position;
			if (dir.sqrMagnitude < (this.attackableDistance + 0.5f) * (this.attackableDistance + 0.5f))
			{
				Global.sound.Play ("SFX_Char_Hit", string.Empty);
				dir = GameManager.instance.player.transform.InverseTransformDirection (dir);
				GameManager.instance.player.TakeDamage (20f, dir.normalized);
				++Global.playerInfo.damagedCount;
			}
		}
	}

	/// <summary>
	/// The search target always moves to the new point. The state changes only from Patrol, because
	/// None returns early and Searching and Attack are not below Searching.
	/// </summary>
	public void SetSearchingPoint (Vector3 point)
	{
		if (!this.gameObject.activeSelf || this.fsm.currState == State.None)
		{
			return;
		}

		this.searchingPoint = point;
		
		if (this.fsm.currState < State.Searching)
		{
			Global.sound.Play ("securityguard_suspect", string.Empty, this.transform.position);
			this.fsm.TransitionState (State.Searching);
		}
	}

	/// <summary>
	/// The noise is ignored while the guard is disabled, or while it is chasing and moving.
	/// Otherwise it is heard only from the same zone trigger or the same floor, and only within
	/// that difficulty's audible distance.
	/// </summary>
	public void CheckPlayerAudiblePoint (Vector3 point)
	{
		if (!this.gameObject.activeSelf || this.fsm.currState == State.None || (this.isChasing && this.isMoving))
		{
			return;
		}
		
		// Both branches compute the same distance; they differ only in which condition lets the
		// noise count.
		float useSqrDist = 0f;
		if (this.zoneTrigger != null && this.zoneTrigger == GameManager.instance.player.zoneTrigger)
		{
			useSqrDist = (point - this.transform.position).sqrMagnitude;
		}
		else
		if (GameManager.instance.player.GetCurrentFloor() == this.GetCurrentFloor())
		{
			useSqrDist = (point - this.transform.position).sqrMagnitude;
		}
		else
		{
			return;
		}
		
		// The difficulty enum is indexed from 1, hence the minus one. An audible distance of 10 is
		// compared as 100 against the squared distance.
		if (useSqrDist > GameHelper.Pow2 (Constants.securityGuardAudibleDistance[(int)Global.playerInfo.difficulty-1]))
		{
			return;
		}
		
		this.searchingPoint = point;
		
		if (this.fsm.currState < State.Searching)
		{
			Global.sound.Play ("securityguard_suspect", string.Empty, this.transform.position);
			this.fsm.TransitionState (State.Searching);
		}
	}

	public void TRG_ChaseToPlayer (EventTriggerMessage message)
	{
		SetSearchingPoint (GameManager.instance.player.transform.position);
	}

	/// <summary>
	/// Searches the scene for waypoints on every call, skipping branch points, and with
	/// hasZoneTrigger set it keeps only waypoints whose zone has its own waypoint. Distances are
	/// measured from the guard, and the floor is judged for the given position. The nearest
	/// waypoint on the same floor wins even when a waypoint on another floor is closer. When no
	/// waypoint is on that floor, inFloor decides between returning null and returning the nearest
	/// overall.
	/// </summary>
	public WayPointBehaviour GetNearestWaypoint (Vector3 position, float maxDistance, bool inFloor,bool hasZoneTrigger)
	{
		int currFloor = GameHelper.GetCurrentFloor (position);

		WayPointBehaviour[] wayPoints = GameObject.FindObjectsOfType<WayPointBehaviour> ();
		WayPointBehaviour nearsameFloor = null;
		WayPointBehaviour nearest = null;
		
		// Squaring PositiveInfinity stays infinite, so every waypoint is within range.
		float minSqrDistSameFloor = maxDistance * maxDistance;
		float minSqrDist = maxDistance * maxDistance;
		float sqrdist;
		for (int i=0; i<wayPoints.Length; ++i)
		{
			if (wayPoints[i].isBranch)
			{
				continue;
			}
			
			if (hasZoneTrigger && (wayPoints[i].zoneTrigger == null || wayPoints[i].zoneTrigger.wayPoint == null))
			{
				continue;
			}

			sqrdist = (wayPoints[i].transform.position - this.transform.position).sqrMagnitude;
			if (sqrdist < minSqrDistSameFloor)
			{
				if (GameHelper.GetCurrentFloor (wayPoints[i].transform.position) == currFloor)
				{
					nearsameFloor = wayPoints[i];
					minSqrDistSameFloor = sqrdist;
				}
			}

			if (sqrdist < minSqrDist)
			{
				nearest = wayPoints[i];
				minSqrDist = sqrdist;
			}
		}

		if (nearsameFloor != null)
		{
			return nearsameFloor;
		}

		return inFloor ? null : nearest;
	}

	/// <summary>
	/// The guard reports SAFE when it is inactive or more than 15 units away. Otherwise the result
	/// is graded only when it shares the player's floor or zone, and chasing raises it to DANGER
	/// whatever the state. None falls through to SAFE.
	/// </summary>
	public SAFETY GetSafety ()
	{
		if (!this.gameObject.activeSelf)
		{
			return SAFETY.SAFE;
		}

		if ((GameManager.instance.player.transform.position - this.transform.position).sqrMagnitude > 15f * 15f)
		{
			return SAFETY.SAFE;
		}

		if (this.GetCurrentFloor() == GameManager.instance.player.GetCurrentFloor() ||
			(this.zoneTrigger != null && this.zoneTrigger == GameManager.instance.player.zoneTrigger))
		{
			if (this.isChasing)
			{
				return SAFETY.DANGER;
			}

			switch (this.fsm.currState)
			{
			case State.Patrol: return SAFETY.CAUTION;
			case State.Searching: return SAFETY.WARNING;
			case State.Attack: return SAFETY.DANGER;
			}
		}

		return SAFETY.SAFE;
	}

	/// <summary>
	/// This loop has no exit of its own. It ends only when Unity stops the object's coroutines, for
	/// example when the object is disabled.
	/// </summary>
	private IEnumerator CoroutineFSM ()
	{
		while (true)
		{
			yield return StartCoroutine (this.fsm.currState.ToString());
			this.fsm.ChangedState ();
		}
	}

	private IEnumerator None ()
	{
		yield return null;
		
		this.targetVisibility = 0f;
		
		while (this.fsm.IsMaintainState())
		{
			yield return null;
		}
	}

	// 지정된 순찰 경로로 이동한다.
	// 시야에 들어오면 시야 계산, Searching 으로 넘어감 
	private IEnumerator Patrol ()
	{
		yield return null;

		this.isChasing = false;
		// Picks the nearest waypoint on any floor with no distance limit, so patrol resumes from
		// wherever the guard stands.
		this.wayPoint = this.GetNearestWaypoint (this.transform.position, float.PositiveInfinity, false,false);
		StartCoroutine ("CoroutinePatrolSight");
		// Outside a zone, with a zone of type None, or in open space, the guard patrols its
		// waypoint route. Otherwise it first clears the zone it is standing in.
		if (this.zoneTrigger == null || this.zoneTrigger.zone == ZoneType.None || this.zoneTrigger.isOpenSpace)
		{
			StartCoroutine ("CoroutinePatrolNormal");
		}
		else
		{
			StartCoroutine ("CoroutinePatrolClearingZone", this.zoneTrigger);
		}
		if (!string.IsNullOrEmpty (this.whistleSoundName))
		{
			StartCoroutine ("CoroutinePatrolWhistling");
		}
		
		while (this.fsm.IsMaintainState ())
		{
			// Comparing with exactly 1 works because the sight coroutines assign 1f on a sighting
			// and only decay the value otherwise.
			if (this.targetVisibility == 1f)
			{
				StopCoroutine ("CoroutinePatrolSight");
				StopCoroutine ("CoroutinePatrolNormal");
				StopCoroutine ("CoroutinePatrolClearingZone");
				StopCoroutine ("CoroutinePatrolLookBack");
			
				Global.sound.Play ("securityguard_suspect", string.Empty, this.transform.position);
				this.fsm.TransitionState (State.Searching);
				break;
			}
			yield return null;
		}
		
		// This cleanup runs both after a sighting and after an outside transition, so helper
		// coroutines and the whistle never outlive the Patrol state.
		Global.sound.Stop (this.name + "_Whistle", false);
		
		StopCoroutine ("CoroutinePatrolSight");
		StopCoroutine ("CoroutinePatrolNormal");
		StopCoroutine ("CoroutinePatrolClearingZone");
		StopCoroutine ("CoroutinePatrolWhistling");
		this.animator.SetBool ("isPatrol", false);
	}

	private IEnumerator CoroutinePatrolSight()
	{
		yield return null;
		
		while (true)
		{
			if (GameManager.instance.player.isDead)
			{
				this.targetVisibility = 0f;
				yield return null;
				continue;
			}
			
			visible = false;

			// The head bone's up axis is used as its facing direction. It is flattened to the
			// horizontal so that head tilt does not narrow the cone.
			lookPos = this.headTransform != null ? this.headTransform.position : transform.position + Vector3.up;
			lookDir = this.headTransform != null ? this.headTransform.up : this.transform.forward;
			lookDir.y = 0f;
			
			// The guard aims one unit above a standing player's position and 0.4 units above a
			// crouching one.
			targetDir = GameManager.instance.player.transform.position 
				+ (GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing ? Vector3.up : Vector3.up * 0.4f) 
					- lookPos;
			distance = targetDir.sqrMagnitude;
			
			// There are three difficulty-based range bands. Beyond the far distance the player is
			// never seen. Inside the near distance the wide cone applies, and inside the close
			// distance the player is also seen from any angle while standing and moving.
			if (distance < GameHelper.Pow2 (Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1]))
			{
				isClose = distance < GameHelper.Pow2 (Constants.securityGuardCloseDistance[(int)Global.playerInfo.difficulty-1]);
				isNear = distance < GameHelper.Pow2 (Constants.securityGuardNearDistance[(int)Global.playerInfo.difficulty-1]);
				
				if (isClose)
				{
					// 앉아 있는 상태일 때는 가까이 있으면 뒤에 보이도록...
					if (((GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing && GameManager.instance.player.isMoving) ||
						 Vector3.Angle (lookDir, targetDir) < nearSightAngle * 0.5f))
					{
						// A 0.1-radius sphere cast up to the far distance confirms the sighting
						// only if its first hit is the player object, so walls and other colliders
						// block sight.
						if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
				            hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
						{
							visible = true;
						}
					}
				}
				else
				{
					if (Vector3.Angle (lookDir, targetDir) < (isNear ? this.nearSightAngle : this.farSightAngle) * 0.5f)
					{
						if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
				            hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
						{
							visible = true;
						}
					}
				}
			}

			if (GameManager.instance.player.isDead)
			{
				visible = false;
			}
			
			this.targetVisibility = visible ? 1f : Mathf.Max (this.targetVisibility - Time.deltaTime * Constants.securityGuardVisibilityDropFactor[(int)Global.playerInfo.difficulty-1], 0f);

			// While any visibility remains, the target keeps tracking the player's live position,
			// so the guard heads to where the player actually is for a while after losing sight.
			if (this.targetVisibility > Mathf.Epsilon)
			{
				this.searchingPoint = GameManager.instance.player.transform.position;
			}
			
			yield return null;
		}
	}

	private IEnumerator CoroutinePatrolNormal()
	{
		yield return null;
		
		while (true)
		{
			this.Move (this.wayPoint.transform.position, this.walkSpeed);
			
			// The guard must stop almost exactly (0.01) at waypoints that have a pause, so it can
			// play the pause animation in place, and comes within 1 unit at pass-through points.
			while (!IsArrived (this.wayPoint.delayTimeAfterArrived > Mathf.Epsilon ? 0.01f : 1f))
			{
				yield return null;
			}

			// If the zone's light is on, the guard hands off to zone clearing and ends this loop.
			// CoroutinePatrolClearingZone restarts this coroutine when it finishes.
			if (this.wayPoint.zoneTrigger != null && this.wayPoint.zoneTrigger.lightController != null && this.wayPoint.zoneTrigger.lightController.isTurnOn)
			{
				Global.sound.Play ("securityguard_suspect", string.Empty, this.transform.position + Vector3.up);
				StartCoroutine ("CoroutinePatrolClearingZone", this.wayPoint.zoneTrigger);
				break;
			}

			if (this.wayPoint.delayTimeAfterArrived > Mathf.Epsilon)
			{
				yield return new WaitForSeconds (0.5f);

				this.animator.SetBool ("isPatrol", true);
				yield return new WaitForSeconds (this.wayPoint.delayTimeAfterArrived);
				this.animator.SetBool ("isPatrol", false);
			}
			else
			{
				// There is a 30% chance of a look-back at a waypoint with no pause. Sight is
				// switched off for 1.5 seconds inside an 8.5-second stop (2 + 1.5 + 5) before the
				// guard moves on.
				if (Random.Range (0, 100) < 30)
				{
					this.Stop ();
					this.animator.CrossFade ("LookBack", 0.1f);
					yield return new WaitForSeconds (2f);
					StopCoroutine ("CoroutinePatrolSight");
					yield return new WaitForSeconds (1.5f);
					StartCoroutine ("CoroutinePatrolSight");
					yield return new WaitForSeconds (5f);
				}
			}

			this.wayPoint = this.wayPoint.nextWayPoint;
			yield return null;
		}
	}

	/// <summary>
	/// Walks into the target zone if the guard is not already in it. If the player is in the same
	/// zone, it walks the zone's waypoint chain. It then switches off a lit light, heads back to
	/// the patrol waypoint, and resumes normal patrol once it has left the zone.
	/// </summary>
	private IEnumerator CoroutinePatrolClearingZone(ZoneTriggerBehaviour targetZone)
	{
		yield return null;
		
		if (this.zoneTrigger != targetZone)
		{
			Vector3 pos = Vector3.zero;
			if (targetZone.wayPoint != null)
			{
				pos = targetZone.wayPoint.transform.position;
			}
			else if (targetZone.lightController != null)
			{
				// The light-facing spot is offset in the light's local space, 1 unit down and 0.7
				// units forward.
				pos = targetZone.lightController.transform.position 
					+ targetZone.lightController.transform.TransformDirection (0f, -1f, 0.7f);
			}
			else
			{
				pos = targetZone.transform.position;
			}

			this.Move (pos, this.walkSpeed);
			
			// Relies on the base class updating zoneTrigger as the guard moves; the loop waits
			// until the guard has entered the target zone.
			while (this.zoneTrigger != targetZone)
			{
				yield return null;
			}
		}

		if (GameManager.instance.player.zoneTrigger == targetZone)
		{
			WayPointBehaviour zoneWayPoint = targetZone.wayPoint;

			// The walk follows nextWayPoint links and ends only when a link is null.
			while (zoneWayPoint != null)
			{
				this.Move (zoneWayPoint.transform.position, this.walkSpeed);
				
				while (!IsArrived (0.1f))
				{
					yield return null;
				}

				if (zoneWayPoint.delayTimeAfterArrived > Mathf.Epsilon)
				{
					yield return new WaitForSeconds (0.5f);
					
					this.animator.SetBool ("isPatrol", true);
					yield return new WaitForSeconds (zoneWayPoint.delayTimeAfterArrived);
					this.animator.SetBool ("isPatrol", false);
				}
				
				zoneWayPoint = zoneWayPoint.nextWayPoint;
				yield return null;
			}
		}
		
		if (targetZone.lightController != null && targetZone.lightController.isTurnOn)
		{
			Vector3 pos = targetZone.lightController.transform.position 
					+ targetZone.lightController.transform.TransformDirection (0f, -1f, 0.7f);
			this.Move (pos, this.walkSpeed);
			
			while (!IsArrived (0.01f))
			{
				yield return null;
			}
			
			targetZone.lightController.TurnOff ();
		}
		
		this.Move (this.wayPoint.transform.position, this.walkSpeed);

		while (this.zoneTrigger == targetZone)
		{
			yield return null;
		}
		
		this.wayPoint = this.wayPoint.nextWayPoint;
		StartCoroutine ("CoroutinePatrolNormal");
	}

	// 휘파람을 분다
	private IEnumerator CoroutinePatrolWhistling ()
	{
		// The first whistle comes after 20 seconds, then one every 30 seconds. The sound is tagged
		// with this.name + "_Whistle" so that the Patrol exit and OnDisabled can stop it.
		yield return new WaitForSeconds (20f);
		
		while (true)
		{
			Global.sound.Play (this.whistleSoundName, this.name + "_Whistle", this.headTransform != null ? this.headTransform.gameObject : this.gameObject);
			yield return new WaitForSeconds (30f);
		}
	}

	// 의심경계 searchingPoint 까지 이동
	private IEnumerator Searching ()
	{
		yield return null;

		// If the guard was interrupted mid look-back, it turns flat toward the player and returns
		// to Idle so the search starts facing the cause.
		if (this.animator.GetCurrentAnimatorStateInfo (0).IsName ("LookBack"))
		{
			this.Stop ();
			Vector3 dir = GameManager.instance.player.transform.position - this.transform.position;
			dir.y = 0f;
			this.transform.rotation = Quaternion.LookRotation (dir);
			this.animator.Play ("Idle");
		}

		StartCoroutine ("CoroutineSearchingSight");
		StartCoroutine ("CoroutineSearchingMove");
		StartCoroutine ("CoroutineSearchingLaugh");

		while (this.fsm.IsMaintainState())
		{
			if (this.targetVisibility == 1f)
			{
				// The chase begins on the first full sighting; the whistle plays once and not on
				// every frame.
				if (!this.isChasing)
				{
					Global.sound.Play ("whistle", string.Empty, this.transform.position);
					this.isChasing = true;
				}

				if ((GameManager.instance.player.transform.position - this.transform.position).sqrMagnitude < attackableDistance * attackableDistance)
				{
					StopCoroutine ("CoroutineSearchingSight");
					StopCoroutine ("CoroutineSearchingMove");
					StopCoroutine ("CoroutineSearchingLaugh");
					
					this.Stop ();
					this.fsm.TransitionState (State.Attack);
					break;
				}
			}
			yield return null;
		}

		StopCoroutine ("CoroutineSearchingSight");
		StopCoroutine ("CoroutineSearchingMove");
		StopCoroutine ("CoroutineSearchingLaugh");
	}

	/// <summary>
	/// Works like the patrol sight check until the chase starts. After that, the cones and range
	/// bands are skipped and only line of sight within the far distance counts.
	/// </summary>
	private IEnumerator CoroutineSearchingSight()
	{
		yield return null;
		
		while (true)
		{
			visible = false;
			
			lookPos = this.headTransform != null ? this.headTransform.position : transform.position + Vector3.up;
			lookDir = this.headTransform != null ? this.headTransform.up : this.transform.forward;
			lookDir.y = 0f;
			
			targetDir = GameManager.instance.player.transform.position 
				+ (GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing ? Vector3.up : Vector3.up * 0.4f) 
					- lookPos;
			distance = targetDir.sqrMagnitude;
			
			if (!this.isChasing)
			{
				if (distance < GameHelper.Pow2 (Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1]))
				{
					isClose = distance < GameHelper.Pow2 (Constants.securityGuardCloseDistance[(int)Global.playerInfo.difficulty-1]);
					isNear = distance < GameHelper.Pow2 (Constants.securityGuardNearDistance[(int)Global.playerInfo.difficulty-1]);

					if (isClose)
					{
						// 앉아 있는 상태일 때는 가까이 있으면 뒤에 보이도록...
						if (((GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing && GameManager.instance.player.isMoving) ||
							 Vector3.Angle (lookDir, targetDir) < nearSightAngle * 0.5f))
						{
							if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
					            hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
							{
								visible = true;
							}
						}
					}
					else
					{
						if (Vector3.Angle (lookDir, targetDir) < (isNear ? this.nearSightAngle : this.farSightAngle) * 0.5f)
						{
							if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
					            hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
							{
								visible = true;
							}
						}
					}
				}
			}
			else
			{
				if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
			        hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
				{
					visible = true;
				}
			}

			if (GameManager.instance.player.isDead)
			{
				visible = false;
			}
			
			this.targetVisibility = visible ? 1f : Mathf.Max (this.targetVisibility - Time.deltaTime * Constants.securityGuardVisibilityDropFactor[(int)Global.playerInfo.difficulty-1], 0f);
			
			if (this.targetVisibility > Mathf.Epsilon)
			{
				this.searchingPoint = GameManager.instance.player.transform.position;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Issues Move toward searchingPoint every frame. Because the sight loop keeps updating that
	/// point, the guard follows a moving player. After arriving it waits up to 8 seconds, and any
	/// visibility restarts the run.
	/// </summary>
	private IEnumerator CoroutineSearchingMove()
	{
		yield return null;
		
		while (true)
		{
			do
			{
				this.Move (this.searchingPoint, this.runSpeed);
				yield return null;
			} while (!IsArrived (0.1f));
			
			this.animator.SetBool ("isPatrol", true);
			
			Global.sound.Play ("securityguard_suspect", string.Empty, this.transform.position);
			
			float time = 0f;
			// The timer advances inside the condition, so the loop ends at 8 seconds or as soon as
			// any visibility returns.
			while ((time += Time.deltaTime) < 8f && this.targetVisibility < Mathf.Epsilon)
			{
				yield return null;
			}
			
			if (this.targetVisibility > Mathf.Epsilon)
			{
				continue;
			}

			// If the chase is lost outside any zone on the player's floor, there is a
			// difficulty-based percent chance of checking the nearest zone within 5 units. With a
			// factor of 40, Random.Range(0, 100) < 40 succeeds 40% of the time.
			if (this.isChasing && 
				this.zoneTrigger == null &&
				this.GetCurrentFloor() == GameManager.instance.player.GetCurrentFloor() &&
				Random.Range (0, 100) < Constants.securityGuardRandomZoneClearingFactor[(int)Global.playerInfo.difficulty-1])
			{
				WayPointBehaviour searchWayPoint = this.GetNearestWaypoint (this.transform.position, 5f, true, true);
				if (searchWayPoint != null)
				{
					// Calling with hasZoneTrigger set guarantees that this zone trigger and its
					// waypoint are non-null. Chasing is dropped so the next sighting whistles
					// again.
					this.searchingPoint = searchWayPoint.zoneTrigger.wayPoint.transform.position;
					this.isChasing = false;
					continue;
				}
			}
			
			this.animator.SetBool ("isPatrol", false);

			Global.sound.Play ("securityguard_missing", string.Empty, this.transform.position);
			// Otherwise the guard gives up, plays the missing sound and returns to Patrol, which
			// picks the nearest waypoint again.
			this.fsm.TransitionState (State.Patrol);
			break;
		}
	}
	
	private IEnumerator CoroutineSearchingLaugh()
	{
		yield return null;
		
		// The countdown runs only while the guard is chasing and moving. The first laugh comes
		// after 2 to 4 seconds of that, and later ones every 4 to 6 seconds.
		float time = 2f + Random.Range (0f, 2f);
		while (true)
		{
			if (this.isChasing && this.isMoving)
			{
				time -= Time.deltaTime;
			}
			
			if (time < 0f)
			{
				Global.sound.Play ("SFX_Char_Guard_Chase", this.name + "_Chase", this.gameObject);
				time = 4f + Random.Range (0f, 2f);
			}
			
			yield return null;
		}
	}

	private IEnumerator Attack ()
	{
		yield return null;
		
		// Attack always counts as a chase, so GetSafety reports DANGER and noises are ignored
		// while the guard moves.
		this.isChasing = true;
		
		StartCoroutine ("CoroutineAttackSight");
		
		Quaternion rot;
		while (this.fsm.IsMaintainState())
		{
			targetDir = GameManager.instance.player.transform.position - this.transform.position;
			targetDir.y = 0f;
			rot = Quaternion.LookRotation (targetDir);

			// The attack animation plays while the guard turns toward the direction sampled at its
			// start, lerping at 10 times deltaTime. Afterwards the guard keeps attacking only if
			// the player is fully visible and within attackableDistance; otherwise it returns to
			// Searching.
			this.animator.Play (this.attackStateName);
			
			while (this.animator.GetCurrentAnimatorStateInfo(0).IsName (this.attackStateName))
			{
				this.transform.rotation = Quaternion.Lerp (this.transform.rotation, rot, Time.deltaTime * 10f);
				yield return null;
			}
			
			if (this.targetVisibility < 1f || (GameManager.instance.player.transform.position - this.transform.position).sqrMagnitude > this.attackableDistance * this.attackableDistance)
			{
				StopCoroutine ("CoroutineAttackSight");
				this.fsm.TransitionState (State.Searching);
				break;
			}
			
			yield return null;
		}
		
		StopCoroutine ("CoroutineAttackSight");
	}
	
	/// <summary>
	/// During an attack sight ignores cones and ranges: line of sight within the far distance is
	/// the only test.
	/// </summary>
	private IEnumerator CoroutineAttackSight()
	{
		yield return null;
		
		while (true)
		{
			visible = false;

			lookPos = this.headTransform != null ? this.headTransform.position : transform.position + Vector3.up;
			
			targetDir = GameManager.instance.player.transform.position 
				+ (GameManager.instance.player.standingState == PlayerBehaviour.StandingState.Standing ? Vector3.up : Vector3.up * 0.4f) 
					- lookPos;
			distance = targetDir.sqrMagnitude;

			if (Physics.SphereCast (lookPos, 0.1f, targetDir, out hitInfo, Constants.securityGuardFarDistance[(int)Global.playerInfo.difficulty-1], layerMask) &&
	            hitInfo.collider.gameObject == GameManager.instance.player.gameObject)
			{
				visible = true;
			}
			
			if (GameManager.instance.player.isDead)
			{
				visible = false;
			}
			
			this.targetVisibility = visible ? 1f : Mathf.Max (this.targetVisibility - Time.deltaTime * Constants.securityGuardVisibilityDropFactor[(int)Global.playerInfo.difficulty-1], 0f);
			
			if (this.targetVisibility > Mathf.Epsilon)
			{
				this.searchingPoint = GameManager.instance.player.transform.position;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// One builder is shared by all guards and cleared at the start of each call, so names are
	/// built without new strings for the parts.
	/// </summary>
	private static StringBuilder footstepName = new StringBuilder ();
	/// <summary>
	/// Builds "SFX_Footstep_" + surface + boots. A zone material takes priority over the map
	/// default. For example, running in a Carpet zone plays "SFX_Footstep_Carpet_M_Boots_R".
	/// </summary>
	public override void OnPlaySound (string sndName)
	{
		if (sndName == "footstep")
		{
			footstepName.Length = 0;
			footstepName.Append ("SFX_Footstep_");

			if (this.zoneTrigger != null && this.zoneTrigger.zoneMaterial != ZoneTriggerBehaviour.ZoneMaterial.None)
			{
				switch (this.zoneTrigger.zoneMaterial)
				{
				case ZoneTriggerBehaviour.ZoneMaterial.Wood: footstepName.Append ("Wood_"); break;
				case ZoneTriggerBehaviour.ZoneMaterial.Stone: footstepName.Append ("Stone_"); break;
				case ZoneTriggerBehaviour.ZoneMaterial.Tiled: footstepName.Append ("Tiled_"); break;
				case ZoneTriggerBehaviour.ZoneMaterial.Carpet: footstepName.Append ("Carpet_"); break;
				case ZoneTriggerBehaviour.ZoneMaterial.Vent: footstepName.Append ("Vent_"); break;
				default: footstepName.Append ("Stone_"); break;
				}
			}
			else
			{
				switch (Global.playerInfo.mapID)
				{
				case MapType.MainBuilding1:
				case MapType.MainBuilding2: footstepName.Append ("Wood_"); break;
				case MapType.NewBuilding: footstepName.Append ("Tiled_"); break;
				case MapType.Hall: footstepName.Append ("Carpet_"); break;
				case MapType.Maze: footstepName.Append ("Tiled_"); break;
				default: footstepName.Append ("Stone_"); break;
				}
			}

			footstepName.Append (this.isRun ? "M_Boots_R" : "M_Boots_W");
			Global.sound.Play (footstepName.ToString (), string.Empty, this.transform.position);
		}
		else
		{
			base.OnPlaySound (sndName);
		}
	}

	/// <summary>
	/// Saves a single byte holding whether the AI is enabled; in C#, sizeof(bool) is 1, and
	/// BitConverter.GetBytes on a bool returns one byte.
	/// </summary>
	private void Save (LevelInfoArgs args)
	{
		int len = sizeof (bool);
		args.data = new byte[len];

		int pos = 0;
		bool isEnabledAI = this.IsEnabledAI ();
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (isEnabledAI), 0, args.data, pos, sizeof (bool));
		++pos;
		
		args.proceed = true;
	}

	/// <summary>
	/// Data of any other length is ignored and proceed is left unset. A saved true restarts Patrol,
	/// and a saved false leaves the current state as it is.
	/// </summary>
	private void Load (LevelInfoArgs args)
	{
		int len = sizeof (bool);
		if (args.data.Length != len)
		{
			return;
		}

		int pos = 0;
		bool isEnabledAI = System.BitConverter.ToBoolean (args.data, pos);
		++pos;

		if (isEnabledAI)
		{
			this.fsm.TransitionState (State.Patrol);
		}

		args.proceed = true;
	}
}
