/*
 * Animator state behaviour for an attack. Entering the state cancels any direction restore and
 * schedules one attack event 2 seconds later. Every frame the companion turns toward the player,
 * and when the event is due, a player within range takes 30 damage and a hit sound plays. Leaving
 * the state restores the facing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SM_Attack : StateMachineBehaviour
{
	private const float EVENT_ATTACK =2;
	
	class ActionStateEvent
	{
		public enum EventType
		{
			ET_ATTACK,
		}
		
		public ActionStateEvent()
		{
		}
		
		public ActionStateEvent( EventType eType, float fTime )
		{
			m_eType = eType;
			m_EventTime = fTime;
		}

		public EventType m_eType;
		public float m_EventTime;
	}
	
	private float m_StateEnterTime;
	private List<ActionStateEvent> m_EventList = new List<ActionStateEvent>();
	

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		m_StateEnterTime = Time.time;

		m_EventList.Clear();
		m_EventList.Add( new ActionStateEvent( ActionStateEvent.EventType.ET_ATTACK, EVENT_ATTACK ));
		
		animator.SendMessageUpwards("CancelRestoreDirection", SendMessageOptions.DontRequireReceiver);
	}

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SendMessageUpwards("LookPlayer");
		
		for( int i = 0; i < m_EventList.Count; i++ )
		{
			ActionStateEvent kEvent = m_EventList[i];

			// Each event fires once per entry: due events are removed, and i is stepped back so
			// the next event is not skipped.
			if( Time.time - m_StateEnterTime > kEvent.m_EventTime )
			{
				ActionStateEvent.EventType eType = kEvent.m_eType;
				switch( eType )
				{
					case ActionStateEvent.EventType.ET_ATTACK:
					{
						// The range is 1.1 units, compared squared; a player farther away takes no
						// damage, but the event is still used up.
						if (( GameManager.instance.player.transform.position - animator.transform.position ).sqrMagnitude < 1.1f * 1.1f)
						{
							Global.sound.Play( "SFX_Char_Hit", string.Empty );
							GameManager.instance.player.TakeDamage( 30.0f, Vector3.zero );
						}
					}
						break;
				}
				
				m_EventList.RemoveAt(i);
				i--;
			}
		}
	}

	// OnStateExit is called when transitioning away from this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.SendMessageUpwards("RestoreDirection", SendMessageOptions.DontRequireReceiver);
	}
}
