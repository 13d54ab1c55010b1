/*
 * Plays the Animation clip named by an incoming event message's string parameter on this object's
 * Animation component.
 */
using UnityEngine;

public class CinemaObjectAnimation : MonoBehaviour
{	
	private Animation _animation;

	#region Unity Event Functions
	// Use this for initialization
	void Start ()
	{
		_animation = GetComponent<Animation>();
	}
	#endregion
	
	#region Event Functions
	public void Start_Cinema_Animation( EventTriggerMessage message )
	{
		_animation.Play( message.strParam );
	}
	#endregion
}
