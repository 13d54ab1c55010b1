/*
 * Walks a companion through its waypoints, pausing at each one until the player is within 2 units,
 * then waits at the last one for the player. Update dispatches on m_eMoveState. The eMoveState
 * setter carries the side effects, so state changes go through it: any change clears MovePause,
 * entering MS_ARRIVAL starts a once-per-second reaction coroutine, and entering MS_FINISH stops
 * it. Each waypoint is removed from the front as it becomes the move target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompanionMove : Companion
{
	private const float MAX_DISTANCE_FOR_MOVE_NEXT	= 2.0f;
	
	private enum MoveState
	{
		MS_NONE,
		
		MS_MOVING,
		MS_WAITING,
		
		MS_ARRIVAL,
		
		MS_FINISH,
	}

	private MoveState eMoveState
	{
		get
		{
			return m_eMoveState;
		}
		set
		{
			if( m_eMoveState != value )
			{
				MovePause = false;
				switch( value )
				{
					case MoveState.MS_ARRIVAL:
						m_ArrivalCoroutine = StartCoroutine( this.CoArrivalReaction() );
						break;
					case MoveState.MS_FINISH:
						if( m_ArrivalCoroutine != null )
						{
							StopCoroutine( m_ArrivalCoroutine );
							m_ArrivalCoroutine = null;
						}
						break;
				}
			}
			
			m_eMoveState = value;
		}
	}

	private MoveState m_eMoveState;
	private List<Vector3> m_WayPoint;
	private Coroutine m_ArrivalCoroutine;

	public override void Init(NS_Companion.CompanionData kData, bool bPause)
	{
		base.Init(kData, bPause);

		// Copying the list means removing reached waypoints leaves the data's own list untouched.
		m_WayPoint = new List<Vector3>(kData.m_Waypoints);

		if (CompanionActor == null || NavAgent == null)
		{
			Destroy(this);
		}
	}

	private void MoveNextTarget()
	{
		// With an empty list nothing happens and the state is unchanged, so MS_NONE keeps retrying
		// every frame.
		if( m_WayPoint.Count > 0 )
		{
			CompanionActor.Move( m_WayPoint[0], m_kData.m_MoveSpeed );
			m_WayPoint.RemoveAt(0);
			eMoveState = MoveState.MS_MOVING;
		}
	}
	
	protected override void Update()
	{
        base.Update();

		switch( m_eMoveState )
		{
			case MoveState.MS_NONE:
				MoveNextTarget();
				break;
			
			case MoveState.MS_MOVING:
				UpdateMovingState();
				break;
			
			case MoveState.MS_WAITING:
				UpdateWaitingState();
				break;
			
			case MoveState.MS_ARRIVAL:
				UpdateArrivalState();
				break;
	
			case MoveState.MS_FINISH:
				UpdateFinishState();
				break;
		}
	}

	void UpdateMovingState()
	{
		// Done when the agent is off, within stopping distance, or within five times it once the
		// player is close. e.g. a stopping distance of 0.5 stops at 0.5, or at 2.5 when the player
		// is near. The actor counts no distance until its path to the new waypoint is in place.
		if( NavAgent.enabled == false ||
			CompanionActor.IsArrived( NavAgent.stoppingDistance ) ||
			(CompanionActor.IsArrived( NavAgent.stoppingDistance * 5 ) && !NeedWaitPlayer()) )
		{
			// If waypoints remain, the companion pauses for the player; if none remain, this is
			// the final arrival.
			if( m_WayPoint.Count > 0 )
			{
				eMoveState = MoveState.MS_WAITING;
			}
			else
			{
				eMoveState = MoveState.MS_ARRIVAL;
			}
		}
        else
        {
            OnActorMove();
        }
	}

	private bool IsPassedWayPoint(Vector3 kPlayerPos, Vector3 vtWayPoint)
	{
		// A player 1.5 units straight above has a distance of 1.5, under 2, but this height check
		// still rejects them.
		if (Mathf.Abs(kPlayerPos.y - vtWayPoint.y) > 1.0f)
		{
			return false;
		}
		if ((kPlayerPos - vtWayPoint).magnitude > MAX_DISTANCE_FOR_MOVE_NEXT)
		{
			return false;
		}

		return true;
	}

	private bool NeedWaitPlayer()
	{
		Vector3 kPlayerPos = GameManager.instance.player.transform.position;
		// This tests the player against the companion's own position, not against a waypoint.
		if (IsPassedWayPoint(kPlayerPos, this.transform.position))
		{
			return false;
		}
		
		return true;
	}
	
	void UpdateWaitingState()
	{
		if( NeedWaitPlayer() == true )
		{
			LookPlayer();
		}
		else
		{
			MoveNextTarget();
		}
	}
	
	void UpdateArrivalState()
	{
		float fDistance = ( GameManager.instance.player.transform.position - this.transform.position ).magnitude;

		if (fDistance < MAX_DISTANCE_FOR_MOVE_NEXT)
		{
			eMoveState = MoveState.MS_FINISH;
		}
		else
		{
            LookPlayer();
        }
	}
	
	void UpdateFinishState()
	{
		// nothing to do
	}

	IEnumerator CoArrivalReaction()
	{
		float fArrivalTime = Time.time;
		while(true)
		{
			// The elapsed times passed are 0, then 1, 2 and so on, until MS_FINISH stops the
			// coroutine.
			ArrivalReaction(Time.time - fArrivalTime);
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	void ArrivalReaction(float fTime)
	{
		// Only the first matching arrival reaction fires per tick, and it is removed only when
		// ActiveReaction succeeds, so a failed one is retried a second later.
		NS_Companion.ReactionData kReaction = m_Reactions.Find(x=>x.m_ConditionType == NS_Companion.ReactionConditionType.RC_ARRIVAL && x.m_fElapseTime < fTime);
		if( kReaction != null )
		{
			if (ActiveReaction(kReaction))
			{
				m_Reactions.Remove(kReaction);
			}
		}
	}

    public override int GetRemainWaypoint()
    {
        if (m_WayPoint == null)
        {
            return 0;
        }
        else
        {
            return m_WayPoint.Count;
        }
    }
    public override void SetRemainWaypoint(int iCnt)
    {
        // This keeps the last iCnt+1 waypoints: 5 waypoints with iCnt 2 leaves 3, and iCnt -1 or
        // below clears them all. Init must have created the list first.
        while (m_WayPoint.Count > Mathf.Max(0, (iCnt + 1)))
        {
            m_WayPoint.RemoveAt(0);
        }
        if (m_WayPoint.Count > 0 && NavAgent.enabled)
        {
            NavAgent.SetDestination(m_WayPoint[0]);
        }
    }
}
