using UnityEngine;
using System.Collections.Generic;

namespace NS_Companion
{
	/// <summary>
	/// Data asset of one companion, loaded by Companion.AddCompanion from
	/// Resources "Datas/Companion/" + its name.
	/// </summary>
	public class CompanionData : ScriptableObject
	{
		public CompanionType m_CompanionType = CompanionType.CT_WAIT;
		
		// World positions walked in order by CompanionMove.
		public List<Vector3> m_Waypoints = new List<Vector3>();
		
		// Speed given to AICharacterBehaviour.Move: 0 walks, Infinity runs.
		public float m_MoveSpeed = 0.0f;
		
		// Triangles where CompanionChase follows the player.
		public List<ChaseableArea> m_ChaseableArea = new List<ChaseableArea>();
		
		public List<ReactionData> m_Reactions = new List<ReactionData>();
	}
}
