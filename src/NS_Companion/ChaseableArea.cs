/*
 * Serializable data for one triangle a companion may chase into, given by its three corner points.
 */
using UnityEngine;

namespace NS_Companion
{
	[System.Serializable]
    public class ChaseableArea
	{
		public Vector3 vtTryPoint0 = Vector3.zero;
		public Vector3 vtTryPoint1 = Vector3.zero;
		public Vector3 vtTryPoint2 = Vector3.zero;

		/// <summary>
		/// The corners are compared exactly, component by component.
		/// </summary>
		public bool Equals( ChaseableArea kArea )
		{
			if( vtTryPoint0.Equals( kArea.vtTryPoint0 ) == false )
			{
				return false;
			}
			if( vtTryPoint1.Equals( kArea.vtTryPoint1 ) == false )
			{
				return false;
			}
			if( vtTryPoint2.Equals( kArea.vtTryPoint2 ) == false )
			{
				return false;
			}
			
			return true;
		}
	}
}
