/*
 * Drives a second camera that stands in for the main camera in four views: Flying and Free hold a
 * pose, Observer orbits a stack of event triggers, and Cinema looks at a target. Each Start method
 * first calls EndPointCamera, then sets a blend start (curr), a goal (next) and slidingRatio,
 * which Update advances to move the camera. Once EndPointCamera's return blend finishes, this
 * camera is disabled and the main camera re-enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PointCameraBehaviour : MonoBehaviour {
	public enum ViewType {
		None    = -1,
		Flying  =  0,
		Observer   ,
		Free       ,
		Cinema     ,
		Max        ,
	}

	public TouchPanelBehaviour touchPanel;

	private CC_Levels levels;
	private CC_RadialBlur radialBlur;
	private Vector3 currPosition         = Vector3.zero;
	private Quaternion currRotation      = Quaternion.identity;
	private Vector3 nextPosition         = Vector3.zero;
	private Quaternion nextRotation      = Quaternion.identity;
	[HideInInspector] public Vector3 reservedPosition    = Vector3.zero;
	[HideInInspector] public Quaternion reservedRotation = Quaternion.identity;
	private struct ObserverInfo {
		public EventTrigger trigger;
		public float distance;
		public Vector2 limitHor;
		public Vector2 limitVer;
		public Vector2 defaultAngle;
	}
	/// <summary>
	/// Stack of observed triggers; the last entry sets the orbit centre, distance and angle limits
	/// used by UpdateObserverPosition and the drag handler.
	/// </summary>
	private List<ObserverInfo> observerInfos = new List<ObserverInfo>();
	private float slidingRatio = 1.0f;
	/// <summary>
	/// Orbit angles in degrees: x is yaw and y is pitch relative to the top trigger's rotation.
	/// </summary>
	private Vector2 currAngle = Vector2.zero;

	[HideInInspector] public ViewType viewType { get; private set; }
	[HideInInspector] public Transform transform;
	[HideInInspector] public Camera camera;
	[HideInInspector] public Light light;
	[HideInInspector] public Transform cinemaTarget { get; private set; }
	public bool isStarted { get; private set; }

	private void Awake() {
		transform       = GetComponent<Transform>();
		camera          = GetComponent<Camera>();
		light           = GetComponentInChildren<Light>();
		cinemaTarget    = null;
		isStarted       = false;
		levels          = GetComponent<CC_Levels>(); 
		radialBlur      = GetComponent<CC_RadialBlur>();
		if ( touchPanel != null ) {
			touchPanel.enableDragObject = true;
			touchPanel.dragCallback     = OnDragPointViewPanel;
		}

		viewType = ViewType.None;
	}

	private void Update() {
		// slidingRatio gains 0.8 per unscaled second, so a blend from 0 takes 1.25 seconds even
		// when the game is paused or slowed.
		float ratio = slidingRatio + UnityEngine.Time.unscaledDeltaTime*0.8f;
		bool isJustShifted = slidingRatio < 1.0f && ratio >= 1.0f;
		slidingRatio = Mathf.Min( ratio, 1.0f );
		// Ease-out cubic: slidingRatio 0.5 gives 1 - 0.5³ = 0.875, so most of the movement happens
		// early.
		float curveRatio = 1.0f - ( 1.0f - slidingRatio ) * ( 1.0f - slidingRatio ) * ( 1.0f - slidingRatio );

		switch ( viewType ) {
		case ViewType.None:
			// The goal is re-read from the main camera every frame, so the return blend follows a
			// moving main camera and, once done, copies its pose.
			nextPosition = GameManager.instance.mainCamera.transform.position;
			nextRotation = GameManager.instance.mainCamera.transform.rotation;
			if ( isJustShifted ) {
				currPosition = nextPosition;
				currRotation = nextRotation;
			}
			transform.position = Vector3.Lerp( currPosition, nextPosition, curveRatio );
			transform.rotation = Quaternion.Lerp( currRotation, nextRotation, curveRatio );
			isStarted          = false;
			break;
		case ViewType.Observer:
		case ViewType.Flying:
			if ( isJustShifted ) {
				currPosition = nextPosition;
				currRotation = nextRotation;
				isStarted    = true;
			}
			Vector3 pos;
			Vector3 right;
			Quaternion rot;
			if ( slidingRatio < 1.0f ) {
				pos = Vector3.Lerp( currPosition, nextPosition, curveRatio );
				rot = Quaternion.Lerp( currRotation, nextRotation, curveRatio );
			} else {
				// After the blend, the camera closes 5·dt of the remaining gap per frame (about 8%
				// at 60 fps) and keeps the result as the new start, so drags and reserved poses
				// are followed smoothly.
				pos = Vector3.Lerp( currPosition, nextPosition, UnityEngine.Time.unscaledDeltaTime *5.0f );
				rot = Quaternion.Lerp( currRotation, nextRotation, UnityEngine.Time.unscaledDeltaTime *5.0f );
				currPosition = pos;
				currRotation = rot;
				isStarted    = true;
			}
			right = transform.right;
			right.y = 0.0f;
			right.Normalize();
			// Observer distance 1 gives scale 1.0 and distance 0 gives 0.3; the sway is also
			// multiplied by slidingRatio so it fades in during a blend.
			float swayScale = ( observerInfos.Count > 0 )? observerInfos[observerInfos.Count-1].distance *0.7f + 0.3f : 1.0f;
			pos += right *0.003f *Mathf.Sin( Time.unscaledTime *1.7f ) * slidingRatio * swayScale;
			pos.y += 0.009f *Mathf.Sin( Time.unscaledTime *0.8f ) * slidingRatio * swayScale;
			transform.position = pos;
			transform.rotation = rot;
			break;
		case ViewType.Free:
			isStarted          = true;
			break;
		case ViewType.Cinema:
			if ( cinemaTarget != null ) {
				// Track to the cinema target.
				if ( slidingRatio < 1.0f ) {
					// Rotation only; the position stays where the Start call left it. During the
					// blend it lerps by the raw slidingRatio, not the eased curve, then locks on
					// with LookAt.
					transform.rotation = Quaternion.Lerp( transform.rotation, Quaternion.LookRotation( cinemaTarget.transform.position - transform.position ), slidingRatio );
				} else {
					transform.LookAt( cinemaTarget );
				}
			}
			isStarted = true;
			break;
		}

		// Enables main camera if you don't use point camera effect.
		if ( GameManager.instance.mainCamera != null ) {
			// This camera renders while a view is active or a return blend is still running; the
			// main camera gets the opposite state, but only while the cinema camera is off.
			bool enables = ( viewType != ViewType.None || slidingRatio < 1.0f )? true : false;
			camera.enabled = enables;
			if ( !GameManager.instance.cinemaCamera.enabled ) {
				GameManager.instance.mainCamera.camera.enabled = !enables;
			}
		}
		// Updates lights.
		if ( light != null ) {
			switch ( viewType ) {
			case ViewType.Observer:
				light.range   = Mathf.Min( light.range + Time.unscaledDeltaTime *10.0f, 3.0f );
				light.enabled = true;
				break;
			default:
				light.range   = Mathf.Max( light.range - Time.unscaledDeltaTime *10.0f, 0.0f );
				if ( light.range == 0.0f ) {
					light.enabled = false;
				}
				break;
			}
		}
		// Updates effects.
		if ( levels != null ) {
			levels.enabled   = ( camera != null && camera.enabled && Global.config.screenEffect && !Global.config.lowSpecMode );
			levels.outputMinR = Global.config.gamma *50.0f;
			levels.outputMinG = Global.config.gamma *50.0f;
			levels.outputMinB = Global.config.gamma *50.0f;
		}
		if ( radialBlur != null && radialBlur.enabled ) {
			// Blur set by TRG_SetBlur decays toward 0 by 2·dt of its value per frame and turns
			// itself off below 0.001.
			radialBlur.amount = Mathf.Lerp( radialBlur.amount, 0.0f, Time.unscaledDeltaTime *2.0f );
			if ( radialBlur.amount < 0.001f ) {
				radialBlur.enabled = false;
			}
		}
	}

	public void StartPointCameraToFlying() {
		// The previous view is read before EndPointCamera resets it to None; from None the camera
		// jumps to the main camera pose, otherwise it keeps its current pose.
		ViewType prevState = viewType;
		EndPointCamera( true );
		if ( prevState == ViewType.None ) {
			transform.position = currPosition = nextPosition = GameManager.instance.mainCamera.transform.position;
			transform.rotation = currRotation = nextRotation = GameManager.instance.mainCamera.transform.rotation;
		} else {
			currPosition = nextPosition = transform.position;
			currRotation = nextRotation = transform.rotation;
		}
		// Hides the player's layers from this camera; Cinema view adds them back.
		camera.cullingMask &= ~GameManager.instance.player.playerLayerMask;

		// No blend and a goal equal to the start, so the camera holds still until
		// SetReservedTransform gives it a new goal.
		slidingRatio    = 1.0f;
		viewType        = ViewType.Flying;
	}
	
	public void StartPointCameraToObserver( EventTrigger trigger, bool sliding, float distance, Vector2 limitHor, Vector2 limitVer, Vector2 defaultAngle ) {
		ViewType prevState = viewType;
		EndPointCamera( true );
		ObserverInfo oi = new ObserverInfo();
		oi.trigger      = trigger;
		oi.distance     = distance;
		oi.limitHor     = limitHor;
		oi.limitVer     = limitVer;
		oi.defaultAngle = defaultAngle;
		observerInfos.Add( oi );
		// Only the trigger colliders are turned off here, so they raise no trigger events while
		// viewed; EndPointCamera turns every collider back on.
		Collider[] colliders = trigger.GetComponents<Collider>();
		for ( int i = 0; i < colliders.Length; ++i ) {
			if ( colliders[i].isTrigger ) {
				colliders[i].enabled = false;
			}
		}

		currAngle = defaultAngle;
		UpdateObserverPosition();
		if ( prevState == ViewType.None ) {
			// With sliding the blend starts from the main camera pose; without it the camera
			// starts at the computed goal and slidingRatio is 1, so there is no blend.
			currPosition = ( sliding )? GameManager.instance.mainCamera.transform.position : nextPosition;
			currRotation = ( sliding )? GameManager.instance.mainCamera.transform.rotation : nextRotation;
			transform.position = currPosition;
			transform.rotation = currRotation;
		} else {
			currPosition = transform.position;
			currRotation = transform.rotation;
		}
		camera.cullingMask &= ~GameManager.instance.player.playerLayerMask;

		slidingRatio    = ( sliding )? 0.0f : 1.0f;
		viewType        = ViewType.Observer;
	}

	public void StartPointCameraToFree() {
		ViewType prevState = viewType;
		EndPointCamera( true );
		if ( prevState == ViewType.None ) {
			transform.position = currPosition = nextPosition = GameManager.instance.mainCamera.transform.position;
			transform.rotation = currRotation = nextRotation = GameManager.instance.mainCamera.transform.rotation;
		} else {
			currPosition = nextPosition = transform.position;
			currRotation = nextRotation = transform.rotation;
		}
		camera.cullingMask &= ~GameManager.instance.player.playerLayerMask;

		slidingRatio    = 1.0f;
		viewType        = ViewType.Free;
	}
	
	public void StartPointCameraToCinema( Transform target, bool sliding ) {
		ViewType prevState = viewType;
		EndPointCamera( true );
		if ( prevState == ViewType.None ) {
			transform.position = currPosition = nextPosition = GameManager.instance.mainCamera.transform.position;
			transform.rotation = currRotation = nextRotation = GameManager.instance.mainCamera.transform.rotation;
		} else {
			currPosition = nextPosition = transform.position;
			currRotation = nextRotation = transform.rotation;
		}
		camera.cullingMask |= GameManager.instance.player.playerLayerMask;

		slidingRatio     = ( sliding )? 0.0f : 1.0f;
		viewType         = ViewType.Cinema;
		cinemaTarget     = target;
	}

	public void EndPointCamera( bool sliding = true ) {
		if ( viewType == ViewType.None ) {
			return;
		}
		if ( observerInfos.Count > 0 ) {
			// Unwinds the stack from the top; each trigger object is deactivated and reactivated,
			// and if it ends up active its state is forced and it is triggered again.
			for ( int i = observerInfos.Count - 1; i >= 0; --i ) {
				observerInfos[i].trigger.gameObject.SetActive( false );
				observerInfos[i].trigger.gameObject.SetActive( true );
				if ( observerInfos[i].trigger.gameObject.activeInHierarchy ) {
					observerInfos[i].trigger.ForcedTriggeredState();
					observerInfos[i].trigger.Trigger();
				}
				Collider[] colliders = observerInfos[i].trigger.GetComponents<Collider>();
				for ( int j = 0; j < colliders.Length; ++j ) {
					colliders[j].enabled = true;
				}
			}
			observerInfos.Clear();
		}
		GameManager.instance.player.RefreshMoveControl( true );
		GameManager.instance.mainCamera.RefreshCameraPosition();
		nextPosition      = GameManager.instance.mainCamera.transform.position;
		nextRotation      = GameManager.instance.mainCamera.transform.rotation;
		// Sliding blends from the current pose over 1.25 seconds; otherwise the camera snaps and
		// Update disables it on the next frame.
		if ( sliding ) {
			currPosition      = transform.position;
			currRotation      = transform.rotation;
			slidingRatio      = 0.0f;
		} else {
			transform.position = currPosition = nextPosition;
			transform.rotation = currRotation = nextRotation;
			slidingRatio       = 1.0f;
		}
		viewType          = ViewType.None;
	}

	public void ZoomIn( EventTrigger trigger, float distance, Vector2 limitAngleX, Vector2 limitAngleY, Vector2 defaultAngle ) {
		// Nests a further observer entry; once a blend is over the start pose tracks the camera,
		// so the new blend begins where the camera is.
		if ( viewType != ViewType.Observer || observerInfos.Count == 0 ) {
			return;
		}

		ObserverInfo oi = new ObserverInfo();
		oi.trigger      = trigger;
		oi.distance     = distance;
		oi.limitHor     = limitAngleX;
		oi.limitVer     = limitAngleY;
		oi.defaultAngle = defaultAngle;
		observerInfos.Add( oi );
		Collider[] colliders = trigger.GetComponents<Collider>();
		for ( int i = 0; i < colliders.Length; ++i ) {
			if ( colliders[i].isTrigger ) {
				colliders[i].enabled = false;
			}
		}
		currAngle = defaultAngle;
		UpdateObserverPosition();
		slidingRatio      = 0.0f;
	}

	public void ZoomOut() {
		// At least two entries are needed, so the first observer entry is never popped here; only
		// EndPointCamera clears it.
		if ( viewType != ViewType.Observer || observerInfos.Count < 2 ) {
			return;
		}
		Collider[] colliders = observerInfos[observerInfos.Count - 1].trigger.GetComponents<Collider>();
		for ( int i = 0; i < colliders.Length; ++i ) {
			if ( colliders[i].isTrigger ) {
				colliders[i].enabled = true;
			}
		}
		if ( !observerInfos[observerInfos.Count - 1].trigger.isBusy && observerInfos[observerInfos.Count - 1].trigger.isTriggered ) {
			observerInfos[observerInfos.Count - 1].trigger.Trigger();
		}
		observerInfos.Remove( observerInfos[observerInfos.Count - 1] );
		currAngle = observerInfos[observerInfos.Count - 1].defaultAngle;
		UpdateObserverPosition();
		slidingRatio      = 0.0f;
	}

	/// <summary>
	/// Retargets the active view to the reserved pose; has no effect while no view is active.
	/// </summary>
	public void SetReservedTransform( bool sliding ) {
		if ( viewType == PointCameraBehaviour.ViewType.None ) {
			return;
		}
		nextPosition = reservedPosition;
		nextRotation = reservedRotation;
		if ( !sliding ) {
			currPosition = nextPosition;
			currRotation = nextRotation;
		}
	}

	private void OnDragPointViewPanel( Vector2 delta ) {
		if ( viewType != ViewType.Observer || slidingRatio < 1.0f || observerInfos.Count == 0) {
			return;
		}

		// Compute the offset to drag.
		float factor = delta.magnitude / Time.unscaledDeltaTime;
		currAngle.x = Mathf.Clamp( currAngle.x + delta.x * factor *0.0001f, observerInfos[observerInfos.Count - 1].limitHor.x, observerInfos[observerInfos.Count - 1].limitHor.y );
		// Vertical drag is inverted, so a positive delta.y lowers the pitch; both angles are
		// clamped to the top entry's limits, with x as the minimum and y as the maximum.
		currAngle.y = Mathf.Clamp( currAngle.y - delta.y * factor *0.0001f, observerInfos[observerInfos.Count - 1].limitVer.x, observerInfos[observerInfos.Count - 1].limitVer.y );
		UpdateObserverPosition();
	}

	private void UpdateObserverPosition() {
		if ( observerInfos.Count == 0 ) {
			return;
		}
		// Applies yaw then pitch on top of the trigger's rotation, places the goal distance units
		// along the resulting forward axis and faces back at the trigger; angles (0,0) with
		// distance 2 put the camera 2 units along the trigger's local +Z.
		Quaternion currRot = observerInfos[observerInfos.Count - 1].trigger.transform.rotation * Quaternion.Euler( 0.0f, currAngle.x, 0.0f ) * Quaternion.Euler( -currAngle.y, 0.0f, 0.0f );
		nextPosition = observerInfos[observerInfos.Count - 1].trigger.transform.position + currRot * new Vector3( 0.0f, 0.0f, observerInfos[observerInfos.Count - 1].distance );
		nextRotation = Quaternion.LookRotation( observerInfos[observerInfos.Count - 1].trigger.transform.position - nextPosition );
	}

	public int GetObserverDepth() {
		return observerInfos.Count;
	}

	public void TRG_SetBlur( EventTriggerMessage message ) {
		if ( radialBlur == null ) {
			return;
		}
		radialBlur.amount  = message.floatParam;
		radialBlur.enabled = true;
	}
}
