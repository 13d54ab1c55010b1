/*
 * Holds companion settings on a scene object and waits until the GameManager exists and loading is
 * complete. It then adds the companion, applies the stored waypoint and reaction counts, and
 * destroys itself so this runs once.
 */
using UnityEngine;

public class CompanyReserved : MonoBehaviour
{
	public string		dataName;
	public bool			paused;
	public int			waypoints;
	public int			touchReactions;
	public int			crawlingTouchReactions;
	public int			arrivalReactions;
	public int			closeReactions;
	public int			triggerReactions;

	void Update()
	{
		if( GameManager.instance != null && GameManager.isLoadingComplete == true )
		{
			Companion kComp = Companion.AddCompanion( gameObject, dataName, paused );
			if (kComp != null)
			{
				kComp.SetRemainWaypoint(waypoints);
				kComp.SetRemainReaction(touchReactions, crawlingTouchReactions, arrivalReactions, closeReactions, triggerReactions);
			}
			
			Destroy( this );
		}
	}
	
}
