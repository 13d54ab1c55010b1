/*
 * Shows or hides the renderers and particle systems beneath each group object according to where
 * the current camera is. Start links each group to its nearest ancestor group, records it against
 * its occlusion portals in a shared static map, and collects its descendants. LateUpdate then
 * picks a state each frame: DisabledAll when the parent is not renderable, Renderable when the
 * camera is inside one of the boxes or an open linked portal has a renderable group, and Disabled
 * otherwise. Objects under excludedObjects stay visible in Disabled and are hidden only in
 * DisabledAll.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RenderGroupBounds {
	public Vector3 center = Vector3.zero;
	public Vector3 size   = Vector3.one;

	/// <summary>
	/// Axis-aligned box around pos plus center that ignores rotation and scale and uses strict
	/// bounds: center (0,1,0) and size (4,2,4) at the origin admit y only strictly between 0 and 2.
	/// </summary>
	public bool Contains( Vector3 pos, Vector3 point ) {
		return ( ( Mathf.Abs( point.y - ( pos.y + center.y ) ) < size.y * 0.5f ) && ( Mathf.Abs( point.x - ( pos.x + center.x ) ) < size.x * 0.5f ) && ( Mathf.Abs( point.z - ( pos.z + center.z ) ) < size.z * 0.5f ) );
	}
}

public class RenderGroupBehaviour : MonoBehaviour {
	public enum RenderState {
		DisabledAll = 0,
		Disabled    = 1,
		Renderable  = 2,
	}

	public RenderGroupBounds[] bounds;
	public GameObject[]        excludedObjects;
	public OcclusionPortal[]   linkedOcclusionPortals;

	public RenderState renderState      { get; private set; }

	private RenderGroupBehaviour               parent;
	private List<MeshRenderer>       includedRenderers = new List<MeshRenderer>();
	private List<MeshRenderer>       excludedRenderers = new List<MeshRenderer>();
	private List<ParticleSystem> includedParticles = new List<ParticleSystem>();
	private List<ParticleSystem> excludedParticles = new List<ParticleSystem>();

	private static bool enableRenderGroup = true;
	private static Dictionary<OcclusionPortal, List<RenderGroupBehaviour>> linkedPortalInfos = new Dictionary<OcclusionPortal, List<RenderGroupBehaviour>>();

	private void Start() {
		if ( !enableRenderGroup ) {
			return;
		}
		if ( transform.parent != null ) {
			// The search starts at the parent so a group never finds itself.
			parent = transform.parent.GetComponentInParent<RenderGroupBehaviour>();
		}
		renderState = RenderState.Renderable;

		for ( int i = 0; i < linkedOcclusionPortals.Length; ++i ) {
			if ( !linkedPortalInfos.ContainsKey( linkedOcclusionPortals[i] ) ) {
				linkedPortalInfos.Add( linkedOcclusionPortals[i], new List<RenderGroupBehaviour>() );
			}
			linkedPortalInfos[linkedOcclusionPortals[i]].Add( this );
		}

		// Only descendants are collected, not components on the group object itself.
		foreach ( Transform child in transform ) {
			GetRenderersAndParticles( child.gameObject, false );
		}
	}

	private void OnDestroy() {
		// A destroyed group leaves the registry, and a portal with no groups left is dropped.
		for ( int i = 0; linkedOcclusionPortals != null && i < linkedOcclusionPortals.Length; ++i ) {
			List<RenderGroupBehaviour> others;
			if ( linkedPortalInfos.TryGetValue( linkedOcclusionPortals[i], out others ) && others.Remove( this ) && others.Count == 0 ) {
				linkedPortalInfos.Remove( linkedOcclusionPortals[i] );
			}
		}
	}

	private void GetRenderersAndParticles( GameObject go, bool excluded ) {
		// Stops at a nested group, which collects and switches its own subtree.
		if ( go.GetComponent<RenderGroupBehaviour>() != null ) {
			return;
		}
		if ( !excluded && excludedObjects != null ) {
			for ( int i = 0; i < excludedObjects.Length; ++i ) {
				if ( go == excludedObjects[i] ) {
					// Exclusion is inherited by the whole subtree of an excluded object.
					excluded = true;
					break;
				}
			}
		}
		foreach ( Transform child in go.transform ) {
			GetRenderersAndParticles( child.gameObject, excluded );
		}
		ParticleSystem particle = go.GetComponent<ParticleSystem>();
		if ( particle != null ) {
			if ( !excluded ) {
				includedParticles.Add( particle );
			} else {
				excludedParticles.Add( particle );
			}
			// An object with a particle system never has its MeshRenderer collected.
			return;
		}
		MeshRenderer renderer = go.GetComponent<MeshRenderer>();
		if ( renderer != null ) {
			if ( !excluded ) {
				includedRenderers.Add( renderer );
			} else {
				excludedRenderers.Add( renderer );
			}
		}
	}

	private void LateUpdate() {
		if ( !enableRenderGroup ) {
			return;
		}
		if ( GameManager.currentCamera == null || bounds == null ) {
			return;
		}
		RenderState nextState = RenderState.Disabled;
		// A parent that is not renderable hides this group completely, excluded objects included.
		if ( parent != null && parent.renderState != RenderState.Renderable ) {
			nextState = RenderState.DisabledAll;
		} else {
			for ( int i = 0; i < bounds.Length; ++i ) {
				if ( bounds[i].Contains( transform.position, GameManager.currentCamera.transform.position ) ) {
					nextState = RenderState.Renderable;
					break;
				}
			}
			if ( nextState != RenderState.Renderable && linkedOcclusionPortals != null ) {
				for ( int i = 0; i < linkedOcclusionPortals.Length; ++i ) {
					// Closed portals and portals missing from the map are skipped; the first
					// renderable group behind an open portal makes this one renderable too.
					if ( !linkedOcclusionPortals[i].open || !linkedPortalInfos.ContainsKey( linkedOcclusionPortals[i] ) ) {
						continue;
					}
					List<RenderGroupBehaviour> others = linkedPortalInfos[linkedOcclusionPortals[i]];
					for ( int j = 0; j < others.Count; ++j ) {
						if ( others[j].renderState == RenderState.Renderable ) {
							nextState = RenderState.Renderable;
							break;
						}
					}
					if ( nextState != RenderState.Disabled ) {
						break;
					}
				}
			}
		}
		// Components are switched only on a state change, and only the sets that differ between
		// the two states: for example, Disabled to Renderable turns on just the included set.
		if ( renderState != nextState ) {
			switch ( renderState ) {
			case RenderState.DisabledAll:
				switch ( nextState ) {
				case RenderState.Disabled:
					SetRenderers( ref excludedRenderers, true );
					SetParticles( ref excludedParticles, true );
					break;
				case RenderState.Renderable:
					SetRenderers( ref includedRenderers, true );
					SetRenderers( ref excludedRenderers, true );
					SetParticles( ref includedParticles, true );
					SetParticles( ref excludedParticles, true );
					break;
				}
				break;
			case RenderState.Disabled:
				switch ( nextState ) {
				case RenderState.DisabledAll:
					SetRenderers( ref excludedRenderers, false );
					SetParticles( ref excludedParticles, false );
					break;
				case RenderState.Renderable:
					SetRenderers( ref includedRenderers, true );
					SetParticles( ref includedParticles, true );
					break;
				}
				break;
			case RenderState.Renderable:
				switch ( nextState ) {
				case RenderState.DisabledAll:
					SetRenderers( ref includedRenderers, false );
					SetRenderers( ref excludedRenderers, false );
					SetParticles( ref includedParticles, false );
					SetParticles( ref excludedParticles, false );
					break;
				case RenderState.Disabled:
					SetRenderers( ref includedRenderers, false );
					SetParticles( ref includedParticles, false );
					break;
				}
				break;
			}
			renderState = nextState;
		}
	}

	private void SetRenderers( ref List<MeshRenderer> list, bool renderable ) {
		for ( int i = 0; i < list.Count; ++i ) {
			list[i].enabled = renderable;
		}
	}

	private void SetParticles( ref List<ParticleSystem> list, bool renderable ) {
		for ( int i = 0; i < list.Count; ++i ) {
			if ( renderable ) {
				// Turning particles on restarts them by deactivating and reactivating their
				// objects, but only for objects already active in the hierarchy; turning them off
				// stops and clears them along with their children.
				if ( list[i].gameObject.activeInHierarchy ) {
					list[i].gameObject.SetActive( false );
					list[i].gameObject.SetActive( true );
				}
			} else {
				list[i].Stop( true );
				list[i].Clear( true );
			}
		}
	}
}
