/*
 * While a reaction animation plays, keeps the companion turned to the player. It cancels any
 * return to the start facing on entry and restarts that return on exit.
 */
using UnityEngine;

public class SM_Reaction : StateMachineBehaviour
{
	override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.SendMessageUpwards("LookPlayer");
	}
	
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.SendMessageUpwards("CancelRestoreDirection", SendMessageOptions.DontRequireReceiver);
	}
	
	override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.SendMessageUpwards("RestoreDirection", SendMessageOptions.DontRequireReceiver);
	}
	
}
