/*
 * While in the stop state, fires one of three idle triggers at random every 5 seconds, timed from
 * entry or from the last trigger.
 */
using UnityEngine;

public class SM_Stop : StateMachineBehaviour
{
	private const float SUDDEN_IDLE_ACTION_COOLTIME = 5.0f;
	
	private static readonly int ANI_PARAM_IDLE_0		= Animator.StringToHash( "Idle0" );
	private static readonly int	ANI_PARAM_IDLE_1		= Animator.StringToHash( "Idle1" );
	private static readonly int	ANI_PARAM_IDLE_2		= Animator.StringToHash( "Idle2" );
	
	private float m_fSuddenIdlePlayTime;
	
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		m_fSuddenIdlePlayTime = Time.time;
	}
	
	override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( Time.time - m_fSuddenIdlePlayTime > SUDDEN_IDLE_ACTION_COOLTIME )
		{
			// The integer Range excludes its maximum, so it picks 0, 1 or 2 with equal chance.
			switch( Random.Range(0, 3) )
			{
				case 0:
					animator.SetTrigger( ANI_PARAM_IDLE_0 );
					break;
				case 1:
					animator.SetTrigger( ANI_PARAM_IDLE_1 );
					break;
				case 2:
					animator.SetTrigger( ANI_PARAM_IDLE_2 );
					break;
			}
			// Restarting the timer here keeps triggers 5 seconds apart.
			m_fSuddenIdlePlayTime = Time.time;
		}
	}
}
