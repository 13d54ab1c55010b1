using UnityEngine;
using System.Collections.Generic;

public class CinemaObjectManager : MonoBehaviour 
{
	public List<GameObject> _lst_object = null;


	/// <summary>
	/// Cinemas the object play.
	/// Object는 EventTrigger로 되어 있다.
	/// </summary>
	/// <param name="index">Index.</param>
	public void PlayCinemaObject( int index )
	{
		// An index out of range is ignored. The list must still be assigned, since it starts as
		// null.
		if( index < 0 || index >= _lst_object.Count )
		{
			return;
		}

		EventTrigger target = _lst_object[index].GetComponent<EventTrigger>();

		// An object with no EventTrigger is skipped without doing anything.
		if( target )
		{
			target.Trigger();
		}
	}
}
