using UnityEngine;

/// <summary>
/// A room or area of the map, marked by a trigger collider. Characters learn which zone they are
/// in through the trigger contacts of their root node (CharacterRootNodeBehaviour), and the
/// player's visits are recorded for the map.
/// </summary>
public class ZoneTriggerBehaviour : MonoBehaviour
{
	/// <summary>
	/// Floor surface of the zone, which picks the footstep sound. None falls back to the map's
	/// floor.
	/// </summary>
	public enum ZoneMaterial
	{
		None = 0,
		Marble,
		Wood,
		Stone,
		Tiled,
		Carpet,
		Vent
	}

	/// <summary>
	/// Named zone; None for zones that are neither named on the map nor looked up by name.
	/// </summary>
	public ZoneType zone = ZoneType.None;

	/// <summary>
	/// Outdoors or open to other floors: 3D sounds of other floors are heard, and rain plays in 3D.
	/// </summary>
	public bool isOpenSpace;

	/// <summary>
	/// The zone's room light, if any. Guards turn it off while clearing the zone.
	/// </summary>
	public LightControllerBehaviour lightController;

	/// <summary>
	/// First point of the zone's own waypoint chain; guards search the zone along it.
	/// </summary>
	public WayPointBehaviour wayPoint;

	public ZoneMaterial zoneMaterial = ZoneMaterial.None;

	void OnTriggerEnter(Collider other)
	{
		CharacterRootNodeBehaviour rootNode = other.GetComponent<CharacterRootNodeBehaviour>();
		if (rootNode == null)
		{
			return;
		}

		// The zone entered last wins, so where two zones overlap at a doorway the new one is taken.
		rootNode.SetZoneTrigger(this);

		if (zone > ZoneType.None && rootNode.charBehaviour is PlayerBehaviour)
		{
			Global.playerInfo.visitZones[zone] = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		CharacterRootNodeBehaviour rootNode = other.GetComponent<CharacterRootNodeBehaviour>();
		if (rootNode == null)
		{
			return;
		}

		// Leaving a zone the character has already swapped for another one changes nothing.
		if (rootNode.GetZoneTrigger() == this)
		{
			rootNode.SetZoneTrigger(null);
		}
	}
}
