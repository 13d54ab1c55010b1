/*
 * Remembers the companion's facing at Init and, when asked, turns it back at MAX_ROTATION_SPEED
 * degrees per second until it is within 1 degree.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompanionWait : Companion
{
	private Vector3 m_StartDirection = Vector3.forward;

	public override void Init(NS_Companion.CompanionData kData, bool bPause)
	{
		base.Init(kData, bPause);
		
		m_StartDirection = this.transform.forward;
	}
	
	public void RestoreDirection()
	{
		// The coroutine is started by name so that StopCoroutine with the same name can cancel it.
		StartCoroutine( "CoRestoreDirection");
	}
	
	public void CancelRestoreDirection()
	{
		StopCoroutine( "CoRestoreDirection" );
	}
	
	IEnumerator CoRestoreDirection()
	{
		while( Vector3.Angle( this.transform.forward, m_StartDirection ) > 1.0f )
		{
			Vector3 vtNewDir = Vector3.RotateTowards( this.transform.forward, m_StartDirection, Time.deltaTime * MAX_ROTATION_SPEED * Mathf.Deg2Rad, float.PositiveInfinity );
			this.transform.rotation = Quaternion.LookRotation( vtNewDir, Vector3.up );
			yield return null;
		}
	}
}
