/*
 * Switches a rain particle system and audio source on while a target is close enough and off
 * otherwise, touching them only when the on/off state changes. In open space OnUpdate uses full 3D
 * distance; otherwise it uses horizontal distance, and only while the target is inside this
 * effect's floor band.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns rain particles and sound on when the target is within maxDistance; each instance registers
/// itself in effects while it lives.
/// </summary>
public class RainEffectBehaviour : MonoBehaviour {
	public float maxDistance = 5.0f;
	public  ParticleSystem particle;
	public  AudioSource    audio;
	private bool isOn;
	private float minHeight;
	private float maxHeight;

	public static List<RainEffectBehaviour> effects = new List<RainEffectBehaviour>();
	private static float distance;
	private static Vector3 vec = Vector3.zero;

	private void Awake() {
		if ( particle != null ) {
			particle.gameObject.SetActive( false );
		}
		if ( audio != null ) {
			audio.gameObject.SetActive( false );
		}
		// The band spans 3 units per floor: a value of 2 from GetCurrentFloor gives heights from
		// 2.9 to 6.0.
		minHeight = ( GameHelper.GetCurrentFloor( transform.position ) - 1 ) * 3.0f + -0.1f;
		maxHeight = ( GameHelper.GetCurrentFloor( transform.position ) - 1 ) * 3.0f + 3.0f;
		effects.Add( this );
	}

	private void OnDestroy() {
		effects.Remove( this );
	}

	public void OnUpdate( Transform target, bool isOpenSpace ) {
		// Starting at infinity means a target outside the band, when not in open space, always
		// counts as out of range; squared lengths are compared against maxDistance squared.
		distance = float.PositiveInfinity;
		if ( isOpenSpace ) {
			vec      = target.transform.position - transform.position;
			distance = vec.sqrMagnitude;
		} else {
			if ( target.position.y > minHeight ) {
				if ( target.position.y < maxHeight ) {
					vec      = target.transform.position - transform.position;
					vec.y    = 0.0f;
					distance = vec.sqrMagnitude;
				}
			}
		}
		if ( distance < maxDistance * maxDistance ) {
			if ( !isOn ) {
				if ( particle != null ) {
					particle.gameObject.SetActive( true );
				}
				if ( audio != null ) {
					audio.gameObject.SetActive( true );
				}
				isOn = true;
			}
		} else {
			if ( isOn ) {
				if ( particle != null ) {
					particle.gameObject.SetActive( false );
				}
				if ( audio != null ) {
					audio.gameObject.SetActive( false );
				}
				isOn = false;
			}
		}
	}
}
