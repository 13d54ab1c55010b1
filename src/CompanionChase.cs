/*
 * Makes a companion follow the player, but only to spots inside triangles loaded from its data.
 * Update stores the player's position in m_MoveTarget whenever the player stands in any triangle,
 * and ChasePlayer, repeated every half second, sends the actor there. When the player leaves every
 * triangle, the target keeps the last inside position, so the companion stops there. UpdatePush
 * slides the companion off the player when their controllers overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompanionChase : Companion
{
	private const float PATH_RESUME_DISTANCE = 1.0f;
	private const float RUN_DISTANCE = 3.0f;
	private bool m_bReady = false;
	
	private Vector3 m_MoveTarget;

    private CharacterController m_kPlayerController;
    private CharacterController m_kCompanionController;

    private List<ChaseableTriangle> m_ChaseableArea = new List<ChaseableTriangle>();

	public override void Init(NS_Companion.CompanionData kData, bool bPause)
	{
		base.Init(kData, bPause);

        foreach (NS_Companion.ChaseableArea area in kData.m_ChaseableArea)
        {
            m_ChaseableArea.Add(new ChaseableTriangle(area));
        }

        InvokeRepeating("ChasePlayer", 0.1f, 0.5f);
	}
	
	protected override void Update()
	{
        base.Update();

        Vector3 vtPlayerPos = GameManager.instance.player.transform.position;
        if (IsMovableArea(vtPlayerPos))
        {
            // m_bReady is set only here and never cleared, so chasing starts the first time the
            // player enters an area.
            m_bReady = true;
            m_MoveTarget = vtPlayerPos;
        }

        if (NavAgent.velocity.magnitude < 0.1f)
        {
            LookPlayer();
        }

        OnActorMove();
        UpdatePush();
	}

	void ChasePlayer()
	{
		if( m_bReady && IsMovableAniState() && !MovePause )
		{
			float fDistance = (m_MoveTarget - this.transform.position).magnitude;
			CompanionActor.Move( m_MoveTarget, MoveSpeed(fDistance) );
			
			// BlockMove is cleared only when the companion is more than 1 unit from the target.
			if( fDistance > PATH_RESUME_DISTANCE )
			{
				BlockMove = false;
			}
		}
	}
	
	/// <summary>
	/// For example, 4 units away gives 2 and 2.5 units gives 0; the result is passed to
	/// CompanionActor.Move.
	/// </summary>
	private float MoveSpeed( float fDistance )
	{
		if( fDistance > RUN_DISTANCE )
		{
			return 2;
		}
		return 0;
	}

    private bool IsMovableArea(Vector3 vtPos)
    {
        for (int i = 0; i < m_ChaseableArea.Count; ++i)
        {
            if (m_ChaseableArea[i].IsMovablePosition(vtPos))
                return true;
        }

        return false;
    }
	
    private CharacterController PlayerController
    {
        get
        {
            if (m_kPlayerController == null)
            {
                m_kPlayerController = GameManager.instance.player.GetComponent<CharacterController>();
            }
            return m_kPlayerController;
        }
    }
    private CharacterController CompanionController
    {
        get
        {
            if (m_kCompanionController == null)
            {
                m_kCompanionController = GetComponent<CharacterController>();
            }
            return m_kCompanionController;
        }
    }

    private void UpdatePush()
    { 
        Vector3 vtPPos = CompanionController.transform.position - PlayerController.transform.position;
        // This adds a 20% margin beyond touching: radii 0.5 and 0.3 give 0.96.
        float fMinDis = (PlayerController.radius + CompanionController.radius) * 1.2f;
        
        if (vtPPos.magnitude < fMinDis )
        {
            Vector3 vtMove = vtPPos.normalized;
            // The push covers the shortfall but never more than deltaTime units per frame; at 60
            // fps a 0.16 shortfall moves only about 0.016.
            float fMag = Mathf.Min(fMinDis - vtPPos.magnitude, Time.deltaTime);
            vtMove *= fMag;

            NavMeshHit hit;
            // The companion moves only if a NavMesh point lies within fMag of the pushed spot.
            if (NavMesh.SamplePosition(this.transform.position + vtMove, out hit, fMag, NavMesh.AllAreas))
                CompanionController.Move(hit.position - this.transform.position);
        }
    }

    private class ChaseableTriangle
    {
        private Plane kPlane;
        private Vector3[] vtPos = new Vector3[3];
        private Vector3[] vtEdge = new Vector3[3];

        public ChaseableTriangle()
        { }

        public ChaseableTriangle(NS_Companion.ChaseableArea kArea)
        {
            vtPos[0] = kArea.vtTryPoint0;
            vtPos[1] = kArea.vtTryPoint1;
            vtPos[2] = kArea.vtTryPoint2;

            vtEdge[0] = vtPos[1] - vtPos[0];
            vtEdge[1] = vtPos[2] - vtPos[1];
            vtEdge[2] = vtPos[0] - vtPos[2];

            kPlane = new Plane(vtPos[0], vtPos[1], vtPos[2]);
        }

        public bool IsMovablePosition(Vector3 vtTarget)
        {
            // The ray is cast down from 1 unit above the target, so a hit under 1.5 means the
            // plane lies between 1 unit above and 0.5 below it.
            Ray ray = new Ray(vtTarget + Vector3.up, Vector3.down);

            float fDistance;
            if (kPlane.Raycast(ray, out fDistance) && fDistance < 1.5f)
            {
                Vector3 hitPoint = ray.GetPoint(fDistance);
                // The point is inside, edges included, when it lies on the normal's side of all
                // three edges; the normal shares the edges' winding.
                if (Vector3.Dot(Vector3.Cross(vtEdge[0], hitPoint - vtPos[0]), kPlane.normal) >= 0 &&
                    Vector3.Dot(Vector3.Cross(vtEdge[1], hitPoint - vtPos[1]), kPlane.normal) >= 0 &&
                    Vector3.Dot(Vector3.Cross(vtEdge[2], hitPoint - vtPos[2]), kPlane.normal) >= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
