using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the companion behaviours that AddCompanion puts on an NPC root. It plays the data's
/// reactions, turns toward the player, and holds the actor's walk while paused, blocked by the
/// player or reacting.
/// </summary>
public class Companion : MonoBehaviour
{
	private const string DATA_PATH = "Datas/Companion/";
	
	// Fixed width of the data name in a save, UTF-8 padded with zeros.
	private const int SAVE_NAME_SIZE = 64;
	
	// The player coming within this distance plays a close reaction.
	private const float CLOSE_REACTION_DISTANCE = 2.0f;
	
	// The player within this distance and inside this cone ahead blocks the way.
	private const float BLOCK_DISTANCE = 1.0f;
	private const float BLOCK_ANGLE = 120.0f;
	
	private const float REACTION_FADE_TIME = 0.2f;
	
	// Degrees per second for every turn of a companion.
	protected const float MAX_ROTATION_SPEED = 180.0f;
	
	// Full path hashes of the idle actions that SM_Stop triggers, which still count as idle.
	private static readonly HashSet<int> s_IdleStateHashes = new HashSet<int>
	{
		Animator.StringToHash( "Base Layer.Idle0" ),
		Animator.StringToHash( "Base Layer.Idle1" ),
		Animator.StringToHash( "Base Layer.Idle2" ),
	};
	
	protected NS_Companion.CompanionData m_kData;
	protected List<NS_Companion.ReactionData> m_Reactions = new List<NS_Companion.ReactionData>();
	
	protected AICharacterBehaviour CompanionActor { get; private set; }
	protected NavMeshAgent NavAgent { get; private set; }
	
	// Set by PauseCompanion or Init; the actor is held while it is set.
	protected bool MovePause { get; set; }
	
	// Set while the player stands close ahead; the actor is held while it is set.
	protected bool BlockMove { get; set; }
	
	private string m_DataName = string.Empty;
	private bool m_bActorHeld = false;
	private bool m_bPlayerClose = false;
	private bool m_bRemoved = false;
	
	/// <summary>
	/// Loads the named data, replaces any companion on the target with the kind the data names and
	/// returns it. Null for an unknown name or a target that is no walking NPC.
	/// </summary>
	public static Companion AddCompanion( GameObject kTarget, string dataName, bool bPause )
	{
		if( kTarget == null || string.IsNullOrEmpty( dataName ) )
		{
			return null;
		}
		
		NS_Companion.CompanionData kData = Resources.Load( DATA_PATH + dataName, typeof(NS_Companion.CompanionData) ) as NS_Companion.CompanionData;
		if( kData == null )
		{
			Debug.LogWarning( "[companion] no data at " + DATA_PATH + dataName );
			return null;
		}
		
		if( kTarget.GetComponent<AICharacterBehaviour>() == null || kTarget.GetComponent<NavMeshAgent>() == null )
		{
			Debug.LogWarning( "[companion] " + kTarget.name + " has no AICharacterBehaviour or NavMeshAgent" );
			return null;
		}
		
		RemoveCompanion( kTarget );
		
		Companion kComp = null;
		switch( kData.m_CompanionType )
		{
			case NS_Companion.CompanionType.CT_WAIT:
				kComp = kTarget.AddComponent<CompanionWait>();
				break;
			case NS_Companion.CompanionType.CT_MOVE:
				kComp = kTarget.AddComponent<CompanionMove>();
				break;
			case NS_Companion.CompanionType.CT_CHASE:
				kComp = kTarget.AddComponent<CompanionChase>();
				break;
		}
		
		if( kComp == null )
		{
			return null;
		}
		
		kComp.m_DataName = dataName;
		kComp.Init( kData, bPause );
		
		return kComp;
	}
	
	/// <summary>
	/// Stops the actor and destroys the companion, with its invokes and coroutines.
	/// </summary>
	public static void RemoveCompanion( GameObject kTarget )
	{
		Companion kComp = GetCompanion( kTarget );
		if( kComp == null )
		{
			return;
		}
		
		// Marked first, since Destroy takes effect only at the end of the frame.
		kComp.m_bRemoved = true;
		kComp.CancelInvoke();
		kComp.StopAllCoroutines();
		if( kComp.CompanionActor != null )
		{
			kComp.CompanionActor.Stop();
		}
		kComp.enabled = false;
		Destroy( kComp );
	}
	
	public static void PauseCompanion( GameObject kTarget, bool bPause )
	{
		Companion kComp = GetCompanion( kTarget );
		if( kComp == null )
		{
			return;
		}
		
		kComp.MovePause = bPause;
		kComp.UpdateActorHold();
	}
	
	/// <summary>
	/// Bytes of the companion block in an NPC save, the same whether or not a companion exists:
	/// exists and paused flags, the data name, the remaining waypoints and the remaining touch,
	/// crawling touch, arrival, close and trigger reactions.
	/// </summary>
	public static int GetSaveDataSize()
	{
		return sizeof(bool) * 2 + SAVE_NAME_SIZE + sizeof(int) * 6;
	}
	
	/// <summary>
	/// Writes the block at index and moves index past it. Without a companion the block is zeros.
	/// </summary>
	public static void SaveCompanionData( GameObject kTarget, ref byte[] data, ref int index )
	{
		int iEnd = index + GetSaveDataSize();
		Companion kComp = GetCompanion( kTarget );
		
		System.Array.Clear( data, index, GetSaveDataSize() );
		
		if( kComp != null )
		{
			WriteBool( true, data, ref index );
			WriteBool( kComp.MovePause, data, ref index );
			
			byte[] name = System.Text.Encoding.UTF8.GetBytes( kComp.m_DataName );
			if( name.Length > SAVE_NAME_SIZE )
			{
				Debug.LogWarning( "[companion] data name cut in save: " + kComp.m_DataName );
			}
			System.Buffer.BlockCopy( name, 0, data, index, Mathf.Min( name.Length, SAVE_NAME_SIZE ) );
			index += SAVE_NAME_SIZE;
			
			WriteInt( kComp.GetRemainWaypoint(), data, ref index );
			WriteInt( kComp.CountReaction( NS_Companion.ReactionConditionType.RC_TOUCH ), data, ref index );
			WriteInt( kComp.CountReaction( NS_Companion.ReactionConditionType.RC_CRAWLING_TOUCH ), data, ref index );
			WriteInt( kComp.CountReaction( NS_Companion.ReactionConditionType.RC_ARRIVAL ), data, ref index );
			WriteInt( kComp.CountReaction( NS_Companion.ReactionConditionType.RC_CLOSE ), data, ref index );
			WriteInt( kComp.CountReaction( NS_Companion.ReactionConditionType.RC_TRIGGER ), data, ref index );
		}
		
		index = iEnd;
	}
	
	/// <summary>
	/// Reads the block at index and moves index past it. A saved companion is handed to a
	/// CompanyReserved, which adds it once loading completes; otherwise any companion is removed.
	/// </summary>
	public static void LoadCompanionData( GameObject kTarget, ref byte[] data, ref int index )
	{
		int iEnd = index + GetSaveDataSize();
		
		bool bExist = System.BitConverter.ToBoolean( data, index );
		index += sizeof(bool);
		bool bPause = System.BitConverter.ToBoolean( data, index );
		index += sizeof(bool);
		
		int iNameLength = System.Array.IndexOf( data, (byte)0, index, SAVE_NAME_SIZE ) - index;
		if( iNameLength < 0 )
		{
			iNameLength = SAVE_NAME_SIZE;
		}
		string dataName = System.Text.Encoding.UTF8.GetString( data, index, iNameLength );
		index += SAVE_NAME_SIZE;
		
		int iWaypoints = ReadInt( data, ref index );
		int iTouch = ReadInt( data, ref index );
		int iCrawlingTouch = ReadInt( data, ref index );
		int iArrival = ReadInt( data, ref index );
		int iClose = ReadInt( data, ref index );
		int iTrigger = ReadInt( data, ref index );
		
		index = iEnd;
		
		CompanyReserved kReserved = kTarget.GetComponent<CompanyReserved>();
		if( bExist == false )
		{
			RemoveCompanion( kTarget );
			if( kReserved != null )
			{
				Destroy( kReserved );
			}
			return;
		}
		
		if( kReserved == null )
		{
			kReserved = kTarget.AddComponent<CompanyReserved>();
		}
		kReserved.dataName = dataName;
		kReserved.paused = bPause;
		kReserved.waypoints = iWaypoints;
		kReserved.touchReactions = iTouch;
		kReserved.crawlingTouchReactions = iCrawlingTouch;
		kReserved.arrivalReactions = iArrival;
		kReserved.closeReactions = iClose;
		kReserved.triggerReactions = iTrigger;
	}
	
	/// <summary>
	/// True for the idle actions that CharacterBehaviour.IsIdleState does not know by short name.
	/// </summary>
	public static bool IsIdleState( int fullPathHash )
	{
		return s_IdleStateHashes.Contains( fullPathHash );
	}
	
	public virtual void Init( NS_Companion.CompanionData kData, bool bPause )
	{
		m_kData = kData;
		// Copied, because played reactions are removed.
		m_Reactions = new List<NS_Companion.ReactionData>( kData.m_Reactions );
		
		CompanionActor = GetComponent<AICharacterBehaviour>();
		NavAgent = GetComponent<NavMeshAgent>();
		
		MovePause = bPause;
		BlockMove = false;
		
		// Only an approach counts, so a player who is already close plays no close reaction.
		m_bPlayerClose = IsPlayerClose();
	}
	
	protected virtual void Update()
	{
		// One close reaction per approach, retried each frame until it can play.
		if( IsPlayerClose() == false )
		{
			m_bPlayerClose = false;
		}
		else if( m_bPlayerClose == false )
		{
			m_bPlayerClose = PlayReaction( NS_Companion.ReactionConditionType.RC_CLOSE );
		}
	}
	
	public virtual int GetRemainWaypoint()
	{
		return 0;
	}
	
	public virtual void SetRemainWaypoint( int iCnt )
	{
	}
	
	/// <summary>
	/// Keeps at most the given number of reactions of each type, dropping the first ones.
	/// </summary>
	public void SetRemainReaction( int iTouch, int iCrawlingTouch, int iArrival, int iClose, int iTrigger )
	{
		TrimReaction( NS_Companion.ReactionConditionType.RC_TOUCH, iTouch );
		TrimReaction( NS_Companion.ReactionConditionType.RC_CRAWLING_TOUCH, iCrawlingTouch );
		TrimReaction( NS_Companion.ReactionConditionType.RC_ARRIVAL, iArrival );
		TrimReaction( NS_Companion.ReactionConditionType.RC_CLOSE, iClose );
		TrimReaction( NS_Companion.ReactionConditionType.RC_TRIGGER, iTrigger );
	}
	
	/// <summary>
	/// Turns toward the player at MAX_ROTATION_SPEED. Also sent each frame by the reaction and
	/// attack states.
	/// </summary>
	public void LookPlayer()
	{
		Transform kPlayer = PlayerTransform;
		if( kPlayer == null )
		{
			return;
		}
		
		Vector3 vtDir = kPlayer.position - this.transform.position;
		vtDir.y = 0.0f;
		if( vtDir.sqrMagnitude < 0.0001f )
		{
			return;
		}
		
		Vector3 vtNewDir = Vector3.RotateTowards( this.transform.forward, vtDir.normalized, Time.deltaTime * MAX_ROTATION_SPEED * Mathf.Deg2Rad, float.PositiveInfinity );
		this.transform.rotation = Quaternion.LookRotation( vtNewDir, Vector3.up );
	}
	
	/// <summary>
	/// Called each frame while the companion travels: notes whether the player blocks the way and
	/// holds or releases the actor.
	/// </summary>
	protected void OnActorMove()
	{
		BlockMove = IsBlockedByPlayer();
		UpdateActorHold();
	}
	
	/// <summary>
	/// False while a reaction or any other non-idle state plays. Without an animator nothing
	/// plays, so it is always true.
	/// </summary>
	protected bool IsMovableAniState()
	{
		if( CompanionActor == null )
		{
			return false;
		}
		if( CompanionActor.animator == null )
		{
			return true;
		}
		
		return CompanionActor.IsIdleState();
	}
	
	/// <summary>
	/// Starts the reaction's animation and voice. False, for the caller to retry later, while
	/// loading, in a cinema or over another reaction.
	/// </summary>
	protected bool ActiveReaction( NS_Companion.ReactionData kReaction )
	{
		if( kReaction == null || CompanionActor == null || m_bRemoved )
		{
			return false;
		}
		if( GameManager.isLoadingComplete == false || GameManager.instance == null || GameManager.instance.isCinemaPlaying )
		{
			return false;
		}
		if( IsMovableAniState() == false )
		{
			return false;
		}
		
		if( CompanionActor.animator != null && !string.IsNullOrEmpty( kReaction.m_AnimationName ) )
		{
			CompanionActor.animator.CrossFade( kReaction.m_AnimationName, REACTION_FADE_TIME );
		}
		if( CompanionActor.facialAnimation != null && !string.IsNullOrEmpty( kReaction.m_VoiceName ) )
		{
			CompanionActor.facialAnimation.PlayVoiceSound( kReaction.m_VoiceName );
		}
		
		// The walk is held until the reaction state ends.
		UpdateActorHold();
		
		return true;
	}
	
	/// <summary>
	/// A tap on the NPC: the crawling touch reaction while the player crawls, else the touch one.
	/// </summary>
	void OnTouched( Vector3 point )
	{
		PlayerBehaviour kPlayer = GameManager.instance != null ? GameManager.instance.player : null;
		if( kPlayer != null && kPlayer.standingState == PlayerBehaviour.StandingState.Crawling )
		{
			PlayReaction( NS_Companion.ReactionConditionType.RC_CRAWLING_TOUCH );
		}
		else
		{
			PlayReaction( NS_Companion.ReactionConditionType.RC_TOUCH );
		}
	}
	
	/// <summary>
	/// Sent by an event's SendMessage node to play the next trigger reaction.
	/// </summary>
	void TRG_CompanionReaction( EventTriggerMessage message )
	{
		message.result = PlayReaction( NS_Companion.ReactionConditionType.RC_TRIGGER ) ? EventTriggerMessage.ResultOK : EventTriggerMessage.ResultError;
	}
	
	/// <summary>
	/// Sent by CharacterBehaviour each frame outside loading and cinema, which disable the tracer.
	/// </summary>
	void EnableCompanionHeadTracer()
	{
		if( CompanionActor != null && CompanionActor.headTracer != null )
		{
			CompanionActor.headTracer.enabled = true;
		}
	}
	
	private static Companion GetCompanion( GameObject kTarget )
	{
		if( kTarget == null )
		{
			return null;
		}
		
		foreach( Companion kComp in kTarget.GetComponents<Companion>() )
		{
			if( kComp.m_bRemoved == false )
			{
				return kComp;
			}
		}
		return null;
	}
	
	private static Transform PlayerTransform
	{
		get
		{
			if( GameManager.instance == null || GameManager.instance.player == null )
			{
				return null;
			}
			return GameManager.instance.player.transform;
		}
	}
	
	private bool IsPlayerClose()
	{
		Transform kPlayer = PlayerTransform;
		return kPlayer != null && ( kPlayer.position - this.transform.position ).magnitude < CLOSE_REACTION_DISTANCE;
	}
	
	private bool IsBlockedByPlayer()
	{
		Transform kPlayer = PlayerTransform;
		if( kPlayer == null )
		{
			return false;
		}
		
		Vector3 vtToPlayer = kPlayer.position - this.transform.position;
		// A player on another floor blocks nothing.
		if( Mathf.Abs( vtToPlayer.y ) > 1.0f )
		{
			return false;
		}
		vtToPlayer.y = 0.0f;
		
		return vtToPlayer.magnitude < BLOCK_DISTANCE && Vector3.Angle( this.transform.forward, vtToPlayer ) < BLOCK_ANGLE * 0.5f;
	}
	
	/// <summary>
	/// Pauses a moving actor while paused, blocked or reacting, and resumes it once none holds.
	/// </summary>
	private void UpdateActorHold()
	{
		if( CompanionActor == null )
		{
			return;
		}
		
		if( MovePause || BlockMove || IsMovableAniState() == false )
		{
			if( CompanionActor.moveState == AICharacterBehaviour.MoveState.Move )
			{
				CompanionActor.Pause();
				m_bActorHeld = true;
			}
		}
		else if( m_bActorHeld )
		{
			// Resume does nothing if the actor has stopped since.
			CompanionActor.Resume();
			m_bActorHeld = false;
		}
	}
	
	private bool PlayReaction( NS_Companion.ReactionConditionType eType )
	{
		NS_Companion.ReactionData kReaction = m_Reactions.Find( x => x.m_ConditionType == eType );
		if( kReaction != null && ActiveReaction( kReaction ) )
		{
			m_Reactions.Remove( kReaction );
			return true;
		}
		return false;
	}
	
	private int CountReaction( NS_Companion.ReactionConditionType eType )
	{
		return m_Reactions.FindAll( x => x.m_ConditionType == eType ).Count;
	}
	
	private void TrimReaction( NS_Companion.ReactionConditionType eType, int iCnt )
	{
		int iRemove = CountReaction( eType ) - Mathf.Max( 0, iCnt );
		for( int i = 0; i < m_Reactions.Count && iRemove > 0; )
		{
			if( m_Reactions[i].m_ConditionType == eType )
			{
				m_Reactions.RemoveAt( i );
				iRemove--;
			}
			else
			{
				i++;
			}
		}
	}
	
	private static void WriteBool( bool bValue, byte[] data, ref int index )
	{
		System.Buffer.BlockCopy( System.BitConverter.GetBytes( bValue ), 0, data, index, sizeof(bool) );
		index += sizeof(bool);
	}
	
	private static void WriteInt( int iValue, byte[] data, ref int index )
	{
		System.Buffer.BlockCopy( System.BitConverter.GetBytes( iValue ), 0, data, index, sizeof(int) );
		index += sizeof(int);
	}
	
	private static int ReadInt( byte[] data, ref int index )
	{
		int iValue = System.BitConverter.ToInt32( data, index );
		index += sizeof(int);
		return iValue;
	}
}
