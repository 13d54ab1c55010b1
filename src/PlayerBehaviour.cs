/*
 * Drives the player character each frame from touch, joystick or keyboard input according to a
 * selectable control scheme, and moves it with a CharacterController. OnUpdate calls
 * UpdateMoveControl, which keeps the scheme in step with Global.config.controlType and dispatches
 * to one of five per-scheme routines. Each routine rotates the body and camera and returns a
 * velocity, and the isMoving and isRun flags it produces then drive breath, aggro, the lighter,
 * animator parameters and footstep sounds. Standing state changes collider size and speed limits,
 * and a carried object is placed between the hand bones in LateUpdate. Damage reduces the shared
 * HP by a difficulty factor, and death runs a coroutine that shows the game-over panel, fades out
 * and reloads the autosave; TRG_ methods let scripted event triggers change movement, stance,
 * lighter and view.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Overrides CharacterBehaviour hooks; walkSpeed, runSpeed, angularVelocity, isMoving, isRun,
/// isDead, mesh, animator and charController are used here but declared in the base.
/// </summary>
public class PlayerBehaviour : CharacterBehaviour
{
	/// <summary>
	/// Values match the integers stored in Global.config.controlType, which UpdateMoveControl casts
	/// in both directions every frame, so renumbering changes which scheme a saved setting selects.
	/// </summary>
	public enum ControlType
	{
		None = -1,
		TypeA = 0,
		TypeB = 1,
		TypeC = 2,
		TypeD = 3,
		TypeE = 4
	}

	/// <summary>
	/// Hiding and Crawling both cap movement at half walk speed, forbid running and set the
	/// animator's isHide flag; only Crawling shrinks the collider.
	/// </summary>
	public enum StandingState
	{
		Standing = 0,
		Hiding = 1,
		Crawling = 2
	}

	/// <summary>
	/// Forced off while running in OnUpdate and when an object is bound; its isOn state raises the
	/// handGrip animator value.
	/// </summary>
	public LighterBehaviour lighter = null;
	public ControlType controlType{ get; private set; }
	public StandingState standingState{ get; private set; }
	/// <summary>
	/// Set only by BindingObject and cleared only by UnbindingObject; while set, running is
	/// cancelled in every scheme and SetStandingState refuses Hiding.
	/// </summary>
	public GameObject bindedObject{ get; private set; }
	/// <summary>
	/// Caps the camera pitch change, in degrees per frame, from one look input; yaw from the same
	/// input is not capped.
	/// </summary>
	public float maxAngularVelocity{ get; private set; }
	/// <summary>
	/// A mask with the single bit of the named layer, set in OnStart; for a layer index of 9 it is
	/// 512.
	/// </summary>
	public int playerLayerMask{ get; private set; }
	/// <summary>
	/// Read only by the TypeE scheme, which otherwise switches to third person while the move stick
	/// is held.
	/// </summary>
	[HideInInspector]
	public bool forcedFirstPersonView = false;
	/// <summary>
	/// While true, UpdateMoveControl skips input and starts from zero instead of gravity, and the
	/// animator is told the character is moving.
	/// </summary>
	private bool forcedMoving = false;

	// Use this for initialization
	public override void OnAwake()
	{
		// Speeds are in units per second because the velocity is later multiplied by
		// Time.deltaTime; angularVelocity is the degrees per second used for stick steering in
		// TypeA and TypeE.
		this.walkSpeed = 1.5f;
		this.runSpeed = 3.0f;
		this.angularVelocity = 50.0f;
		this.maxAngularVelocity = 10.0f;
		this.bindedObject = null;
		// None makes the first UpdateMoveControl see a mismatch with the config (unless the config
		// also holds -1) and run RefreshMoveControl.
		this.controlType = ControlType.None;
		this.standingState = StandingState.Standing;
	}

	/// <summary>
	/// Resets the mesh's target rotation and clears forced moving so that input control resumes
	/// when the component is re-enabled.
	/// </summary>
	public override void OnDisabled()
	{
		base.OnDisabled();

		this.charRotation = Quaternion.identity;
		this.forcedMoving = false;
	}

	// Use this for initialization
	public override void OnStart()
	{
		base.OnStart();
		// Shifts a single bit to the layer's index, so the mask matches only that layer.
		this.playerLayerMask = ( 1 << LayerMask.NameToLayer( "HeeMin" ) );
	}

	/// <summary>
	/// Static and reused, so each footstep name is built without a new builder; OnPlaySound empties
	/// it by setting Length to 0.
	/// </summary>
	private static StringBuilder footstepName = new StringBuilder();
	/// <summary>
	/// Earliest Time.time at which the next footstep sound may play.
	/// </summary>
	private float footstepTime;

	// Update is called once per frame
	public override void OnUpdate()
	{
		// Nothing runs until loading finishes. The isRun and isMoving values read below are the
		// ones UpdateMoveControl has just written this frame.
		if( GameManager.isLoadingComplete == false )
			return;

		this.UpdateMoveControl();

		if( this.animator != null )
			this.animator.SetBool( "isHide", ( this.standingState != StandingState.Standing ) );

		// The difficulty enum minus one indexes the factor tables, so the lowest difficulty value
		// is expected to be 1. Running passes the consume factor; for example, a factor of 2 at a
		// deltaTime of 0.02 gives 0.04 for that frame.
		if( this.isRun == true )
		{
			GameManager.instance.UpdateBreath( Constants.breathConsumeFactor[ (int)( Global.playerInfo.difficulty ) - 1 ] * Time.deltaTime );
		}
		else
		{
			// When not running, the recover factor is applied, halved while walking: the same
			// factor of 2 at 0.02 s gives 0.04 standing still and 0.02 while walking.
			GameManager.instance.UpdateBreath( Constants.breathRecoverFactor[ (int)( Global.playerInfo.difficulty ) - 1 ] * Time.deltaTime * ( this.isMoving == true ? 0.5f : 1.0f ) );
		}

		if( this.isRun == true )
		{
			// Aggro toward spawn points grows only while running, scaled by difficulty and frame
			// time.
			GameManager.instance.UpdateAggroSpawnPoint( Constants.securityGuardAggroPntFactor[ (int)( Global.playerInfo.difficulty ) - 1 ] * Time.deltaTime );
		}

		// Running puts out a lit lighter, so the lighter and sprinting cannot be used together.
		if( this.isRun == true && this.lighter != null && this.lighter.isOn == true )
		{
			this.lighter.TurnOff( true );
		}
	}

	/// <summary>
	/// LateUpdate runs after this frame's animation has posed the hand bones, so the carried object
	/// follows the current pose rather than the last frame's.
	/// </summary>
	private void LateUpdate()
	{
		this.UpdateBindedObject();
	}

	/// <summary>
	/// Order per frame: sync the scheme with the config, gather input velocity, apply the move,
	/// publish the flags, then ease the mesh rotation.
	/// </summary>
	private void UpdateMoveControl()
	{
		bool isMoving = false;
		bool isRun = false;
		// Gravity is part of the base velocity so the controller keeps falling onto the ground;
		// forced moving starts from zero, so no gravity is applied then.
		Vector3 vel = ( this.forcedMoving == true ? Vector3.zero : Physics.gravity );

		// A changed setting refreshes the camera and pad layout at once. Only TypeB pins the move
		// pad to its corner; any other scheme releases it.
		if( (int)( this.controlType ) != Global.config.controlType )
		{
			this.controlType = (PlayerBehaviour.ControlType)Global.config.controlType;
			this.RefreshMoveControl( true );

			GameManager.instance.UI.virtualPad.fixedMovePad = ( this.controlType == ControlType.TypeB ? true : false );
			GameManager.instance.UI.virtualPad.attachMovePadToCorner = ( this.controlType == ControlType.TypeB ? true : false );
		}

		// When any condition fails, the velocity stays at gravity alone and both flags end false
		// because the locals start false.
		if( this.isDead == false && this.forcedMoving == false && GameManager.isLoadingComplete == true && GameManager.instance.isCinemaState == false && GameManager.instance.mainCamera.camera.enabled == true && GameManager.instance.UI.virtualPad.gameObject.activeInHierarchy == true && GameManager.instance.player.isDead == false )
		{
			switch( this.controlType )
			{
			case ControlType.TypeA:
				this.UpdateControlTypeA();
				vel += this.UpdateMoveControlTypeA( ref isMoving, ref isRun );
				break;
			
			case ControlType.TypeB:
				this.UpdateControlTypeB();
				vel += this.UpdateMoveControlTypeB( ref isMoving, ref isRun );
				break;
				
			case ControlType.TypeC:
				this.UpdateControlTypeC();
				vel += this.UpdateMoveControlTypeC( ref isMoving, ref isRun );
				break;
				
			case ControlType.TypeD:
				this.UpdateControlTypeD();
				vel += this.UpdateMoveControlTypeD( ref isMoving, ref isRun );
				break;
				
			case ControlType.TypeE:
				this.UpdateControlTypeE();
				vel += this.UpdateMoveControlTypeE( ref isMoving, ref isRun );
				break;
			}
		}

		GameManager.instance.UI.virtualPad.Use();

		// When enableMoving is false (set through TRG_EnableMoving), Move is skipped entirely,
		// including gravity.
		if( this.enableMoving == true )
			this.charController.Move( vel * Time.deltaTime );

		// Written after the dispatch so that OnUpdate, the animator and footsteps all see this
		// frame's values.
		this.isMoving = isMoving;
		this.isRun = isRun;

		// Eases the mesh toward charRotation: at 60 fps, 1/60 × 8 closes about 13% of the
		// remaining angle each frame. It is skipped while the cinema camera is active.
		if( this.mesh != null && GameManager.instance.cinemaCamera.enabled == false )
			this.mesh.transform.localRotation = Quaternion.Lerp( this.mesh.transform.localRotation, this.charRotation, Time.deltaTime * 8.0f );
	}

	/// <summary>
	/// Resets camera pitch and yaw and the view type for the current scheme, then clears the mesh's
	/// target rotation. It is called on a scheme change, a stance change, the start of forced
	/// moving and from a trigger; with None, no case matches and only charRotation is reset.
	/// </summary>
	public void RefreshMoveControl( bool initMesh )
	{
		switch( this.controlType )
		{
		case ControlType.TypeA:
		case ControlType.TypeB:
		case ControlType.TypeC:
		case ControlType.TypeD:
			GameManager.instance.mainCamera.localRotation.x = 7.0f;
			GameManager.instance.mainCamera.localRotation.y = 0.0f;
			GameManager.instance.mainCamera.viewType = MainCameraBehaviour.ViewType.FirstPerson;
			GameManager.instance.UI.virtualPad.ChangeVirtualPadUI( this.controlType );
			break;
		
		// TypeE starts with a steeper pitch and uses third person only while standing; hiding or
		// crawling keeps first person.
		case ControlType.TypeE:
			GameManager.instance.mainCamera.localRotation.x = 15.0f;
			GameManager.instance.mainCamera.localRotation.y = 0.0f;
			GameManager.instance.mainCamera.viewType = ( this.standingState == StandingState.Standing ? MainCameraBehaviour.ViewType.ThirdPerson : MainCameraBehaviour.ViewType.FirstPerson );
			break;
		}

		this.charRotation = Quaternion.identity;

		// initMesh also snaps the mesh's local pose back to the origin, instead of waiting for the
		// eased rotation in UpdateMoveControl.
		if( initMesh == true && this.mesh != null )
		{
			this.mesh.transform.localPosition = Vector3.zero;
			this.mesh.transform.localRotation = Quaternion.identity;
		}
	}

	private void UpdateControlTypeA()
	{
	}

	/// <summary>
	/// Tank-style steering: a drag on pointer 1 looks around, the horizontal axis of pointer 0
	/// turns the body, and its vertical axis moves only forward or back along the facing.
	/// </summary>
	private Vector3 UpdateMoveControlTypeA( ref bool moving, ref bool running )
	{
		Vector3 vel = Vector3.zero;
		float angularVelocity;

		// Look input needs both an active pointer and a drag. Yaw is delta.x × 0.2 × sensitivity
		// degrees, unclamped; pitch is clamped to ±maxAngularVelocity.
		if( GameManager.instance.UI.virtualPad.pointers[ 1 ].isExistInput == true && GameManager.instance.UI.virtualPad.pointers[ 1 ].isDragged == true )
		{
			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.x * 0.2f * Global.config.controlSensitivity;
			this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.y * 0.2f * Global.config.controlSensitivity;
			angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

			// Pitch is subtracted from the camera's x angle and held within -45..60 when standing
			// or -15..45 otherwise. Example: delta.y 100 at sensitivity 1 gives 20, clamped to 10,
			// which takes 7 to -3.
			GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
			GameManager.instance.mainCamera.localRotation.y = 0.0f;
		}

		if( GameManager.instance.UI.virtualPad.pointers[ 0 ].isExistInput == true )
		{
			// Running starts from the UI run toggle and is cancelled when carrying, when
			// breathless, or when the pad is pulled backward.
			running = GameManager.instance.UI.isRun;

			if( this.bindedObject != null || Global.playerInfo.breathless == true || GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y < 0.0f )
				running = false;

			// Asking to run while hiding stands up by direct assignment, so SetStandingState's
			// breath cost and refresh do not happen; crawling is not lifted and only loses
			// running.
			if( this.standingState == StandingState.Hiding && running == true )
			{
				this.standingState = StandingState.Standing;
			}
			
			if( this.standingState != StandingState.Standing )
				running = false;

			// The stick's x is clamped to ±1.3 before GameHelper.Pow2Sign. The result is scaled by
			// angularVelocity in degrees per second, doubled while running, and multiplied by
			// deltaTime so the turn rate is per second.
			angularVelocity = this.angularVelocity * GameHelper.Pow2Sign( Mathf.Clamp( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x, -1.3f, 1.3f ) ) * ( running == true ? 2.0f : 1.0f ) * Time.deltaTime;
		
			this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

			// A vertical dead zone of 0.25 applies. Only the sign of y is used, so speed is either
			// the full walk or run speed, or half walk speed, and never in between.
			if( Mathf.Abs( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y ) > 0.25f )
			{
				moving = true;
			
				if( this.standingState == StandingState.Standing )
				{
					vel += this.transform.forward * Mathf.Sign( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y ) * ( running == true ? runSpeed : walkSpeed );
				}
				else
				{
					vel += this.transform.forward * Mathf.Sign( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y ) * ( this.walkSpeed * 0.5f );
				}
			}
		}

		// This scheme always forces first-person view, overriding whatever RefreshMoveControl set.
		GameManager.instance.mainCamera.viewType = MainCameraBehaviour.ViewType.FirstPerson;
		return vel;
	}

	private void UpdateControlTypeB()
	{
	}

	/// <summary>
	/// Strafe scheme: pointer 1 looks around without needing a drag, and pointer 0 moves in its
	/// normalized direction relative to the body's right and forward axes.
	/// </summary>
	private Vector3 UpdateMoveControlTypeB( ref bool moving, ref bool running )
	{
		Vector3 vel = Vector3.zero;

		if( GameManager.instance.UI.virtualPad.pointers[ 1 ].isExistInput == true )
		{
			float angularVelocity;
			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.x * 0.2f * Global.config.controlSensitivity;
			this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.y * 0.2f * Global.config.controlSensitivity;
			angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

			GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
			GameManager.instance.mainCamera.localRotation.y = 0.0f;
		}

		if( GameManager.instance.UI.virtualPad.pointers[ 0 ].isExistInput == true )
		{
			float magnitude = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.sqrMagnitude;
			
			// A squared length above 0.04 means the stick is pushed beyond 0.2.
			if( magnitude > 0.04f )
			{
				Vector2 normVelocity = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.normalized;

				moving = true;
				running = GameManager.instance.UI.isRun;

				// With a normalized vector, a y below -0.7071 (-sin 45°) means the direction is
				// within 45° of straight back, where running is refused.
				if( this.bindedObject != null || Global.playerInfo.breathless == true || normVelocity.y < -0.7071f )
					running = false;

				if( this.standingState == StandingState.Hiding && running == true )
				{
					this.standingState = StandingState.Standing;
				}
				
				if( this.standingState != StandingState.Standing )
					running = false;

				if( this.standingState == StandingState.Standing )
				{
					// Running within 45° of forward gives runSpeed. Running sideways gives the
					// midpoint, 2.25 with the defaults 1.5 and 3.0. Because right and forward are
					// unit and orthogonal, the velocity's length equals the chosen speed.
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( running == true ? ( normVelocity.y > 0.7071f ? this.runSpeed : this.walkSpeed + ( this.runSpeed - this.walkSpeed ) * 0.5f ) : this.walkSpeed );
				}
				else
				{
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( this.walkSpeed * 0.5f );
				}
			}

			// The side-pad hints use the raw pad velocity, not the normalized one: a diagonal push
			// beyond 0.4 on both axes shows the up or down side pad, and anything else hides it.
			if( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y > 0.4f )
			{
				if( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x > 0.4f || GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x < -0.4f )
				{
					GameManager.instance.UI.virtualPad.ShowSideUpPad();
				}
				else
				{
					GameManager.instance.UI.virtualPad.HideSidePad();
				}
			}
			else if( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.y < -0.4f )
			{
				if( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x > 0.4f || GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x < -0.4f )
				{
					GameManager.instance.UI.virtualPad.ShowSideDownPad();
				}
				else
				{
					GameManager.instance.UI.virtualPad.HideSidePad();
				}
			}
			else
			{
				GameManager.instance.UI.virtualPad.HideSidePad();
			}
		}

		GameManager.instance.mainCamera.viewType = MainCameraBehaviour.ViewType.FirstPerson;
		return vel;
	}

	private void UpdateControlTypeC()
	{
	}

	/// <summary>
	/// Same movement and look rules as TypeB, without the side-pad hints.
	/// </summary>
	private Vector3 UpdateMoveControlTypeC( ref bool moving, ref bool running )
	{
		Vector3 vel = Vector3.zero;

		if( GameManager.instance.UI.virtualPad.pointers[ 1 ].isExistInput == true )
		{
			float angularVelocity;
			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.x * 0.2f * Global.config.controlSensitivity;
			this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.y * 0.2f * Global.config.controlSensitivity;
			angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

			GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
			GameManager.instance.mainCamera.localRotation.y = 0.0f;
		}
		
		if( GameManager.instance.UI.virtualPad.pointers[ 0 ].isExistInput == true )
		{
			float magnitude = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.sqrMagnitude;
			
			if( magnitude > 0.04f )
			{
				Vector2 normVelocity = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.normalized;

				moving = true;
				running = GameManager.instance.UI.isRun;

				if( this.bindedObject != null || Global.playerInfo.breathless == true || normVelocity.y < -0.7071f )
					running = false;

				if( this.standingState == StandingState.Hiding && running == true )
				{
					this.standingState = StandingState.Standing;
				}
				
				if( this.standingState != StandingState.Standing )
					running = false;

				if( this.standingState == StandingState.Standing )
				{
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( running == true ? ( normVelocity.y > 0.7071f ? this.runSpeed : this.walkSpeed + ( this.runSpeed - this.walkSpeed ) * 0.5f ) : this.walkSpeed );
				}
				else
				{
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( this.walkSpeed * 0.5f );
				}
			}
		}

		GameManager.instance.mainCamera.viewType = MainCameraBehaviour.ViewType.FirstPerson;
		return vel;
	}

	private void UpdateControlTypeD()
	{
	}

	/// <summary>
	/// Controller scheme: looking combines touch pointer 1 with a second joystick whose axes are
	/// chosen in the config, and movement reads Unity's Horizontal and Vertical input axes.
	/// </summary>
	private Vector3 UpdateMoveControlTypeD( ref bool moving, ref bool running )
	{
		Vector3 vel = Vector3.zero;
		Vector2 normVelocity = Vector2.zero;

		{
			float angularVelocity;
			if( GameManager.instance.UI.virtualPad.pointers[ 1 ].isExistInput == true )
			{
				angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.x * 0.2f * Global.config.controlSensitivity;
				this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

				angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.y * 0.2f * Global.config.controlSensitivity;
				angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

				GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
				GameManager.instance.mainCamera.localRotation.y = 0.0f;
			}

			// Axis names are built from the configured numbers, and a number of 2 or less leaves
			// that axis at 0. The vertical value has its sign flipped.
			normVelocity.x = ( Global.config.joypadHor2 > 2 ? Input.GetAxis( "JoystickAxis" + Global.config.joypadHor2.ToString() ) : 0.0f );
			normVelocity.y = ( Global.config.joypadVer2 > 2 ? -Input.GetAxis( "JoystickAxis" + Global.config.joypadVer2.ToString() ) : 0.0f );

			// Dead zone of 0.1 in length. The stick turns 1.5 × sensitivity degrees per frame
			// without deltaTime, so the look speed follows the frame rate.
			if( normVelocity.sqrMagnitude > 0.01f )
			{
				angularVelocity = normVelocity.x * 1.5f * Global.config.controlSensitivity;
				this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

				angularVelocity = normVelocity.y * 1.5f * Global.config.controlSensitivity;
				angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

				GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
				GameManager.instance.mainCamera.localRotation.y = 0.0f;
			}
		}

			normVelocity.x = Input.GetAxis( "Horizontal" );
			normVelocity.y = Input.GetAxis( "Vertical" );

			// The input is normalized so diagonals are not faster. Running then gives full
			// runSpeed in any direction not within 45° of backward, unlike the midpoint speed in
			// TypeB and TypeC.
			if( normVelocity.sqrMagnitude > 0.04f )
			{
				normVelocity = normVelocity.normalized;

				moving = true;
				running = GameManager.instance.UI.isRun;

				if( this.bindedObject != null || Global.playerInfo.breathless == true || normVelocity.y < -0.7071f )
					running = false;

				if( this.standingState == StandingState.Hiding && running == true )
				{
					this.standingState = StandingState.Standing;
				}
				
				if( this.standingState != StandingState.Standing )
					running = false;

				if( this.standingState == StandingState.Standing )
				{
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( running == true ? this.runSpeed : this.walkSpeed );
				}
				else
				{
					vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( this.walkSpeed * 0.5f );
				}
			}

		GameManager.instance.mainCamera.viewType = MainCameraBehaviour.ViewType.FirstPerson;
		return vel;
	}

	private void UpdateControlTypeE()
	{
	}

	/// <summary>
	/// Third-person scheme. The view type starts from the camera's current one, becomes first
	/// person while look-dragging and third person while the move stick is held, and is forced back
	/// to first person by forcedFirstPersonView or any stance other than standing.
	/// </summary>
	private Vector3 UpdateMoveControlTypeE( ref bool moving, ref bool running )
	{
		Vector3 vel = Vector3.zero;
		MainCameraBehaviour.ViewType viewType = GameManager.instance.mainCamera.viewType;

		// Returns before the camera's view type is written, so the view stays as it was.
		if( GameManager.instance.mainCamera.camera.enabled == false || GameManager.instance.UI.virtualPad.gameObject.activeInHierarchy == false )
			return vel;

		// Same look handling as TypeA; a drag also switches to first person unless the move stick
		// below changes it back.
		if( GameManager.instance.UI.virtualPad.pointers[ 1 ].isExistInput == true && GameManager.instance.UI.virtualPad.pointers[ 1 ].isDragged == true )
		{
			float angularVelocity;
			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.x * 0.2f * Global.config.controlSensitivity;
			this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

			angularVelocity = GameManager.instance.UI.virtualPad.pointers[ 1 ].delta.y * 0.2f * Global.config.controlSensitivity;
			angularVelocity = Mathf.Clamp( angularVelocity, -this.maxAngularVelocity, this.maxAngularVelocity );

			GameManager.instance.mainCamera.localRotation.x = ( this.standingState == StandingState.Standing ? Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -45.0f, 60.0f ) : Mathf.Clamp( GameManager.instance.mainCamera.localRotation.x - angularVelocity, -15.0f, 45.0f ) );
			GameManager.instance.mainCamera.localRotation.y = 0.0f;

			viewType = MainCameraBehaviour.ViewType.FirstPerson;
		}

		if( GameManager.instance.UI.virtualPad.pointers[ 0 ].isExistInput == true )
		{
			float magnitude = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.sqrMagnitude;
			
			if( magnitude > 0.04f )
			{
				moving = true;
				running = GameManager.instance.UI.isRun;

				if( this.bindedObject != null || Global.playerInfo.breathless == true )
					running = false;

				if( this.standingState == StandingState.Hiding && running == true )
				{
					this.standingState = StandingState.Standing;
				}

				if( this.standingState != StandingState.Standing )
					running = false;

				// Unlike the other schemes, pad input both yaws the body and sets the mesh facing.
				// The run multiplier for turning is 1.2 here, against 2 in TypeA, and backward
				// running is not refused.
				float angularVelocity = this.angularVelocity * GameHelper.Pow2Sign( Mathf.Clamp( GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.x, -1.3f, 1.3f ) ) * ( running == true ? 1.2f : 1.0f ) * Time.deltaTime;
		
				this.transform.rotation = Quaternion.Euler( 0.0f, angularVelocity, 0.0f ) * this.transform.rotation;

				Vector2 normVelocity = GameManager.instance.UI.virtualPad.pointers[ 0 ].velocity.normalized;
				// Running gives runSpeed whatever the stance allows; otherwise the speed is
				// walkSpeed when standing or half of it in other stances.
				vel += ( transform.right * normVelocity.x + transform.forward * normVelocity.y ) * ( running == true ? this.runSpeed : ( this.standingState == StandingState.Standing ? this.walkSpeed : this.walkSpeed * 0.5f ) );
				// Camera pitch snaps back to 15 on every moving frame, overriding any pitch from
				// the look drag.
				GameManager.instance.mainCamera.localRotation.x = 15.0f;
				GameManager.instance.mainCamera.localRotation.y = 0.0f;

				// Turns the stick direction into a local facing that UpdateMoveControl eases the
				// mesh toward; a stick at (1, 0) gives a 90° yaw, so the model faces right while
				// the camera stays behind.
				this.charRotation = Quaternion.LookRotation( new Vector3( normVelocity.x, 0.0f, normVelocity.y ) );

				viewType = MainCameraBehaviour.ViewType.ThirdPerson;
			}
		}

		if( this.forcedFirstPersonView == true || this.standingState != StandingState.Standing )
		{
			this.charRotation = Quaternion.identity;
			viewType = MainCameraBehaviour.ViewType.FirstPerson;
		}

		// In first person the mesh always faces the body's forward, so the model never turns away
		// from the camera view.
		if( viewType == MainCameraBehaviour.ViewType.FirstPerson )
			this.charRotation = Quaternion.identity;

		GameManager.instance.mainCamera.viewType = viewType;
		return vel;
	}

	/// <summary>
	/// Runs only when both hand bones were found by OnReloadedMesh. The object is placed at their
	/// midpoint plus bindingPosition turned into mesh space: hands at (0,1,0) and (0.4,1,0) with a
	/// zero offset give (0.2,1,0). Its rotation copies the mesh.
	/// </summary>
	private void UpdateBindedObject()
	{
		if( this.bindedObject != null && this.nodeRightHand != null && this.nodeLeftHand != null )
		{
			this.bindedObject.transform.position = this.nodeRightHand.transform.position + ( this.nodeLeftHand.transform.position - this.nodeRightHand.transform.position ) * 0.5f + this.mesh.transform.TransformDirection( this.bindingPosition );
			this.bindedObject.transform.rotation = this.mesh.transform.rotation;
		}
	}

	/// <summary>
	/// Bone references filled by OnReloadedMesh; they stay null until a mesh is loaded.
	/// </summary>
	[HideInInspector]
	public Transform nodeHeadCamera = null;
	[HideInInspector]
	public Transform nodeRightHand = null;
	[HideInInspector]
	public Transform nodeLeftHand = null;
	[HideInInspector]
	public bool enableMoving = true;
	/// <summary>
	/// Offset from the hands' midpoint in the mesh's local axes, replaced on each BindingObject
	/// call.
	/// </summary>
	public Vector3 bindingPosition = Vector3.zero;
	/// <summary>
	/// Target local rotation for the mesh, eased toward in UpdateMoveControl; identity means facing
	/// the body's forward.
	/// </summary>
	private Quaternion charRotation = Quaternion.identity;

	/// <summary>
	/// Searches the newly loaded mesh for named bones. A name that is not found leaves the previous
	/// reference in place, because each one is assigned only when found.
	/// </summary>
	public override void OnReloadedMesh()
	{
		base.OnReloadedMesh();

		GameObject node;

		node = GameHelper.HardFindGameObject( this.mesh, "Camera", true );

		if( node != null )
			this.nodeHeadCamera = node.transform;

		node = GameHelper.HardFindGameObject( this.mesh, "Bip001 Prop1", true );

		if( node != null )
			this.nodeRightHand = node.transform;

		node = GameHelper.HardFindGameObject( this.mesh, "Bip001 Prop2", true );
	
		if( node != null )
			this.nodeLeftHand = node.transform;
	}

	/// <summary>
	/// No-op for the same state; Hiding is refused while carrying.
	/// </summary>
	public void SetStandingState( StandingState state )
	{
		if( this.standingState == state )
			return;

		if( state == StandingState.Hiding && this.bindedObject != null )
			return;
		
		switch( this.standingState )
		{
		case StandingState.Standing:
		case StandingState.Hiding:
			// From standing or hiding, entering crawl takes 0.8 off the height and moves the
			// center down 0.4, so the capsule's bottom (center.y - height / 2) stays put. Every
			// change from these two states subtracts 3 from breath.
			if( state == StandingState.Crawling )
			{
				this.charController.height -= 0.8f;

				Vector3 center = this.charController.center;
				center.y -= 0.4f;
				this.charController.center = center;
			}

			GameManager.instance.UpdateBreath( -3.0f );
			this.standingState = state;
			break;
		
		// From crawling only Standing is accepted, and it restores the height and center without
		// the breath change; a request to hide while crawling is ignored.
		case StandingState.Crawling:
			if( state == StandingState.Standing )
			{
				this.charController.height += 0.8f;

				Vector3 center = this.charController.center;
				center.y += 0.4f;
				this.charController.center = center;

				this.standingState = state;
			}
			break;
		}

		// Runs even when a request from crawling was ignored, so the camera pitch and mesh pose
		// are reset anyway.
		this.RefreshMoveControl( true );
	}

	/// <summary>
	/// Ignored while something is already held; the first object stays bound until UnbindingObject.
	/// </summary>
	public void BindingObject( GameObject bindObject, Vector3 position )
	{
		if( this.bindedObject != null )
			return;

		this.bindedObject = bindObject;
		this.bindingPosition = position;
		// Includes inactive children; solid colliders are turned off and trigger colliders stay
		// on.
		Collider[] components = this.bindedObject.GetComponentsInChildren<Collider>( true );

		for( int i = 0; i < components.Length; i++ )
		{
			if( components[ i ].isTrigger == false )
				components[ i ].enabled = false;
		}

		// Carrying puts the lighter out and forces a stand, leaving a crawl too.
		this.lighter.TurnOff( false );
		this.SetStandingState( PlayerBehaviour.StandingState.Standing );
	}

	/// <summary>
	/// Drops the object 0.5 units in front of the body and turns its solid colliders back on,
	/// including any in inactive children.
	/// </summary>
	public void UnbindingObject()
	{
		if( this.bindedObject == null )
			return;

		this.bindedObject.transform.position = this.transform.position + this.transform.forward * 0.5f;
		Collider[] components = this.bindedObject.GetComponentsInChildren<Collider>( true );

		for( int i = 0; i < components.Length; i++ )
		{
			if( components[ i ].isTrigger == false )
				components[ i ].enabled = true;
		}

		this.bindedObject = null;
	}

	/// <summary>
	/// Starting forced moving refreshes the camera but keeps the mesh pose; stopping it only clears
	/// the flag.
	/// </summary>
	public void SetForcedMoving( bool set )
	{
		this.forcedMoving = set;

		if( this.forcedMoving == true )
			this.RefreshMoveControl( false );
	}

	/// <summary>
	/// Event-trigger entry points; each reads one typed parameter from the message.
	/// </summary>
	public void TRG_EnableMoving( EventTriggerMessage message )
	{
		this.enableMoving = message.boolParam;
	}

	/// <summary>
	/// The integer is cast straight to the enum: 0 standing, 1 hiding, 2 crawling.
	/// </summary>
	public void TRG_SetStandingState( EventTriggerMessage message )
	{
		SetStandingState( (PlayerBehaviour.StandingState)( message.intParam ) );
	}
	
	/// <summary>
	/// Passes a zero direction, so the hit effect in OnDamage receives a zero vector.
	/// </summary>
	public void TRG_Damage( EventTriggerMessage message )
	{
		this.TakeDamage( message.floatParam, Vector3.zero );
	}

	public void TRG_Breath( EventTriggerMessage message )
	{
		GameManager.instance.UpdateBreath( message.floatParam );
	}

	public void TRG_Lighter( EventTriggerMessage message )
	{
		if( this.lighter != null )
		{
			if( message.boolParam == true )
				this.lighter.TurnOn( false );
			else
				this.lighter.TurnOff( false );
		}
	}

	public void TRG_RefreshMoveControl( EventTriggerMessage message )
	{
		this.RefreshMoveControl( message.boolParam );
	}

	public void TRG_ForcedMoving( EventTriggerMessage message )
	{
		SetForcedMoving( message.boolParam );
	}

	public void TRG_ForcedFirstPersonView( EventTriggerMessage message )
	{
		this.forcedFirstPersonView = message.boolParam;
	}
	
	/// <summary>
	/// A dead player takes no further damage.
	/// </summary>
	public override void OnDamage( float damage, Vector3 dir )
	{
		if( isDead == true )
			return;
		
		// Damage is scaled by the difficulty factor and HP floors at 0: 50 HP hit for 20 with a
		// factor of 1.5 leaves 20.
		Global.playerInfo.curHP = Mathf.Max( Global.playerInfo.curHP - damage * Constants.damageModFactor[ (int)( Global.playerInfo.difficulty ) - 1 ], 0.0f );
		
		// HP below Mathf.Epsilon counts as death; the damage effects below still play on that last
		// hit.
		if( Global.playerInfo.curHP < Mathf.Epsilon )
		{
			isDead = true;
			Global.playerInfo.curHP = 0.0f;
			this.OnDie();
		}
		
		// Each effect is guarded by a null check. A point camera in Observer mode is ended by any
		// hit.
		if( GameManager.instance.UI.bloodyRect != null )
		{
			GameManager.instance.UI.bloodyRect.OnDamaged();
		}
		
		if( GameManager.instance.mainCamera != null )
		{
			Vector2 damageDir = new Vector2( dir.x, dir.z );
			GameManager.instance.mainCamera.SetHitDamageEffect( 1.0f, damageDir.normalized );
		}
		
		if( GameManager.instance.pointCamera != null && GameManager.instance.pointCamera.camera.enabled == true && GameManager.instance.pointCamera.viewType == PointCameraBehaviour.ViewType.Observer )
		{
			GameManager.instance.pointCamera.EndPointCamera( true );
		}
	}
	/// <summary>
	/// Ends any active point camera before the death sound, then starts the death sequence by name.
	/// </summary>
	public override void OnDie()
	{
		if( GameManager.instance.pointCamera.viewType > PointCameraBehaviour.ViewType.None )
		{
			GameManager.instance.pointCamera.EndPointCamera( false );
		}

		Global.sound.Play( "SFX_System_Die", string.Empty );
		StartCoroutine( "CoroutineDie", false );
	}

	/// <summary>
	/// Marks the player dead without touching HP or playing the die sound, and skips the death
	/// animation wait.
	/// </summary>
	public void DieSuddenly()
	{
		this.isDead = true;
		StartCoroutine( "CoroutineDie", true );
	}

	/// <summary>
	/// Timeline: one frame, then 5 s of die animation unless sudden, then the game-over sound, text
	/// and panel, 3 s, a 2 s fade waited on for 5 s, and finally the autosave reload.
	/// </summary>
	private IEnumerator CoroutineDie( bool sudden )
	{
		// The one-frame wait comes before any game-over text or panel is shown.
		yield return null;

		if( sudden == false )
		{
			if( this.animator != null )
				this.animator.Play( "Die" );

			yield return new WaitForSeconds( 5.0f );
		}

		Global.sound.Play( "SFX_UI_Gameover_Up", string.Empty );

		if( GameManager.instance.UI.dieDescription != null )
		{
			// On VeryHard the message depends on whether a magic pen is held.
			if( Global.playerInfo.difficulty == LevelofDifficulty.VeryHard )
			{
				if( Global.playerInfo.HasItem( Constants.itemMagicPen ) == true )
				{
					GameManager.instance.UI.dieDescription.text = Global.strings.GetString( "UI_GAMEOVER_VERYHARD_DESC1" );
					// Shows the pen quantity minus one in the description's format.
					GameManager.instance.UI.dieMagicPenCount.text = string.Format( Global.strings.GetString( "UI_GAMEOVER_VERYHARD_DESC2" ), Global.playerInfo.GetItemQuantity( Constants.itemMagicPen ) - 1 );
				}
				else
				{
					GameManager.instance.UI.dieDescription.text = Global.strings.GetString( "UI_GAMEOVER_VERYHARD_DESC3" );
					GameManager.instance.UI.dieMagicPenCount.text = string.Empty;
				}
			}
			else
			{
				GameManager.instance.UI.dieDescription.text = Global.strings.GetString( "UI_GAMEOVER_DESC" );
				GameManager.instance.UI.dieMagicPenCount.text = string.Empty;
			}
		}

		if( GameManager.instance.UI.diePanel != null )
		{
			GameManager.instance.UI.diePanel.SetActive( true );
		}

		yield return new WaitForSeconds( 3.0f );

		// If the fader object has no ScreenFaderBehaviour, the autosave reloads right after the 3
		// s wait.
		ScreenFaderBehaviour screenFader = GameObject.Find( "/ScreenFader" ).GetComponent< ScreenFaderBehaviour >();

		if( screenFader != null )
		{
			screenFader.fadeInPreDelay = 0.0f;
			screenFader.fadeOutPreDelay = 0.0f;
			screenFader.duration = 2.0f;

			screenFader.FadeOut();

			yield return new WaitForSeconds( 5.0f );
		}

		// Reloading the autosave is the last step for both normal and sudden deaths.
		GameManager.instance.ReloadAutoSave();
	}

	/// <summary>
	/// Keeps the player's head tracer disabled on every call.
	/// </summary>
	public override void OnUpdateHeadTracer()
	{
		if( this.headTracer != null )
			this.headTracer.enabled = false;
	}

	/// <summary>
	/// isMoving reports true throughout forced moving so walk animations play without input.
	/// </summary>
	public override void OnUpdateAnimatorParam()
	{
		this.animator.SetBool( "isMoving", ( this.forcedMoving == true ? true : this.isMoving ) );
		this.animator.SetBool( "isRun", this.isRun );

		float handGrip = 0.0f;

		// handGrip targets 2 when carrying, 1 with the lighter lit and 0 otherwise; carrying takes
		// priority.
		if( this.bindedObject != null )
			handGrip = 2.0f;
		else if( this.lighter.isOn == true )
			handGrip = 1.0f;

		// Eases from the animator's current value at deltaTime × 8 per frame instead of snapping
		// between grips.
		handGrip = Mathf.Lerp( this.animator.GetFloat( "handGrip" ), handGrip, Time.deltaTime * 8.0f );
		this.animator.SetFloat( "handGrip", handGrip );
	}

	/// <summary>
	/// Footsteps are built here; other sound names go to the base class.
	/// </summary>
	public override void OnPlaySound( string sndName )
	{
		if( sndName == "footstep" )
		{
			// Allows at most one footstep per 0.2 s however often the animation fires the event.
			if( Time.time < this.footstepTime )
				return;

			this.footstepTime = Time.time + 0.2f;
			
			// The name is "SFX_Footstep_", then a surface, then a shoe suffix; running on a wood
			// zone gives "SFX_Footstep_Wood_M_Shoes_R".
			footstepName.Length = 0;
			footstepName.Append( "SFX_Footstep_" );

			// The zone's material wins when it is set, and any material not listed falls back to
			// Stone.
			if( this.zoneTrigger != null && this.zoneTrigger.zoneMaterial != ZoneTriggerBehaviour.ZoneMaterial.None )
			{
				switch( this.zoneTrigger.zoneMaterial )
				{
				case ZoneTriggerBehaviour.ZoneMaterial.Wood:
					footstepName.Append( "Wood_" );
					break;
				case ZoneTriggerBehaviour.ZoneMaterial.Stone:
					footstepName.Append( "Stone_" );
					break;
				case ZoneTriggerBehaviour.ZoneMaterial.Tiled:
					footstepName.Append( "Tiled_" );
					break;
				case ZoneTriggerBehaviour.ZoneMaterial.Carpet:
					footstepName.Append( "Carpet_" );
					break;
				case ZoneTriggerBehaviour.ZoneMaterial.Vent:
					footstepName.Append( "Vent_" );
					break;
				default:
					footstepName.Append( "Stone_" );
					break;
				}
			}
			else
			{
				// Without a zone material, the surface comes from the current map, and unlisted
				// maps use Stone.
				switch( Global.playerInfo.mapID )
				{
				case MapType.MainBuilding1:
				case MapType.MainBuilding2:
					footstepName.Append( "Wood_" );
					break;
				case MapType.NewBuilding:
					footstepName.Append( "Tiled_" );
					break;
				case MapType.Hall:
					footstepName.Append( "Carpet_" );
					break;
				case MapType.Maze:
					footstepName.Append( "Maze_" );
					break;
				default:
					footstepName.Append( "Stone_" );
					break;
				}
			}

			// The suffix depends only on isRun.
			footstepName.Append( this.isRun == true ? "M_Shoes_R" : "M_Shoes_W" );

			switch( this.standingState )
			{
			case StandingState.Standing:
				Global.sound.Play( footstepName.ToString(), string.Empty );
				break;
			case StandingState.Crawling:
				Global.sound.Play( footstepName.ToString(), string.Empty );
				break;
			// Hiding steps fetch the sound source first, then halve its volume, set pitch to 0.7
			// and play it, so they are quieter and lower.
			case StandingState.Hiding:
				Sound.SoundSource soundSource;
				Global.sound.Play( footstepName.ToString(), string.Empty, false, out soundSource );

				if( soundSource != null )
				{
					soundSource.audioSource.volume *= 0.5f;
					soundSource.audioSource.pitch = 0.7f;
					soundSource.Play( false );
				}
				break;
			}

			// Only running while standing is reported as audible; walking, crawling and hiding
			// steps are not.
			if( this.standingState == StandingState.Standing && this.isRun == true )
			{
				// In toilet zones with a waypoint, the waypoint's position is reported instead of
				// the player's own.
				if( this.zoneTrigger != null && this.zoneTrigger.wayPoint != null && ( this.zoneTrigger.zone == ZoneType.ToiletMan || this.zoneTrigger.zone == ZoneType.ToiletWoman ) )
				{
					GameManager.instance.dalSu.CheckPlayerAudiblePoint( this.zoneTrigger.wayPoint.transform.position );
					GameManager.instance.bonGu.CheckPlayerAudiblePoint( this.zoneTrigger.wayPoint.transform.position );
				}
				else
				{
					GameManager.instance.dalSu.CheckPlayerAudiblePoint( this.transform.position );
					GameManager.instance.bonGu.CheckPlayerAudiblePoint( this.transform.position );
				}
			}
		}
		else
		{
			base.OnPlaySound( sndName );
		}
	}

	/// <summary>
	/// When a cutscene starts, clears the movement flags and matching animator parameters, but only
	/// if an animator exists; ending a cutscene changes nothing here.
	/// </summary>
	public override void OnCinemaEvent( bool enable )
	{
		if( enable == true )
		{
			if( this.animator != null )
			{
				this.isMoving = false;
				this.isRun = false;
				this.animator.SetBool( "isMoving", false );
				this.animator.SetBool( "isRun", false );
			}
		}
	}
}
